/*
 * Downloads a JSON document over WWW in a coroutine and copies the first result's track fields
 * into public strings that callers poll, along with the IsJSONDecoded, IsJSONFailedToLoad and
 * IsTrackIDExist flags. LoadJSON resets the flags and starts the download. The coroutine then
 * waits up to LoadTimeOut seconds and either decodes the result or raises OnJSONFailedToLoad or
 * OnTrackIDNotExist. Instance creates the static component on demand, and the QuizManager
 * back-to-category event aborts a pending load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class JSONDecoder : MonoBehaviour {

	public float LoadTimeOut;
	private float _timeOutCount;
	/// <summary>
	/// Both events default to an empty delegate so they can be invoked with no subscribers.
	/// </summary>
	public static UnityAction OnJSONFailedToLoad = delegate {};
	public static UnityAction OnTrackIDNotExist = delegate {};

	// Static Variable
	static JSONDecoder instance = null;

	[HideInInspector]
	public string SongTitle;

	[HideInInspector]
	public string SongArtist;

	[HideInInspector]
	public string SongPreviewUrl;

	[HideInInspector]
	public string SongThumbnailUrl;

	[HideInInspector]
	public string ITunesInfoUrl;

	[HideInInspector]
	public bool IsJSONDecoded;
	
	[HideInInspector]
	public bool IsJSONFailedToLoad;

	[HideInInspector]
	public bool IsTrackIDExist;

	private bool _stopLoading;
	
	// Use this for initialization
	void Start () {

		instance = this;
		IsJSONDecoded = false;

		QuizManager.OnBackToCategoryEvent += StopLoading;
	}

	private void StopLoading()
	{
		_stopLoading = true;
	}

	void OnDestroy()
	{
		// Clears the static reference only if it still points here, so destroying a stale copy
		// leaves a newer instance registered.
		if(instance == this)
		{
			instance = null;
		}

		QuizManager.OnBackToCategoryEvent -= StopLoading;
	}
	
	public static JSONDecoder Instance
	{
		get
		{
			if(instance == null)
			{
				Debug.Log("Generate new JSONDecoder");
				// A component created here has LoadTimeOut 0, so its download loop waits just one
				// frame before giving up.
				instance = new GameObject("JSONDecoder").AddComponent<JSONDecoder>();
			}
			
			return instance;
		}
	}
	
	// Use this for load JSON from online
	public void LoadJSON(string url)
	{
		IsTrackIDExist = true;
		IsJSONFailedToLoad = false;
		IsJSONDecoded = false;
		
		StartCoroutine(LoadJSONFromUrl(url));
	}
	
	// Use this for load JSON from online
	IEnumerator LoadJSONFromUrl(string url)
	{	
		_stopLoading = false;

		WWW www = new WWW(url);

		_timeOutCount = LoadTimeOut;
		do
		{
			// Counts down by frame time; the do-while always yields at least one frame and ends on
			// timeout, completion or a stop request.
			_timeOutCount -= Time.deltaTime;
			yield return null;
		}
		while(_timeOutCount > 0 && !www.isDone && !_stopLoading);
	
		// Stop Loading
		if(_stopLoading)
		{
			// An aborted load leaves the flags as LoadJSON set them and raises no event.
			yield break;
		}
		
		// Check for errors 
		if (www.isDone && www.error == null) 
		{
			// Make sure JSON exist or not
			JSONObject data = new JSONObject(www.text);

			Debug.Log("JSON: " + url + "ResultCount: " + data["resultCount"].n);
			
			if(data["resultCount"].n > 0)
			{
				// Only the first entry of results is used.
				data = new JSONObject(www.text)["results"][0];
				
				// A result without previewUrl is treated like a missing ID and raises
				// OnTrackIDNotExist.
				if(data.HasField("previewUrl"))
				{
					SongPreviewUrl = data["previewUrl"].str;
					
					if(data.HasField("trackName"))
						SongTitle = data["trackName"].str;
					else
						SongTitle = string.Empty;
					
					if(data.HasField("artistName"))
						SongArtist = data["artistName"].str;
					else
						SongArtist = string.Empty;
					
					// The thumbnail falls back from the 100 to the 60 to the 30 size artwork, then
					// to empty.
					if(data.HasField("artworkUrl100"))
						SongThumbnailUrl = data["artworkUrl100"].str;
					else if(data.HasField("artworkUrl60"))
						SongThumbnailUrl = data["artworkUrl60"].str;
					else if(data.HasField("artworkUrl30"))
						SongThumbnailUrl = data["artworkUrl30"].str;
					else
						SongThumbnailUrl = string.Empty;
					
					if(data.HasField("trackViewUrl"))
						ITunesInfoUrl = data["trackViewUrl"].str;
					else
						ITunesInfoUrl = string.Empty;
					
					IsJSONDecoded = true;
				}
				else
				{
					Debug.LogWarning("Preview Url doesn't exist");
					IsJSONDecoded = false;
					IsTrackIDExist = false;
					IsJSONFailedToLoad = true;
					OnTrackIDNotExist();
				}
			}
			else
			{
				Debug.LogWarning("ID doesn't exist!");
				IsJSONDecoded = false;
				IsTrackIDExist = false;
				IsJSONFailedToLoad = true;
				OnTrackIDNotExist();
			}
		}
		else
		{
			Debug.LogError("Download JSON failed with error: " + www.error);
			IsJSONDecoded = false;
			IsTrackIDExist = false;
			IsJSONFailedToLoad = true;
			OnJSONFailedToLoad();
		}
	}
	
	// Use for access data in JSON
	void AccessData(JSONObject obj)
	{
		switch(obj.type)
		{
		case JSONObject.Type.OBJECT:
			// Recursively prints keys and leaf values for debugging, pairing each object key with
			// its child by index.
			for(int i = 0; i < obj.list.Count; i++)
			{
				string key = obj.keys[i];
				JSONObject child = obj.list[i];
				
				print(key);
				AccessData(child);
			}
			
			break;
			
		case JSONObject.Type.ARRAY:
			{
				foreach(JSONObject child in obj.list)
				{
					AccessData(child);
				}
			}
			
			break;
			
		case JSONObject.Type.STRING:
			{
				print(obj.str);
				
				break;
			}
			
		case JSONObject.Type.NUMBER:
			{
				print(obj.n);
				
				break;
			}
			
		case JSONObject.Type.BOOL:
			{
				print(obj.b);
				
				break;
			}
			
		case JSONObject.Type.NULL:
			{
				print("NULL");
				
				break;
			}
		}
	}
}
