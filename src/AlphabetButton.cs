/*
 * Drives one on-screen keyboard key for the quiz. On Awake it derives the key's character and
 * index from the GameObject name; while pressed it shows a preview key, and on click it forwards
 * the character to QuizManager. The key subscribes to the correct and wrong answer events only for
 * its own click and removes both handlers when either fires, so it recolours itself only for the
 * answer it triggered. QuizManager's back-to-category and next-question events re-enable the key
 * and clear its colour and strips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AlphabetButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

  #region Variables

  public char Alphabet;
  public bool IsAlphabet;
  public int AlphabetIndex;

  Button thisButton;
  Image thisImage;
  private bool isBlinking;

  private GameObject strips;

  private Color defaultColor = Color.white;

  #endregion

  #region Unity Lifecycle

  private void Awake() {
    thisButton = GetComponent<Button>();
    thisImage = GetComponent<Image>();

    thisButton.onClick.AddListener(OnButtonClicked);

    // The second child holds the strips shown on a wrong answer, so the key needs at least two
    // children; the strips start hidden.
    strips = transform.GetChild(1).gameObject;
    strips.SetActive(false);

    isBlinking = false;

    Alphabet = name.ToCharArray()[0];

    // Names that parse entirely as an integer are digit keys placed after the 26 letters, e.g.
    // name "3" gives 3 + 26 = 29. Other names use their first character, e.g. 'c' becomes 'C' (67)
    // minus 65, which is 2.
    if (int.TryParse(name, out int i)) {
      IsAlphabet = false;
      AlphabetIndex = (int)(char.GetNumericValue(Alphabet)) + 26;
    }
    else {
      IsAlphabet = true;
      AlphabetIndex = ((char.ToUpper(Alphabet)) - 65);
    }
    QuizManager.OnBackToCategoryEvent += ResetInteractable;
    QuizManager.OnNextQuestionEvent += ResetInteractable;
  }

  private void OnDestroy() {
    QuizManager.OnBackToCategoryEvent -= ResetInteractable;
    QuizManager.OnNextQuestionEvent -= ResetInteractable;
  }

  #endregion

  #region Core Methods

  public void OnPointerDown(PointerEventData eventData) {
    if (thisButton.interactable) {
      // The preview array is indexed by AlphabetIndex, so it needs an entry at every index a key
      // can produce, including 26 and above for digits.
      QuizManager.Instance.PreviewKeyboardKey[AlphabetIndex].SetActive(true);
    }
  }

  public void OnPointerUp(PointerEventData eventData) {
    QuizManager.Instance.PreviewKeyboardKey[AlphabetIndex].SetActive(false);
  }

  public void OnButtonClicked() {
    isBlinking = false;
    // Both upper- and lower-case forms are passed so the quiz can match either case. With no lives
    // left, the out-of-lives display opens instead and no handlers are added.
    if (LiveManager.Instance.CurrentLive > 0) {
      QuizManager.OnAnswerCorrectEvent += OnAnswerCorrect;
      QuizManager.OnAnswerWrongEvent += OnAnswerWrong;
      QuizManager.Instance.OnAlphabetClicked (new char[]{Alphabet, char.ToLower (Alphabet)}, AlphabetIndex);
    }
    else {
      LiveShopManager.Instance.DisplayOutOfLove(false);
    }
  }

  void OnAnswerCorrect() {
    SetInteractable(false, true);
    QuizManager.OnAnswerCorrectEvent -= OnAnswerCorrect;
    QuizManager.OnAnswerWrongEvent -= OnAnswerWrong;
  }

  void OnAnswerWrong() {
    SetInteractable(false, false);
    QuizManager.OnAnswerCorrectEvent -= OnAnswerCorrect;
    QuizManager.OnAnswerWrongEvent -= OnAnswerWrong;
  }

  void ResetInteractable() {
    // The lazy lookups here and in SetInteractable let these methods work even if the cached
    // references are not yet assigned.
    if (thisImage == null) thisImage = GetComponent<Image>();
    isBlinking = false;
    thisImage.color = defaultColor;
    SetInteractable(true, true);
  }

  /// <summary>
  /// A disabled key is coloured by outcome: CorrectColor for a correct guess, or WrongColor plus
  /// the visible strips for a wrong one. Enabling it restores the default white and hides the
  /// strips.
  /// </summary>
  public void SetInteractable(bool isInteractable, bool isCorrect) {
    if (thisImage == null) thisImage = GetComponent<Image>();
    if (isInteractable) {
      thisImage.color = defaultColor;
      if (strips == null) strips = transform.GetChild(1).gameObject;
      strips.SetActive(false);
    }
    else {
      if (isCorrect) {
        thisImage.color = QuizManager.Instance.CorrectColor;
      }
      else {
        thisImage.color = QuizManager.Instance.WrongColor;
        if (strips == null) strips = transform.GetChild(1).gameObject;
        strips.SetActive(true);
      }
    }

    SetInteractable(isInteractable);
  }

  public void SetInteractable(bool isInteractable) {
    if (thisButton == null) thisButton = GetComponent<Button>();
    if (thisButton != null) {
      thisButton.interactable = isInteractable;
    }
    else {
      Debug.Log ("is null");
    }
  }

  public void StartBlinking() {
    StartCoroutine (Blinking(QuizManager.Instance.CorrectColor));
  }

  /// <summary>
  /// Alternates between blinkColor and white every 0.5 s until isBlinking is cleared by a click or
  /// reset. The outer check keeps a second StartBlinking call from starting another loop while one
  /// runs, and each half-step rechecks the flag so a reset mid-cycle skips the remaining colour
  /// change.
  /// </summary>
  IEnumerator Blinking(Color blinkColor) {
    if (!isBlinking) {
      isBlinking = true;

      do {
        if (isBlinking) {
          thisImage.color = blinkColor;
          yield return new WaitForSeconds (0.5f);
        }
        if (isBlinking) {
          thisImage.color = defaultColor;
          yield return new WaitForSeconds (0.5f);
        }
      }
      while (isBlinking);
    }
  }

  #endregion
}
