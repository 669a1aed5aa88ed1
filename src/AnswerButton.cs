/*
 * Drives one quiz answer button: it shows an answer's text, remembers whether that answer is
 * right, and on a click either marks itself correct or wrong and reports to QuizManager, or opens
 * the out-of-lives prompt. Child 1 holds the text and child 2 the strips shown on a wrong answer;
 * these and the Image and Button are fetched lazily, since public methods may run before Start.
 * While enabled, QuizManager's next-question event resets the button. A blinking coroutine flashes
 * the correct color until ResetInteractable or a click clears isBlinking.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour {

	public Text AnswerText;
	public bool IsAnswerCorrect;
	public int AnswerButtonIndex = 0;

	public Button thisButton;

	private bool isBlinking = false;
	private Color defaultColor = Color.white;
	private Image thisImage;
	private GameObject strips;

	void Start () {
		if (AnswerText == null) {
			AnswerText = transform.GetChild (1).GetComponent<Text> ();
		}
		thisImage = GetComponent<Image> ();
		thisButton = GetComponent<Button> ();
		if (strips == null) {
			strips = transform.GetChild (2).gameObject;
		}
	}

    void OnEnable()
    {
		if (AnswerText == null) {
			AnswerText = transform.GetChild (1).GetComponent<Text> ();
		}
		if (thisImage == null) {
			thisImage = GetComponent<Image> ();
		}
		if (thisButton == null) {
			thisButton = GetComponent<Button> ();
		}
		// Clearing first keeps each enable to one handler, so a re-enabled button reports a click
		// once, not twice.
		thisButton.onClick.RemoveAllListeners ();
        thisButton.onClick.AddListener(OnButtonClicked);
        QuizManager.OnNextQuestionEvent += ResetInteractable;
    }

    void OnDisable()
    {
		
        QuizManager.OnNextQuestionEvent -= ResetInteractable;
    }

	public void ChangeButtonInfo(string newText, bool isCorrect, int index)
    {
		if (AnswerText == null) {
			AnswerText = transform.GetChild (1).GetComponent<Text> ();
			AnswerText.gameObject.SetActive (true);
		}
		AnswerButtonIndex = index;
        AnswerText.text = string.Empty + newText;
        IsAnswerCorrect = isCorrect;
		ResetInteractable ();
    }

    public void OnAnswerCorrect()
    {
		if (thisImage == null) {
			thisImage = GetComponent<Image> ();
		}
        thisImage.color = QuizManager.Instance.CorrectColor;
        thisButton.interactable = true;
    }

    public void OnAnswerWrong()
    {
		if (thisImage == null) {
			thisImage = GetComponent<Image> ();
		}
        thisImage.color = QuizManager.Instance.WrongColor;
		thisButton.interactable = false;
		if (strips == null) {
			strips = transform.GetChild (2).gameObject;
		}
        strips.SetActive(true);
    }

	public void ResetInteractable()
	{
		if (thisImage == null) {
			thisImage = GetComponent<Image> ();
		}
		if (thisButton == null) {
			thisButton = GetComponent<Button> ();
		}
		isBlinking = false;
		thisImage.color = defaultColor;
		thisButton.interactable = true;
		if (strips == null) {
			strips = transform.GetChild (2).gameObject;
		}
		strips.SetActive (false);
	}

    public void OnButtonClicked()
	{
		isBlinking = false;
		// A choice counts only when the current lives cover its cost; for example, CurrentLive 0
		// against ChoiceDamage 1 shows the out-of-love prompt, and the button keeps its color.
		if (LiveManager.Instance.CurrentLive >= LiveManager.Instance.ChoiceDamage) {
			if (IsAnswerCorrect) {
				thisButton.interactable = true;
				thisImage.color = QuizManager.Instance.CorrectColor;
				QuizManager.Instance.HandleAnswerCorrectChoice ();
			} else {
				thisButton.interactable = false;
				thisImage.color = QuizManager.Instance.WrongColor;
				strips.SetActive (true);
				QuizManager.Instance.HandleAnswerWrongChoice ();
			}
		} else {
			LiveShopManager.Instance.DisplayOutOfLove (false);
		}
    }

    public void StartBlinking()
    {
        StartCoroutine(Blinking(QuizManager.Instance.CorrectColor));
    }

    IEnumerator Blinking(Color blinkColor)
    {
        // A second StartBlinking while a loop runs ends at once, so only one loop alternates the
        // color.
        if (!isBlinking)
        {
            isBlinking = true;
            while (isBlinking)
            {
                // Each half-second wait is followed by a fresh check, so clearing isBlinking stops
                // the loop without painting over the reset color.
                if (isBlinking)
                {
                    thisImage.color = blinkColor;
                    yield return new WaitForSeconds(0.5f);
                }
                if(isBlinking)
                {
                    thisImage.color = defaultColor;
                    yield return new WaitForSeconds(0.5f);
                }

            }
        }
    }
}
