/*
 * Drives the panel where the player refills lives. Shop buttons open it through DisplayLiveShop,
 * the out-of-lives path opens it through DisplayOutOfLove, and OnBackClicked closes it. Both
 * openers choose the text and offers by comparing GameData.TotalScore with MinFreeScore: at or
 * above it, the refill is bought and ads are capped per day; below it, the refill is free and the
 * ad offer stays covered. AdsManager calls EnableWatchAds, DisableWatchAds and
 * DecraseWatchAdsLimit as the rewarded video loads, fails or pays out. Both openers also read
 * AdsManager.IsVideoReady, so the ad button stays off while no video is loaded.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SellaVan;

public class LiveShopManager : MonoBehaviour
{
	private static LiveShopManager instance;
	
	#region FIELDS
	public Button[] LiveShopButton;
	
	[Space(10)]
	public GameObject LiveShop;
	public Text LiveShopText;
	public string LiveRefillPrice;
	public Text LiveRefillPriceText;
	public int MinFreeScore;
	public Text FreeText;
	public Button BuyMaxLiveButton;
	public Button WatchAdsButton;
	public GameObject MaxLiveCover;
	public GameObject WatchAdsCover;
	public Button BackButton;
	/// <summary>
	/// Daily allowance of ad views. CheckWatchAdsLimit copies it into _watchAdsLimit when
	/// LiveManager reports a new day.
	/// </summary>
	public int WatchAdsLimit;
	
	/// <summary>
	/// True only during the one-second wait in DelayedOutOfLive. DisplayOutOfLove returns early
	/// while it is set, so the label is not queued twice.
	/// </summary>
	public bool IsWaitingForLabelOutOfLive;
	
	private int _watchAdsLimit;
	#endregion
	
	#region PROPERTIES
	
	public static LiveShopManager Instance{
		get {
			if (instance == null) {
				Debug.Log("Generate new LiveShopManager");
				instance = new GameObject("LiveShopManager").AddComponent<LiveShopManager>();
			}
			return instance;
		}
	}
	
	#endregion

	#region METHODS

	/// <summary>
	/// Set in Awake rather than Start, so another object's Start that reads Instance gets this
	/// scene object instead of a newly generated empty one.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		IsWaitingForLabelOutOfLive = false;
		for (int i = 0; i < LiveShopButton.Length; i++)
		{
			LiveShopButton[i].onClick.AddListener(DisplayLiveShop);
		}
		if (BuyMaxLiveButton != null)
		{
			BuyMaxLiveButton.onClick.AddListener(OnMaxLiveClicked);
		}
		if (WatchAdsButton != null)
		{
			WatchAdsButton.onClick.AddListener(OnWatchAdsClicked);
		}
		if (BackButton != null)
		{
			BackButton.onClick.AddListener(OnBackClicked);
		}
	}
	
	public void ChangeWatchAdsLimit (int count)
	{
		Debug.Log("Watch ads limit: "+count);
		_watchAdsLimit = count;
	}
	
	public void DecraseWatchAdsLimit()
	{
		// Written to ObscuredPrefs straight away, so the remaining count is stored under
		// WATCH_ADS_KEY after every reward.
		_watchAdsLimit--;
		ObscuredPrefs.SetInt(PlayerData.WATCH_ADS_KEY, _watchAdsLimit);
	}
	
	void OnDestroy ()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	public void DisplayOutOfLove (bool isDelay)
	{
		// An open shop or a pending label means the panel is already on its way. Returning here
		// skips repeating the setup and the out-of-lives audio.
		if (IsWaitingForLabelOutOfLive || LiveShop.activeInHierarchy) return;
		
		for (int i = 0; i < LiveShopButton.Length; i++)
		{
			LiveShopButton[i].interactable = false;
		}
		if (GameData.TotalScore >= MinFreeScore)
		{
			LiveShopText.text = "KAMU KEKURANGAN LOVE UNTUK MELANJUTKAN";
			MaxLiveCover.SetActive(false);
			WatchAdsCover.SetActive(false);
			BuyMaxLiveButton.interactable = true;
			WatchAdsButton.interactable = true;
			
			CheckWatchAdsLimit();
			
			FreeText.gameObject.SetActive(false);
			LiveRefillPriceText.gameObject.SetActive(true);
		}
		else
		{
			LiveShopText.text = "DAPATKAN LOVE GRATIS SELAMA POIN KAMU MASIH DIBAWAH "+MinFreeScore;
			MaxLiveCover.SetActive(false);
			WatchAdsCover.SetActive(true);
			BuyMaxLiveButton.interactable = true;
			WatchAdsButton.interactable = false;
			
			FreeText.gameObject.SetActive(true);
			LiveRefillPriceText.gameObject.SetActive(false);
		}
		
		// With a delay, the coroutine raises the waiting flag and shows the label one second
		// later. Without a delay, the label enters at once.
		if (isDelay)
		{
			StartCoroutine(DelayedOutOfLive());
		}
		else
		{
			IsWaitingForLabelOutOfLive = false;
			AnimationManager.Instance.EnterOutOfLiveLabel();
		}
		
		// With no video loaded the ad offer is off, whatever the score branch set.
		if (!AdsManager.IsVideoReady)
		{
			WatchAdsCover.SetActive(true);
			WatchAdsButton.interactable = false;
		}
		
		AudioManager.Instance.StopAmbiencePlayer();
		AudioManager.Instance.PlayOutOfLive();
	}
	
	private IEnumerator DelayedOutOfLive ()
	{
		IsWaitingForLabelOutOfLive = true;
		yield return new WaitForSeconds(1f);
		AnimationManager.Instance.EnterOutOfLiveLabel();
		IsWaitingForLabelOutOfLive = false;
	}
	
	public void DisplayLiveShop ()
	{
		for (int i = 0; i < LiveShopButton.Length; i++)
		{
			LiveShopButton[i].interactable = false;
		}
		
		if (GameData.TotalScore >= MinFreeScore)
		{
			// With full lives, both offers are covered and disabled, and no daily-limit check
			// runs.
			if (LiveManager.Instance.CurrentLive == LiveManager.Instance.MaxLive)
			{
				LiveShopText.text = "LOVE KAMU MASIH PENUH";
				MaxLiveCover.SetActive(true);
				WatchAdsCover.SetActive(true);
				BuyMaxLiveButton.interactable = false;
				WatchAdsButton.interactable = false;
			}
			else
			{
				LiveShopText.text = "LOVE KAMU KURANG? AYO PENUH SEKARANG JUGA!";
				MaxLiveCover.SetActive(false);
				WatchAdsCover.SetActive(false);
				BuyMaxLiveButton.interactable = true;
				WatchAdsButton.interactable = true;
				
				CheckWatchAdsLimit();
			}
			
			FreeText.gameObject.SetActive(false);
			LiveRefillPriceText.gameObject.SetActive(true);
		}
		else
		{
			LiveShopText.text = "DAPATKAN LOVE GRATIS SELAMA POIN KAMU MASIH DIBAWAH "+MinFreeScore;
			MaxLiveCover.SetActive(false);
			WatchAdsCover.SetActive(true);
			BuyMaxLiveButton.interactable = true;
			WatchAdsButton.interactable = false;
			
			FreeText.gameObject.SetActive(true);
			LiveRefillPriceText.gameObject.SetActive(false);
		}
		
		if (!AdsManager.IsVideoReady)
		{
			WatchAdsCover.SetActive(true);
			WatchAdsButton.interactable = false;
		}
		AnimationManager.Instance.EnterOutOfLiveLabel();
	}
	
	/// <summary>
	/// A video that loads while the shop is open turns the offer on only where the shop's own checks
	/// (score, full lives, daily limit) allow it.
	/// </summary>
	public void EnableWatchAds()
	{
		if (GameData.TotalScore < MinFreeScore || LiveManager.Instance.CurrentLive == LiveManager.Instance.MaxLive || _watchAdsLimit <= 0) return;
		
		WatchAdsCover.SetActive(false);
		WatchAdsButton.interactable = true;
	}
	
	public void DisableWatchAds()
	{
		WatchAdsCover.SetActive(true);
		WatchAdsButton.interactable = false;
	}
	
	private void CheckWatchAdsLimit ()
	{
		// On a new day the allowance is restored and saved, and OldTime is stamped with the
		// current UTC time. The ad button is enabled without checking the old count.
		if (LiveManager.Instance.CheckDayDifference())
		{
			ChangeWatchAdsLimit(WatchAdsLimit);
			ObscuredPrefs.SetInt(PlayerData.WATCH_ADS_KEY, WatchAdsLimit);
			LiveManager.Instance.OldTime = System.DateTime.UtcNow;
			WatchAdsCover.SetActive(false);
			WatchAdsButton.interactable = true;
		}
		else
		{
			if (_watchAdsLimit <= 0)
			{
				WatchAdsCover.SetActive(true);
				WatchAdsButton.interactable = false;
			}
			else
			{
				WatchAdsCover.SetActive(false);
				WatchAdsButton.interactable = true;
			}
		}
	}
	
	private void OnMaxLiveClicked ()
	{
		if (GameData.TotalScore >= MinFreeScore)
		{
			// Index 0 is passed straight to InAppPurchaseManager.BuyConsumable. Below
			// MinFreeScore, LiveManager refills directly with no purchase.
			InAppPurchaseManager.Instance.BuyConsumable(0);
		}
		else
		{
			LiveManager.Instance.GetMaxLive();
		}
		
		// This is evaluated after the refill call, using integer division on the missing lives.
		// For example, MaxLive 5 and CurrentLive 1 give 4 / 2 = 2, so 2 * 0.2 = 0.4 s. A gap of 1
		// gives 0 s.
		StartCoroutine(DelayedCloseLiveShop((LiveManager.Instance.MaxLive - LiveManager.Instance.CurrentLive) / 2 * 0.2f));
	}

	private void OnWatchAdsClicked()
	{
		// If no video is ready, AdsManager only logs. After a reward, it decreases the limit and
		// calls OnBackClicked itself.
		AdsManager.Instance.ShowRewardedVideo();
	}
	
	IEnumerator DelayedCloseLiveShop (float delay)
	{
		yield return new WaitForSeconds(delay);
		OnBackClicked();
	}
	
	public void OnBackClicked ()
	{
		// Acts only while the shop is visible. It re-enables the shop buttons that both openers
		// disabled, then plays the label's exit animation.
		if (LiveShop.activeInHierarchy)
		{
			for (int i = 0; i < LiveShopButton.Length; i++)
			{
				LiveShopButton[i].interactable = true;
			}
			AnimationManager.Instance.ExitOutOfLiveLabel();
		}
	}

	#endregion
}
