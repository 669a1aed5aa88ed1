using UnityEngine;
using System;

using SellaVan;

using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

using CodeStage.AntiCheat.ObscuredTypes;

public class AdsManager :  MonoBehaviour
{
	private static AdsManager instance;
	
	[Header("AdMob Ads")]
	public string AndroidIntersID;
	public string IOSIntersID;
	private static InterstitialAd inters;
	
	[Header("Rewarded Video")]
	public string AndroidRewardID;
	public string IOSRewardID;
	private static RewardBasedVideoAd rewardVideo;
	
	private static bool _isIntersReady;
	public static bool IsVideoReady;
	
	private static bool _rewardBasedEventHandlerSet;
	
	private int _intersCounter;
	
	public static AdsManager Instance
	{
		get
		{
			if (instance == null)
			{
				Debug.Log("Generate new AdsManager");
				instance = new GameObject("AdsManager").AddComponent<AdsManager>();
			}
			return instance;
		}
	}
	// Use this for initialization
	void Start () 
	{
		instance = this;
		_intersCounter = ObscuredPrefs.GetInt(PlayerData.INTERS_COUNTER, 0);
		
		if (!_rewardBasedEventHandlerSet)
		{
			IsVideoReady = false;
			rewardVideo = RewardBasedVideoAd.Instance;
			
			rewardVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			rewardVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			rewardVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			rewardVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			rewardVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			rewardVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			rewardVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
			_rewardBasedEventHandlerSet = true;
		}
		QuizManager.OnBackToCategoryEvent += ShowInterstitial;
	}

	private void RequestInterstitial()
	{
		#if UNITY_ANDROID
		string adUnitId = AndroidIntersID;
		#else
		string adUnitId = IOSIntersID;
		#endif
		
		if (inters != null)
		{
			inters.OnAdLoaded -= HandleInterstitialLoaded;
			inters.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
			inters.OnAdOpening -= HandleInterstitialOpened;
			inters.OnAdClosed -= HandleInterstitialClosed;
			inters.OnAdLeavingApplication -= HandleInterstitialLeftApplication;
			inters.Destroy();
		}
		inters = new InterstitialAd(adUnitId);
		
		inters.OnAdLoaded += HandleInterstitialLoaded;
		inters.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		inters.OnAdOpening += HandleInterstitialOpened;
		inters.OnAdClosed += HandleInterstitialClosed;
		inters.OnAdLeavingApplication += HandleInterstitialLeftApplication;

		inters.LoadAd(CreateAdRequest());
		
		Debug.LogWarning("Requesting interstitial");
	}
	
	private void RequestRewardVideo()
	{
		#if UNITY_ANDROID
		string adUnitId = AndroidRewardID;
		#else
		string adUnitId = IOSRewardID;
		#endif
		if (!IsVideoReady)
		{
			rewardVideo.LoadAd(CreateAdRequest(), adUnitId);
			Debug.LogWarning("Requesting reward video");
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
		
		if (inters != null)
		{
			inters.Destroy();
		}
		if (rewardVideo != null)
		{
			rewardVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
			rewardVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
			rewardVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
			rewardVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
			rewardVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
			rewardVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
			_rewardBasedEventHandlerSet = false;
		}
		QuizManager.OnBackToCategoryEvent -= ShowInterstitial;
	}

	void OnLevelWasLoaded(int level)
	{
		if (level == 1)
		{
			RequestInterstitial();
			Debug.LogWarning("Call request inters");
		}
	}

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }
	
	private void ShowInterstitial ()
	{
		if (_intersCounter >= 3)
		{
			if (_isIntersReady)
			{
				inters.Show();
				_isIntersReady = false;
				Debug.LogWarning("Showing inters");
			}
			else
			{
				Debug.LogWarning("Inters not ready");
			}
		}
		else
		{
			_intersCounter++;
		}
		ObscuredPrefs.SetInt(PlayerData.INTERS_COUNTER, _intersCounter);
	}

    public void ShowRewardedVideo()
    {
		if (IsVideoReady)
		{
			rewardVideo.Show();
			IsVideoReady = false;
		}
		else
		{
			Debug.LogWarning("Video not ready");
		}
    }

	void HandleShowResult (ShowResult result)
	{
	}
	
	 private void HandleRewardPlayer ()
	 {
		StartCoroutine(DelayedIncreaseLive());
		LiveShopManager.Instance.DecraseWatchAdsLimit();
		LiveShopManager.Instance.OnBackClicked();
	 }
	 
	 private System.Collections.IEnumerator DelayedIncreaseLive ()
	 {
		yield return new WaitForSeconds(0.7f);
		LiveManager.Instance.IncreaseLive();
		LiveManager.Instance.IncreaseLive();
	}

	#region INTERSTITIAL
	
	#region INTERSTITAL CALLBACK HANDLERS

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
		Debug.LogWarning("HandleInterstitialLoaded event received.");
		_isIntersReady = true;
		if (!IsVideoReady)
		{
			RequestRewardVideo();
		}
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		Debug.LogWarning("HandleInterstitialFailedToLoad event received with message: "
							+ args.Message);
		_isIntersReady = false;
		RequestInterstitial();
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
		Debug.Log("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
		Debug.Log("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
		_intersCounter = 0;
		ObscuredPrefs.SetInt(PlayerData.INTERS_COUNTER, _intersCounter);
		
		Debug.Log("HandleInterstitialClosed event received");
		RequestInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
		Debug.Log("HandleInterstitialLeftApplication event received");
    }

    #endregion
	#endregion
	
	#region VIDEO ADS
	#region VIDEO ADS CALLBACK HANDLERS
	   public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
		Debug.LogWarning("HandleRewardBasedVideoLoaded event received.");
		IsVideoReady = true;
		LiveShopManager.Instance.EnableWatchAds();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		Debug.LogWarning("HandleRewardBasedVideoFailedToLoad event received with message: "
							+ args.Message);
		IsVideoReady = false;
		LiveShopManager.Instance.DisableWatchAds();
		if (!IsVideoReady)
		{
			RequestRewardVideo();
		}
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoOpened event received");
    }

    void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoStarted event received");
    }

    void HandleRewardBasedVideoRewarded(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoRewarded event received");
		LiveShopManager.Instance.DisableWatchAds();
		if (!IsVideoReady)
		{
			RequestRewardVideo();
		}
		HandleRewardPlayer();
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
		if (!IsVideoReady)
		{
			RequestRewardVideo();
		}
		Debug.Log("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
		Debug.Log("HandleRewardBasedVideoClosed event received");
    }
    #endregion
    #endregion
}
