/*
 * Acts as one question row showing singer and song title. On enable it subscribes to the manager's
 * questionViewed event and routes its edit and delete buttons to manager calls keyed by
 * QuestionIndex. The label is written when that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandaloneQuestionInfo : MonoBehaviour
{
	public string SongTitle;

	public string Singer;

	public int QuestionIndex;

	private StandaloneXMLManager XMLManager;

	public Text InfoText;

	public Button EditButton;

	public Button DeleteButton;

	public void EditProperty(string newTitle, string newSinger)
	{
		SongTitle = newTitle;
		Singer = newSinger;
		InfoText.text = Singer + " - " + SongTitle;
	}

	private void OnEnable()
	{
		// Subscribes on every enable; OnDisable or the first load event that follows unsubscribes.
		Object.FindObjectOfType<StandaloneXMLManager>().questionViewed += OnQuestionLoaded;
		// Cached so OnDisable and the click handlers reuse the manager found on the first enable.
		if (XMLManager == null)
		{
			XMLManager = Object.FindObjectOfType<StandaloneXMLManager>();
		}
		if (EditButton)
		{
			// Clearing first keeps repeated enables from adding duplicate handlers.
			EditButton.onClick.RemoveAllListeners();
			EditButton.onClick.AddListener(OnEditClicked);
		}
		if (DeleteButton)
		{
			DeleteButton.onClick.RemoveAllListeners();
			DeleteButton.onClick.AddListener(OnDeleteClicked);
		}
	}

	private void OnDisable()
	{
		XMLManager.questionViewed -= OnQuestionLoaded;
	}

	private void OnEditClicked()
	{
		XMLManager.OnEditQuestionClicked(QuestionIndex);
	}

	private void OnDeleteClicked()
	{
		XMLManager.OnDeleteQuestioClicked(QuestionIndex);
	}

	private void OnQuestionLoaded()
	{
		// With Singer "A" and SongTitle "B" the label reads "A - B", using the values current when
		// the event fires.
		InfoText.text = Singer + " - " + SongTitle;
		XMLManager.questionViewed -= OnQuestionLoaded;
	}

	public void DestroySelf()
	{
		Debug.Log(SongTitle + " destroyed");
		Object.Destroy(base.gameObject);
	}
}
