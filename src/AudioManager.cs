using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

/*This class is to manage all audios played in the game
 various audio player is provided based on their category
 this class is a singleton class*/
public class AudioManager : MonoBehaviour {

	/*we use media player to play back .m4a file that is downloaded from apple store preview url
	or, instead on using media player, we use audiosource and new WWW to root url of the audio itself
	this might cause stuttering problem in the audio when its still buffered*/
	//WARNING
	//USING MEDIAPLAYER MIGHT CAUSE HIGHER LOAD TIME. YOU CAN CHANGE THIS TO AUDIO SOURCE AND WWW IF YOU LIKE

	public MediaPlayerCtrl mediaPlayer;
	/// <summary>
	/// Seconds allowed for the preview download before it is given up.
	/// </summary>
	public float LoadTimeOut = 5f;
	[HideInInspector]
	public bool IsAudioFailedToLoad = false;


    [Header("AudioSource")]
    public AudioSource MenuBGM;
    public AudioSource QuizSFX;
    public AudioSource GeneralSFX;
    public AudioSource AmbienceSFX;

    [Header("BGM")]
    public AudioClip Title;
    public AudioClip CategoryMenu;

    [Header("UI SFX")]
    public AudioClip ButtonClick;
    public AudioClip Purchase;
    public AudioClip MenuEnter;
    public AudioClip MenuExit;
    public AudioClip LockButtonClick;

    [Header("Quiz SFX")]
    public AudioClip CorrectAudio;
    public AudioClip WrongAudio;
    public AudioClip GoodAudio;
    public AudioClip PerfectAudio;
    public AudioClip CategoryComplete;
	public AudioClip PerfectCategoryComplete;
    public AudioClip Celebration;
    public AudioClip BooAudio;

    public AudioClip PowerUpDeleteKey;
    public AudioClip PowerUpAskAudience;
    public AudioClip PowerUpGetAllAnswer;

    [Header("General SFX")]
    public AudioClip OpenCurtainAudio;
    public AudioClip CriticalLive;
    public AudioClip OutOfLive;
    public AudioClip GetOneLive;
    public AudioClip GetFullLive;
    public AudioClip GetTreasure;
    public AudioClip GetTreasure2;
    public AudioClip GetCategory;
    public AudioClip GetCategory2;
    public AudioClip LoginReward;

    private static AudioManager instance = null;

	//amount of audio needed to be loaded
	private int _totalAudioNeedToBeLoaded;

	//Load timeout checker 
	private bool _isTimedOut;
	private float _timeOutCount = 0f;

	//needed to precisely start another media player when the previous media player is finish playing
	private float _currentMusicPosition;

	
	/// <summary>
	/// _isQuisPlaying is never read or written here.
	/// </summary>
	private bool _isQuisPlaying;
	private bool _isPlayingCelebration;
	private Coroutine _fadeBGM;

	static public bool IsLoadingAudio = false;
	private bool _stopLoading;
	static public UnityAction OnAudioLoaded = delegate {};
	static public UnityAction OnAudioFailedToLoad = delegate {};

	//singleton method
    public static AudioManager Instance
    {
        // Creates a bare AudioManager when none exists yet. That instance has no clips or
        // AudioSources assigned.
        get {
            if (instance == null) {
                Debug.Log("Generate new AudioManager");
                GameObject AudioInstance = new GameObject("AudioManager");
                instance = AudioInstance.AddComponent<AudioManager>();
            }
            return instance; 
        }
    }

    void Start() {
        // Start overwrites the static instance, so the last started AudioManager becomes the
        // singleton.
        instance = this;

		_isTimedOut = false;

		_currentMusicPosition = 0f;

		_totalAudioNeedToBeLoaded = 0;

		// This handler is removed only in OnDestroy, so a disabled manager still flags loading to
		// stop.
		QuizManager.OnBackToCategoryEvent += StopLoading;
    }

	void Update()
	{

	}

