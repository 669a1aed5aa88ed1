/*
 * Wires the attached Button to clear audio, save lives and time, save quiz data only while the
 * quiz canvas is active in the hierarchy, then quit.
 */
using UnityEngine;
using UnityEngine.UI;

[ RequireComponent(typeof(Button)) ]
public class QuitButton : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Button button = GetComponent<Button> ();

		if(button == null)
		{
			Debug.LogError("QuitButton - Cannot find UnityEngine.UI.Button on " + name);
			return;
		}

		button.onClick.AddListener (OnQuitClick);
	}

	void OnQuitClick()
	{
		AudioManager.DeleteAllAudio ();
		
		QuizManager.Instance.SaveLiveAndTime ();
		if(QuizManager.Instance.CanvasQuiz.activeInHierarchy)
		{
			QuizManager.Instance.SaveData ();
		}

		Application.Quit ();
	}
}
