/*
 * Keeps singer, title, thumbnail URL and iTunes link for each file in four parallel lists indexed
 * by file number, and shows one entry on the assigned UI elements on request. Entries arrive
 * through AddITunesInfo, are displayed by UpdateITunesInfo, which starts a thumbnail download
 * coroutine, and are wiped when the quiz starts. A flag raised by the next-question event lets a
 * pending download stop waiting early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ITunesInfoManager : MonoBehaviour {
	private static ITunesInfoManager instance;

	public Text[] SingerInfo;
	public Text[] TitleInfo;
	public RawImage[] Thumbnail;
	public string ITunesInfoUrl;

	private bool _isOnNextQuestion;

	private List<string> _singerInfo = new List<string>();
	private List<string> _titleInfo = new List<string>();
	private List<string> _thumbnailUrl = new List<string>();
	private List<string> _iTunesInfoUrl = new List<string>();

	public static ITunesInfoManager Instance {
		get{
			if(instance == null) {
				Debug.Log("Generate new ITunesInfoManager");
				// A new component's Start sets instance to itself again, so the lazily created
				// object and the one registered in Start are the same.
				instance = new GameObject("ITunesInfoManager").AddComponent<ITunesInfoManager>();
			}
			return instance;
		}
	}

	void Start () {
		QuizManager.OnQuizStarted += ClearInfo;
		QuizManager.OnNextQuestionEvent += NextQuestion;
		ClearInfo();
		instance = this;
	}

	void OnDestroy () {
		if(instance == this) {
			instance = null;
		}
		QuizManager.OnQuizStarted -= ClearInfo;
		QuizManager.OnNextQuestionEvent -= NextQuestion;
	}

	void ClearInfo () {
		_isOnNextQuestion = false;
		_singerInfo.Clear();
		_titleInfo.Clear();
		_iTunesInfoUrl.Clear();
		_thumbnailUrl.Clear();
	}

	void NextQuestion() {
		_isOnNextQuestion = true;
	}

	public void AddITunesInfo (string newSingerInfo, string newTitleInfo, string newThumbnailUrl, string iTunesInfoUrl, int fileIndex) {
		// Keeps all four lists the same length: past the end, blank entries fill the gap, e.g.
		// with 2 entries and fileIndex 4 blanks go in at 2 and 3 and the data at 4; otherwise the
		// slot is overwritten.
		if(_singerInfo.Count <= fileIndex)
		{
			while(_singerInfo.Count < fileIndex)
			{
				_singerInfo.Add(string.Empty);
				_titleInfo.Add(string.Empty);
				_thumbnailUrl.Add (string.Empty);
				_iTunesInfoUrl.Add (string.Empty);
			}

			_singerInfo.Add(newSingerInfo);
			_titleInfo.Add(newTitleInfo);
			_thumbnailUrl.Add (newThumbnailUrl);
			_iTunesInfoUrl.Add (iTunesInfoUrl);
		}
		else
		{
			_singerInfo[fileIndex] = newSingerInfo;
			_titleInfo[fileIndex] = newTitleInfo;
			_thumbnailUrl[fileIndex] = newThumbnailUrl;
			_iTunesInfoUrl[fileIndex] = iTunesInfoUrl;
		}
	}

	public void UpdateITunesInfo (int index) {
		Debug.Log("ITunes Index: " + index);

		for(int i = 0; i < Thumbnail.Length; i++)  
		{
			Thumbnail[i].gameObject.SetActive(false);
		}
		
		// Lowered so a next-question event raised before this call does not end the new download
		// at once. index must be below the list count, and TitleInfo needs at least as many
		// entries as SingerInfo.
		_isOnNextQuestion = false;

		for (int i = 0; i < SingerInfo.Length; i++) {
			SingerInfo [i].text = _singerInfo [index];
			TitleInfo [i].text = _titleInfo [index];
			ITunesInfoUrl = _iTunesInfoUrl [index];
		}

		StartCoroutine (LoadThumbnail(_thumbnailUrl [index]));
	}

	IEnumerator LoadThumbnail (string url) {
		WWW www = new WWW (url);

		// The do-while yields at least one frame, then waits until the download finishes or the
		// next-question flag rises; a stopped download is not done, so it reaches the log branch.
		do {
			yield return null;
		} while(!_isOnNextQuestion && !www.isDone);

		if (www.isDone && www.error == null) {
			for(int i = 0; i < Thumbnail.Length; i++)  
			{
				Thumbnail [i].texture = www.texture;
				Thumbnail[i].gameObject.SetActive(true);
			}
		} else {
			Debug.Log("Download thumbnail failed with error: " + www.error);
		}
		
		_isOnNextQuestion = false;
	}
}