	void StopLoading()
	{
		_stopLoading = true;
	}

	void OnDestroy() {
		if (instance == this)
			instance = null;
		QuizManager.OnBackToCategoryEvent -= StopLoading;
    }

    // Added on every enable, so a re-enabled manager is driven by the quiz events again.
    void OnEnable()
    {
        QuizManager.OnQuizStarted += StopBGMPlayer;
        QuizManager.OnCurtainOpened += StopBGMPlayer;
        QuizManager.OnBackToCategoryEvent += PlayCategoryMenu;
        QuizManager.OnNextQuestionEvent += StopSFXPlayer;

        QuizManager.OnQuizStartedWhenAudioLoaded += ForceStopBGMPlayer;
    }

    void OnDisable()
    {
        QuizManager.OnQuizStarted -= StopBGMPlayer;
        QuizManager.OnCurtainOpened -= StopBGMPlayer;
        QuizManager.OnBackToCategoryEvent -= PlayCategoryMenu;
        QuizManager.OnNextQuestionEvent -= StopSFXPlayer;

        QuizManager.OnQuizStartedWhenAudioLoaded -= ForceStopBGMPlayer;
    }

    //function to delete downloaded audio
    //we delete all audio because this is the way we track all downloaded audio in order
    //e.g Category1Audio00, Category1Audio01, Category2Audio00, Category2Audio01 
    //if we only delete the category1, when we are in category2 it will have category2
    //which is Category1Audio01 recognized as Category2Audio00
    //this might cause the game confused between the two and start playing unintentional audio
    public static void DeleteAllAudio()
	{
		// Every .m4a directly under persistentDataPath is removed, not only the files of the
		// current category.
		DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath);  
		FileInfo[] fileInfo = info.GetFiles("*.m4a");  
		foreach(FileInfo file in fileInfo)  
       	{  
			file.Delete();  
			Debug.Log(file.Name + " deleted successfully");  
        }  
	}

	public void LoadAudioMediaPlayer(string name)
	{
		mediaPlayer.Load ("file:///" + Application.persistentDataPath + "/" + name + ".m4a");
		// The handler removes itself in PlayAudioMediaPlayer, so each load plays at most once on
		// ready.
		mediaPlayer.OnReady += PlayAudioMediaPlayer;
	}

	public void PlayMediaPlayer()
	{
		Debug.Log (mediaPlayer.GetSeekPosition ());
		mediaPlayer.Stop ();
		mediaPlayer.Play ();
	}

	public void StopMediaPlayer()
	{
		mediaPlayer.Stop ();
		Debug.Log (mediaPlayer.GetCurrentState ());
	}

	void PlayAudioMediaPlayer()
	{
		// Playback starts only if the player actually reports READY. The handler is detached
		// either way.
		if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
		{
			_currentMusicPosition = 0f;
			mediaPlayer.Play ();
			Debug.Log ("Music Stated");
		}
		mediaPlayer.OnReady -= PlayAudioMediaPlayer;
	}

	#region Audio Loader
	//function to load audio one by one from each trackID
	public void LoadAudio(string trackID, int fileIndex)
	{
		IsLoadingAudio = true;
		// The file name is zero-padded to two digits, so index 3 becomes "03" and 12 stays "12".
		// Only numbers below 100 keep a fixed width.
		GetAudioFromURL (trackID,  (fileIndex >= 10) ? fileIndex.ToString() : "0" + fileIndex, fileIndex);
	}

	//function to load all audio at once
	public void LoadAllAudio(List<string> trackIDs)
	{
		_totalAudioNeedToBeLoaded = trackIDs.Count;
		for(int i = 0; i < trackIDs.Count; i++)
		{
			// This calls the two-argument overload, which has an empty body, so nothing is
			// downloaded through this path.
			GetAudioFromURL (trackIDs[i], (i >= 10) ? i.ToString() : "0" + i);
		}
	}

	//obsolete
	public void GetAudioFromURL(string trackID, string name)
	{
	}

	public void GetAudioFromURL(string trackID, string name, int fileIndex)
	{
		//load Audio url using JSONDecoder
		StartCoroutine (StoreAudio (trackID, name, fileIndex));
	}
	#endregion

	#region CoRoutines
	IEnumerator StoreAudio(string trackID, string name, int fileIndex)
	{

        // Both flags are reset on every download, so starting another load clears a stop request
        // or failure left by the previous one.
        IsAudioFailedToLoad = false;
		_stopLoading = false;
        QuizManager.Instance.LoadingBar.fillAmount = 0f;
        // The iTunes lookup by track ID supplies the preview URL and song details that are read
        // below.
        JSONDecoder.Instance.LoadJSON ("https://itunes.apple.com/lookup?id=" + trackID);

		//stop waiting when the JSON failed to load or the track ID does not exist
		while(!JSONDecoder.Instance.IsJSONDecoded && !IsAudioFailedToLoad && JSONDecoder.Instance.IsTrackIDExist)
		{
			// The loop exits once decoding finishes, the lookup fails, or the track ID is reported
			// missing. The check follows the wait, so a failure or missing ID reported during it is
			// flagged before the condition ends the loop.
			yield return null;
			if(JSONDecoder.Instance.IsJSONFailedToLoad || !JSONDecoder.Instance.IsTrackIDExist)
			{
				IsAudioFailedToLoad = true;
			}
		}

		// The decoder has already raised the failure or the missing ID. OnAudioLoaded still ends
		// the wait, so a quiz that opens on a missing track passes it over (StartQuizWhenAudioLoaded
		// checks IsTrackIDExist).
		if (IsAudioFailedToLoad) 
		{
			IsLoadingAudio = false;
			OnAudioLoaded ();
			yield break;
		}

		// Song details are recorded before the preview download, so they exist even if the
		// download later fails or times out.
		ITunesInfoManager.Instance.AddITunesInfo (JSONDecoder.Instance.SongArtist, JSONDecoder.Instance.SongTitle, JSONDecoder.Instance.SongThumbnailUrl, JSONDecoder.Instance.ITunesInfoUrl, fileIndex);

		Debug.Log (JSONDecoder.Instance.SongPreviewUrl);

		// The countdown uses frame time: 5 s at 60 fps is about 300 frames. The loop runs at least
		// once.
		_timeOutCount = LoadTimeOut;
		WWW www = new WWW (JSONDecoder.Instance.SongPreviewUrl);
		do
		{
			_timeOutCount -= Time.deltaTime;	
            QuizManager.Instance.LoadingBar.fillAmount = www.progress;
			yield return null;
		}while(_timeOutCount > 0 && !www.isDone && !_stopLoading);

		// A stop request returns silently. IsLoadingAudio stays true and no callback fires.
		if(_stopLoading)
		{
			www.Dispose ();
			yield break;
		}

		// A timeout leaves isDone false and is reported the same way as a download error.
		if(www.isDone && www.error == null)
		{
			Debug.Log (name + " written at " + Application.persistentDataPath + "/ successfully");
			File.WriteAllBytes(Application.persistentDataPath + "/" + name + ".m4a", www.bytes); 
			// Cleared before the event, so a load that a handler starts (the next track's prefetch)
			// stays flagged.
			IsLoadingAudio = false;
			OnAudioLoaded ();
            IsAudioFailedToLoad = false;
		}
		else
		{
			Debug.LogError ("Download audio failed with error: " + www.error ); 
			IsAudioFailedToLoad = true;
			OnAudioFailedToLoad();
		}
		www.Dispose ();
	}
	#endregion

	#region QuizAudios
	//play the audio for quiz, index is generated through object pooling
	public void PlayQuizPlayer(int audioIndex)
	{
		// The padding here must match the names used in LoadAudio, so the played file is the one
		// that was saved.
		LoadAudioMediaPlayer ((audioIndex >= 10) ? audioIndex.ToString() : "0" + audioIndex);
	}

	public void PlayQuizPlayer(string audioName, int folderName)
	{
		LoadAudioMediaPlayer (folderName.ToString () + "/" + audioName);
	}

	//function to stop quiz audio
	public void StopQuizPlayer()
	{
		mediaPlayer.Stop ();
		mediaPlayer.UnLoad ();
	}
	#endregion

	#region MenuAudios
	//function to play bgm based on the clip given
	void PlayBGMPlayer(AudioClip audio)
	{
		MenuBGM.clip = audio;
		MenuBGM.Play ();
		// Each fade stops the one before it; two fades in opposite ways would undo each other
		// every frame and never end.
		if (_fadeBGM != null)
			StopCoroutine (_fadeBGM);
		_fadeBGM = StartCoroutine (FadeInBGMPlayer ());
	}

	//function to stop bgm
	public void StopBGMPlayer()
	{
		if (_fadeBGM != null)
			StopCoroutine (_fadeBGM);
		_fadeBGM = StartCoroutine(FadeOutBGMPlayer());
	}
	public void ForceStopBGMPlayer() {
		
		MenuBGM.Stop();
	}

	//function to fade-in the bgm
	IEnumerator FadeInBGMPlayer()
	{
		MenuBGM.volume = 0;
		// Volume rises by frame time, so the fade takes about one second whatever the frame rate.
		while (MenuBGM.volume < 1) {
			MenuBGM.volume += Time.deltaTime * 1;
			yield return null;
		}
		MenuBGM.volume = 1;
	}

	//function to fade-out the bgm
	IEnumerator FadeOutBGMPlayer()
	{
		// Fade-out always starts from full volume, even when the music is already quieter or
		// stopped.
		MenuBGM.volume = 1;
		while (MenuBGM.volume > 0) {
			MenuBGM.volume -= Time.deltaTime * 1;
			yield return null;
		}
		MenuBGM.volume = 0;
		MenuBGM.Stop ();
	}

	//function to play title bgm
	public void PlayTitle()
	{
		PlayBGMPlayer (Title);
	}

	//function to play category/menu bgm
	public void PlayCategoryMenu()
	{
		// The category music is played only while this stored value is below 3. A missing value
		// counts as 0.
		if (ObscuredPrefs.GetInt (PlayerData.INTERS_COUNTER, 0) < 3)
			PlayBGMPlayer (CategoryMenu);
	}
	

	
	
	#endregion

	#region UIAudios
	//function to play SFX based on sfx player (QuizSFX is player)
	void PlaySFXPlayer(AudioClip audio)
	{
		// PlaySFXPlayer replaces whatever is on QuizSFX, while the one-shot variant layers on top
		// of it.
		QuizSFX.Stop (); // we stop previous SFX first for standard purpose
		QuizSFX.clip = audio;
		QuizSFX.Play ();
	}

	void PlaySFXOneShotPlayer(AudioClip audio)
	{
		QuizSFX.PlayOneShot (audio);
	}

	public void PlayButtonClick()
	{
		PlaySFXOneShotPlayer (ButtonClick);
	}
		
	public void PlayPurchase()
	{
		PlaySFXOneShotPlayer (Purchase);
	}

	public void PlayMenuEnter()
	{
		PlaySFXOneShotPlayer (MenuEnter);
	}

	public void PlayMenuExit()
	{
		PlaySFXOneShotPlayer (MenuExit);
	}

	public void PlayLockedButtonClick()
	{
		PlaySFXOneShotPlayer (LockButtonClick);
	}
	#endregion

	#region QuizSFX
	public void PlayCorrectAudio()
	{
		PlaySFXOneShotPlayer (CorrectAudio);
	}

	public void PlayWrongAudio()
	{
		if(!PowerUpManager.IsUsingPowerUp)
			PlaySFXOneShotPlayer (WrongAudio);
	}

	public void PlayPerfectAudio()
	{
		PlaySFXPlayer (PerfectAudio);
	}

	public void PlayNotPerfectAudio()
	{
		PlaySFXPlayer (GoodAudio);
	}

	public void PlayCategoryComplete()
	{
		PlaySFXPlayer (CategoryComplete);
	}

	public void PlayPerfectCategoryComplete()
	{
		PlaySFXPlayer (PerfectCategoryComplete);
	}

	public void PlayDeleteKey()
	{
		PlaySFXOneShotPlayer (PowerUpDeleteKey);
	}

	public void PlayAskAudience()
	{
		PlaySFXOneShotPlayer (PowerUpAskAudience);
	}

	public void PlayGetAllAnswer()
	{
		PlaySFXOneShotPlayer (PowerUpGetAllAnswer);
	}
	#endregion

	#region GeneralSFX
	void PlayGeneralSFXPlayer(AudioClip audio)
	{
		GeneralSFX.Stop ();
		GeneralSFX.clip = audio;
		GeneralSFX.Play ();
	}

	void PlayGeneralSFXOneShotPlayer(AudioClip audio)
	{
		GeneralSFX.PlayOneShot (audio);
	}

	public void ForcePlayCelebration()
	{
		_isPlayingCelebration = true;
		PlayGeneralSFXPlayer (Celebration);
	}

	public void PlayCelebration()
	{
		// The celebration restarts only when the player is idle or is not already playing a
		// celebration, so it never cuts itself off.
		if (!GeneralSFX.isPlaying || !_isPlayingCelebration) {
			_isPlayingCelebration = true;
			PlayGeneralSFXPlayer (Celebration);
		}
	}

	public void PlayBoo()
	{
		if(!PowerUpManager.IsUsingPowerUp)
				if (!GeneralSFX.isPlaying || _isPlayingCelebration) {
					_isPlayingCelebration = false;
					PlayGeneralSFXPlayer (BooAudio);
				}
	}

	public void PlayOpenCurtain()
	{
		PlayGeneralSFXOneShotPlayer (OpenCurtainAudio);
	}

	public void PlayOutOfLive()
	{
		PlayGeneralSFXOneShotPlayer (OutOfLive);
	}

	public void PlayGetOneLive()
	{
		PlayGeneralSFXOneShotPlayer (GetOneLive);
	}

	public void PlayGetAllLive()
	{
		PlayGeneralSFXOneShotPlayer (GetFullLive);
	}

	public void PlayGetTreasure()
	{
		PlayGeneralSFXOneShotPlayer (GetTreasure);
	}

	public void PlayGetStarTreasure()
	{
		PlayGeneralSFXOneShotPlayer (GetTreasure2);
	}

	public void PlayGetCategory()
	{
		PlayGeneralSFXOneShotPlayer (GetCategory);
		// The second clip is queued to start when the first clip ends, using the first clip's
		// length in seconds.
		Invoke ("DelayedPlayGetCategory", GetCategory.length);
	}

	void DelayedPlayGetCategory()
	{
		PlayGeneralSFXOneShotPlayer (GetCategory2);
	}

	public void PlayGetDailyReward()
	{
		PlayGeneralSFXOneShotPlayer (LoginReward);
	}

	#endregion

	#region AmbienceSFX
	void PlayAmbiencePlayer(AudioClip audio)
	{
		AmbienceSFX.Stop ();
        AmbienceSFX.clip = audio;
        AmbienceSFX.Play ();
    }

	public void PlayCriticalLive()
	{
		// The ambience player is stopped and restarted, so calling this again restarts the clip
		// from its beginning.
		PlayAmbiencePlayer (CriticalLive);
	}

	#endregion

	#region StopAudio

	public void StopSFXPlayer()
	{
		QuizSFX.Stop ();
	}

	public void StopGeneralSFXPlayer()
	{
		GeneralSFX.Stop ();
	}

	public void StopAmbiencePlayer()
	{
		AmbienceSFX.Stop ();
	}

		#endregion
}
