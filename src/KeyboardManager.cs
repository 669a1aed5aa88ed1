/*
 * Swaps an on-screen keyboard between several letter panels and one number panel. Start begins in
 * letter mode, hides the toggle buttons and points both at one toggle method. It also subscribes
 * ResetKeyboard to a static QuizManager event, which returns to letters whenever numbers are
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardManager : MonoBehaviour {

	public GameObject NumberKeyboard;
	public GameObject[] LetterKeyboard;
	public GameObject[] PreviewKeyboard;
	public Button ChangeKeyboardButtonNumber, ChangeKeyboardButtonLetter;
	/// <summary>
	/// True only while the number panel is showing; ResetKeyboard reads it.
	/// </summary>
	bool isNumberOn;

	// Use this for initialization
	void Start () {
		isNumberOn = false;
		if (NumberKeyboard != null) {
			NumberKeyboard.SetActive (false);
		}
		for (int i=0; i<LetterKeyboard.Length; i++) {
			LetterKeyboard [i].SetActive (true);
		}

		for (int i=0; i<PreviewKeyboard.Length; i++) {
			PreviewKeyboard [i].SetActive (true);
			// The preview panels stay active, but all of their children begin hidden.
			for (int j = 0; j < PreviewKeyboard [i].transform.childCount; j++) {
				PreviewKeyboard [i].transform.GetChild (j).gameObject.SetActive (false);
			}
		}

		if (ChangeKeyboardButtonNumber != null) {
			ChangeKeyboardButtonNumber.gameObject.SetActive (false);
			ChangeKeyboardButtonNumber.onClick.AddListener (OnChangeKeyboardClicked);
		}

		if (ChangeKeyboardButtonLetter != null) {
			ChangeKeyboardButtonLetter.gameObject.SetActive (false);
			ChangeKeyboardButtonLetter.onClick.AddListener (OnChangeKeyboardClicked);
		}

		// Removed in OnDestroy, so the static event keeps no reference to a destroyed component.
		QuizManager.OnNextQuestionEvent += ResetKeyboard;
	}

	void OnDestroy () {
		QuizManager.OnNextQuestionEvent -= ResetKeyboard;
	}

	void ResetKeyboard(){
		// Reuses the toggle, so buttons and panels change exactly as after a click.
		if (isNumberOn) {
			OnChangeKeyboardClicked ();
		}
	}

	/// <summary>
	/// Unlike Start, this needs NumberKeyboard and both buttons assigned.
	/// </summary>
	void OnChangeKeyboardClicked(){
		if (!isNumberOn) {
			isNumberOn = true;
			for (int i=0; i<LetterKeyboard.Length; i++) {
				LetterKeyboard [i].SetActive (false);
			}
			NumberKeyboard.SetActive (true);
			ChangeKeyboardButtonLetter.gameObject.SetActive (true);
			ChangeKeyboardButtonNumber.gameObject.SetActive (false);
		} else {
			isNumberOn = false;
			for (int i=0; i<LetterKeyboard.Length; i++) {
				LetterKeyboard [i].SetActive (true);
			}
			NumberKeyboard.SetActive (false);
			ChangeKeyboardButtonLetter.gameObject.SetActive (false);
			ChangeKeyboardButtonNumber.gameObject.SetActive (true);
		}
	}

}
