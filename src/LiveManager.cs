/*
 * Tracks the player's lives, refills them one at a time on a timer, and draws the row of hearts.
 * The life count, the seconds left until the next life and the last saved UTC time are stored in
 * ObscuredPrefs. On Awake, CheckTimeDifference credits the time that has passed since that save,
 * or zeroes the lives when the clock reads earlier than the save. Start subscribes to quiz and
 * power-up events; after that, wrong answers remove lives and start the RecoverLive coroutine,
 * which ticks the counter once a second and calls IncreaseLive until the bar is full. Each change
 * to the count raises OnLiveChange, which here switches between critical and ambient audio.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LiveManager : MonoBehaviour
{
    [HideInInspector]
    public bool IsCheating;

    public GameObject LiveShop;

    public GameObject ShieldLabel;

    public GameObject[] LiveHeart;

    public GameObject RecoveryLabel;

    public Text RecoveryText;

    public int MaxLive;

    public int MinutePerLive;

    public int ChoiceDamage;

    /// <summary>
    /// Static and initialised with an empty delegate, so IncreaseLive, DecreaseLive and the other
    /// callers can invoke it without a null check even when no listener is attached.
    /// </summary>
    public static UnityAction OnLiveChange = delegate { };

    [HideInInspector]
    public int CurrentRecoveryCounter;

    [HideInInspector]
    public int CurrentLive;

    [HideInInspector]
    public DateTime OldTime;

    [HideInInspector]
    public bool IsApplicationResumed;

    /// <summary>
    /// True while a countdown is active. DecreaseLive and DecreaseLiveChoice start a new
    /// RecoverLive only when it is false.
    /// </summary>
    private bool _isRecovering;

    private Coroutine _recoverLive;

    private int _shieldPowerUpCount;

    private bool _isInit;

    private static LiveManager instance = null;

    public static LiveManager Instance
    {
        get
        {
            // Lazily creates a GameObject carrying a new LiveManager when none exists. Awake on a
            // scene component replaces this reference with itself.
            if (instance == null)
            {
                Debug.Log("Generate new LiveManager");
                instance = new GameObject("LiveManager").AddComponent<LiveManager>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // Set before the time check so that the first RecoverLive tick syncs its display with the
        // counter loaded below.
        IsApplicationResumed = true;
        CheckTimeDifference();
    }

    public void CheckTimeDifference()
    {
        // Missing keys default to a full bar and a full recovery period.
        CurrentLive = ObscuredPrefs.GetInt(PlayerData.LIVE_COUNT_KEY, MaxLive);
        CurrentRecoveryCounter = ObscuredPrefs.GetInt(PlayerData.RECOVERY_COUNT_KEY, MinutePerLive * 60);
        if (ObscuredPrefs.HasKey(PlayerData.DATE_TIME_KEY))
        {
            // The saved value is the Int64 from DateTime.ToBinary written as text. Without a saved
            // time, the current time is used, so no time counts as elapsed.
            OldTime = DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString(PlayerData.DATE_TIME_KEY, "0")));
        }
        else
        {
            OldTime = DateTime.UtcNow;
        }

        if (CurrentLive < MaxLive)
        {
            TimeSpan subtractedTime;
            int secondsPerLive = MinutePerLive * 60;
            if (DateTime.UtcNow >= OldTime)
            {
                subtractedTime = DateTime.UtcNow - OldTime;
                // If the rounded minutes away exceed the time needed to refill the whole bar from
                // empty, lives jump straight to the maximum. Example: MinutePerLive 5 and MaxLive
                // 10 give a 50-minute threshold.
                if (Mathf.Round((float)subtractedTime.TotalMinutes) > (MinutePerLive * MaxLive))
                {
                    CurrentLive = MaxLive;
                    ObscuredPrefs.SetInt(PlayerData.LIVE_COUNT_KEY, CurrentLive);
                    CurrentRecoveryCounter = (MinutePerLive * 60);
                    Debug.LogWarning("Life and Recovery maxed");
                }
                else
                {
                    int totalSecond = Mathf.RoundToInt((float)subtractedTime.TotalSeconds);
                    // The elapsed time covers the running countdown, so the first life is granted,
                    // the remainder buys whole lives, and what is left is taken off a fresh
                    // period. Example: MinutePerLive 5, counter 100 and 700 seconds away give +1
                    // life with 600 left, then +2 lives, and the counter becomes 300 - 0 = 300.
                    if (CurrentRecoveryCounter <= totalSecond)
                    {
                        Debug.LogWarning("Current < Total Second");
                        CurrentLive++;
                        
                        totalSecond -= CurrentRecoveryCounter;
                        // Both operands are int, so the division already truncates. The
                        // FloorToInt call does not change the result.
                        CurrentLive += Mathf.FloorToInt(totalSecond / secondsPerLive);
                                                
                        CurrentRecoveryCounter = secondsPerLive - (totalSecond % secondsPerLive);
                    }
                    else
                    {
                        Debug.Log("Current > Total Second");
                        // Not enough time for a life, so the countdown just advances by the
                        // elapsed seconds.
                        CurrentRecoveryCounter -= totalSecond;
                    }
                }
                // The clamps keep both values in range after the arithmetic above, for example
                // when the credited lives pass MaxLive.
                CurrentLive = Mathf.Clamp(CurrentLive, 0, MaxLive);
                CurrentRecoveryCounter = Mathf.Clamp(CurrentRecoveryCounter, 0, MinutePerLive * 60);
                PowerUpManager.Instance.IsResetAllPowerUp = false;
            }
            else
            {
                // The clock reads earlier than the last save, so the stored time lies in the
                // future.
                Debug.LogWarning("Detect Cheat 1");
                ResetLives();
            }
        }
        else
        {
            // With a full bar, a clock earlier than the saved time still triggers the reset.
            if (DateTime.UtcNow < OldTime)
            {
                Debug.LogWarning("Detect Cheat 2");
                ResetLives();
            }
        }

        // A new day counts only when today's date is later than the saved one; a date that differs
        // but is earlier takes the else branch. On a new day the ad-watch limit is refilled and
        // saved and the daily reward is flagged. Otherwise the saved remaining limit is restored.
        if ((OldTime.Date != DateTime.UtcNow.Date) && (DateTime.UtcNow.Date >= OldTime.Date))
        {
            LiveShopManager.Instance.ChangeWatchAdsLimit(LiveShopManager.Instance.WatchAdsLimit);
            ObscuredPrefs.SetInt(PlayerData.WATCH_ADS_KEY, LiveShopManager.Instance.WatchAdsLimit);
            PowerUpManager.Instance.IsGetDailyReward = true;
            Debug.LogWarning("Change Day");
        }
        else
        {
            PowerUpManager.Instance.IsGetDailyReward = false;
            LiveShopManager.Instance.ChangeWatchAdsLimit(ObscuredPrefs.GetInt(PlayerData.WATCH_ADS_KEY, LiveShopManager.Instance.WatchAdsLimit));
        }
    }

    /// <summary>
    /// Empties the lives and sets the counter to the seconds between now and the saved future time,
    /// so the wait matches the gap. Example: a saved time 600 seconds ahead gives a counter of 600.
    /// Power-ups are reset, and all three values, including the unchanged OldTime, are written
    /// back.
    /// </summary>
    private void ResetLives()
    {
        CurrentLive = 0;
        TimeSpan subtractedTime = OldTime - DateTime.UtcNow;
        CurrentRecoveryCounter = Mathf.RoundToInt((float)subtractedTime.TotalSeconds);
        Debug.LogWarning("Rec Counter: " + CurrentRecoveryCounter);
        PowerUpManager.Instance.IsResetAllPowerUp = true;
        PowerUpManager.Instance.ResetAllPowerUp();
        ObscuredPrefs.SetInt(PlayerData.LIVE_COUNT_KEY, CurrentLive);
        ObscuredPrefs.SetInt(PlayerData.RECOVERY_COUNT_KEY, CurrentRecoveryCounter);
        ObscuredPrefs.SetString(PlayerData.DATE_TIME_KEY, OldTime.ToBinary().ToString());
    }

    private void CheckAudioForCurrentLive()
    {
        // A fifth of the maximum is compared as a double, so no fraction is lost. The critical-life
        // sound starts at or below 20% of the maximum.
        if (CurrentLive <= (MaxLive * 0.2))
        {
            AudioManager.Instance.PlayCriticalLive();
        }
        else
        {
            AudioManager.Instance.StopAmbiencePlayer();
        }
    }

    /// <summary>
    /// Unlike the check in CheckTimeDifference, any differing date counts here, including an
    /// earlier one.
    /// </summary>
    public bool CheckDayDifference()
    {
        if (OldTime.Date != DateTime.UtcNow.Date)
        {
            return true;
        }

        return false;
    }

    // Use this for initialization
    void Start()
    {
        // These subscriptions to static events are removed in OnDestroy; otherwise the events
        // would keep calling into a destroyed component.
        QuizManager.OnCurtainOpened += RefreshLiveLabel;
        QuizManager.OnAnswerWrongEvent += DecreaseLive;
        QuizManager.OnAnswerWrongChoiceEvent += DecreaseLiveChoice;
        PowerUpManager.OnShieldUsed += SetShieldLabel;
        OnLiveChange += CheckAudioForCurrentLive;
        if (LiveShop != null)
        {
            LiveShop.SetActive(false);
        }

        if (ShieldLabel != null)
        {
            ShieldLabel.SetActive(false);
        }

        // RefreshLiveLabelNoAnimation does nothing until this flag is set.
        _isInit = true;
    }

    void Update()
    {


    }

    void OnDestroy()
    {
        QuizManager.OnCurtainOpened -= RefreshLiveLabel;
        QuizManager.OnAnswerWrongEvent -= DecreaseLive;
        QuizManager.OnAnswerWrongChoiceEvent -= DecreaseLiveChoice;
        PowerUpManager.OnShieldUsed -= SetShieldLabel;
        OnLiveChange -= CheckAudioForCurrentLive;
        // Clears the singleton only if it still refers to this component, so a newer instance set
        // in its own Awake is kept.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Toggles the shield label on each OnShieldUsed event. ShieldLabel must be assigned here,
    /// unlike in Start, where it is null-checked.
    /// </summary>
    void SetShieldLabel()
    {
        if (ShieldLabel.activeInHierarchy)
        {
            ShieldLabel.SetActive(false);
        }
        else
        {
            ShieldLabel.SetActive(true);
        }
    }

    public void RefreshLiveLabelNoAnimation()
    {
        if (_isInit == true)
        {
            // Every index below CurrentLive gets the fill animation; the rest are hidden without
            // animation.
            for (int i = 0; i < LiveHeart.Length; i++)
            {
                if (i < CurrentLive)
                {
                    AnimationManager.Instance.AnimateIncreaseLive(i);
                }
                else
                {
                    LiveHeart[i].SetActive(false);
                }
            }

            if (CurrentLive >= MaxLive)
            {
                _isRecovering = false;
            }
        }
    }

    void RefreshLiveLabel()
    {
        StartCoroutine(SpawnLiveSequential());
    }

    /// <summary>
    /// Hides every heart and the recovery label, waits 2.5 s, then reveals the row. Filled hearts
    /// animate at odd indices, plus the last even index when CurrentLive is odd, and empty slots
    /// animate once per pair through index i / 2. Example with 6 hearts and CurrentLive 3: indices
    /// 1 and 2 animate as filled, and index 4 calls AnimateEmptyLive(2). It then starts recovery if
    /// lives are short and, a second later, switches the hearts to idle animations.
    /// </summary>
    IEnumerator SpawnLiveSequential()
    {
        for (int i = 0; i < LiveHeart.Length; i++)
        {
            LiveHeart[i].SetActive(false);
        }
        RecoveryLabel.SetActive(false);


        yield return new WaitForSeconds(2.5f);
        for (int i = 0; i < LiveHeart.Length; i++)
        {
            // The lone odd heart at the end animates without the 0.2 s delay used for the others.
            if (i == (CurrentLive - 1) && (CurrentLive % 2 != 0))
            {
                if (i % 2 == 0) AnimationManager.Instance.AnimateIncreaseLive(i);
            }
            else
            {
                if (i < CurrentLive)
                {
                    if (i % 2 != 0)
                    {
                        AnimationManager.Instance.AnimateIncreaseLive(i);
                        yield return new WaitForSeconds(0.2f);
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        AnimationManager.Instance.AnimateEmptyLive(i / 2);
                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }
        }

        if (CurrentLive < MaxLive)
        {
            _isRecovering = true;
            RecoveryLabel.SetActive(true);
            // Passing false resumes from the stored CurrentRecoveryCounter rather than a fresh
            // period.
            _recoverLive = StartCoroutine(RecoverLive(false));
        }
        else
        {
            _isRecovering = false;
            RecoveryLabel.SetActive(false);
            RecoveryText.text = "Recovery 00:00";
        }

        yield return new WaitForSeconds(1f);
        for (int i = 0; i < LiveHeart.Length; i++)
        {
            if (i < CurrentLive)
            {
                AnimationManager.Instance.ActivateIdleLive(i);
            }
            else
            {
                if (i % 2 == 0)
                {
                    AnimationManager.Instance.ActivateIdleEmptyLive(i / 2);
                }
            }
        }
    }

    /// <summary>
    /// Overload for single-heart changes; index is the slot that gains or loses its life.
    /// </summary>
    void RefreshLiveLabel(bool isIncreasing, int index)
    {
        if (isIncreasing)
        {
            AnimationManager.Instance.AnimateIncreaseLive(index);
        }
        else
        {
            AnimationManager.Instance.AnimateDecreaseLive(index);
        }
    }

    /// <summary>
    /// Counts CurrentRecoveryCounter down by one per WaitForSeconds(1f), shows it as minutes and
    /// seconds, and grants a life whenever the minute value drops below zero. Example: counter 125
    /// gives 2:05; five ticks reach 2:00, then the minute drops with second set to 60, and two
    /// rounds of 60 ticks follow, 125 ticks in all, before IncreaseLive. The loop repeats with full
    /// periods until lives are full or the component is destroyed.
    /// </summary>
    IEnumerator RecoverLive(bool isFromWrongAnswer)
    {
        _isRecovering = true;
        RecoveryLabel.SetActive(true);

        if (isFromWrongAnswer == true)
        {
            // A countdown started by a lost life begins a full period instead of the saved
            // remainder.
            CurrentRecoveryCounter = (MinutePerLive * 60);
        }

        int minute = Mathf.FloorToInt(CurrentRecoveryCounter / 60);
        int second = CurrentRecoveryCounter % 60;

        while (CurrentLive < MaxLive && this != null)
        {
            while (CurrentLive < MaxLive && minute >= 0 && this != null)
            {
                while (CurrentLive < MaxLive && second > 0 && this != null)
                {
                    if (IsApplicationResumed == true)
                    {
                        minute = Mathf.FloorToInt(CurrentRecoveryCounter / 60);
                        second = CurrentRecoveryCounter % 60;
                        IsApplicationResumed = false;
                    }
                    else
                    {
                        CurrentRecoveryCounter--;
                        second--;
                    }

                    // Minutes above 999, possible when ResetLives stores a long wait, are shown as
                    // a fixed 999:99.
                    if (minute <= 999)
                    {
                        RecoveryText.text = "Recovery " + (minute >= 10 ? minute + string.Empty : "0" + minute) + ":" + (second >= 10 ? second + string.Empty : "0" + second);
                    }
                    else
                    {
                        RecoveryText.text = "Recovery " + "999" + ":" + "99";
                    }

                    yield return new WaitForSeconds(1f);
                }
                minute--;
                second = 60;
            }
            IncreaseLive();
            CurrentRecoveryCounter = (MinutePerLive * 60);
            // With second at 0 the inner loop is skipped once, so the next round starts at
            // MinutePerLive - 1 minutes and 60 seconds, which is a full period.
            minute = MinutePerLive;
            second = 0;
            yield return null;
        }
        RecoveryLabel.SetActive(false);
        RecoveryText.text = "Recovery 00:00";
    }

    public void IncreaseLive()
    {
        if (CurrentLive < MaxLive)
        {
            // Animates the slot about to be filled before the count rises: with 3 lives, index 3
            // animates and the count becomes 4.
            RefreshLiveLabel(true, CurrentLive);
            CurrentLive++;
            AudioManager.Instance.PlayGetOneLive();
            if (CurrentLive >= MaxLive)
            {
                // Reaching the maximum resets the counter, and RecoverLive's loops end at their
                // next check.
                CurrentRecoveryCounter = (MinutePerLive * 60);
                _isRecovering = false;
            }

            ObscuredPrefs.SetInt(PlayerData.LIVE_COUNT_KEY, Instance.CurrentLive);
            ObscuredPrefs.SetInt(PlayerData.RECOVERY_COUNT_KEY, Instance.CurrentRecoveryCounter);
            OnLiveChange();
        }
    }

    void DecreaseLive()
    {
        // No life is lost while a power-up is in use.
        if (!PowerUpManager.IsUsingPowerUp)
        {
            if (CurrentLive > 0)
            {
                // Decrementing first makes CurrentLive the index of the emptied slot: 4 lives
                // become 3, and index 3 animates.
                CurrentLive--;
                RefreshLiveLabel(false, CurrentLive);

                // Only one recovery coroutine may run at a time. A second one would count down
                // twice as fast, so one still waiting its tick after a refill is stopped first.
                if (!_isRecovering && this != null)
                {
                    if (_recoverLive != null) StopCoroutine(_recoverLive);
                    _recoverLive = StartCoroutine(RecoverLive(true));
                }

                if (CurrentLive <= 0)
                {
                    LiveShopManager.Instance.DisplayOutOfLove(true);
                }

                OnLiveChange();

                ObscuredPrefs.SetInt(PlayerData.LIVE_COUNT_KEY, Instance.CurrentLive);
                ObscuredPrefs.SetInt(PlayerData.RECOVERY_COUNT_KEY, Instance.CurrentRecoveryCounter);
            }
        }
    }

    void DecreaseLiveChoice()
    {
        if (!PowerUpManager.IsUsingPowerUp)
        {
            // A hit is taken only when at least ChoiceDamage lives remain; with fewer, the answer
            // costs nothing. Example: 5 lives and ChoiceDamage 2 leave 3 lives and animate slots 3
            // and 4.
            if (CurrentLive >= ChoiceDamage)
            {
                CurrentLive -= ChoiceDamage;
                for (int i = CurrentLive; i < CurrentLive + ChoiceDamage; i++)
                {
                    RefreshLiveLabel(false, i);
                }

                if (!_isRecovering && this != null)
                {
                    if (_recoverLive != null) StopCoroutine(_recoverLive);
                    _recoverLive = StartCoroutine(RecoverLive(true));
                }

                if (CurrentLive <= 0)
                {
                    LiveShopManager.Instance.DisplayOutOfLove(true);
                }

                OnLiveChange();
            }
        }
    }

    public void GetMaxLive()
    {
        AudioManager.Instance.PlayGetAllLive();
        StartCoroutine(MaxLiveSequential());
    }

    /// <summary>
    /// Fills the bar at once, saves through QuizManager, then animates the newly filled hearts. The
    /// start index is rounded down to even so that animation begins at a pair boundary: 5 lives
    /// start at 4 and animate odd slots 5, 7 and 9 for a bar of 10.
    /// </summary>
    private IEnumerator MaxLiveSequential()
    {
        int startIndex = CurrentLive;
        if (startIndex % 2 != 0) startIndex--;

        CurrentLive = MaxLive;

        QuizManager.Instance.SaveLiveAndTime();
        QuizManager.Instance.ForceSaveTime();

        for (int i = startIndex; i < LiveHeart.Length; i++)
        {
            if (i < CurrentLive && i % 2 != 0 && i >= 0)
            {
                AnimationManager.Instance.AnimateIncreaseLive(i);
                yield return new WaitForSeconds(0.2f);
            }
        }

        _isRecovering = false;
        RecoveryLabel.SetActive(false);
        RecoveryText.text = "Recovery 00:00";
        // This does not stop a running RecoverLive; that coroutine ends on its own once it sees
        // CurrentLive at MaxLive.
        CurrentRecoveryCounter = (MinutePerLive * 60);
        _isRecovering = false;

        yield return new WaitForSeconds(1f);
        for (int i = 0; i < LiveHeart.Length; i++) //Hanya heartnya saja yang diidle ulang
        {
            if (i < CurrentLive)
            {
                AnimationManager.Instance.ActivateIdleLive(i);
                if (i % 2 == 0)
                {
                    // Even-index hearts also have their scale set back to one after the switch to
                    // idle.
                    LiveHeart[i].GetComponent<RectTransform>().localScale = Vector3.one;
                }
            }
        }

        OnLiveChange();
    }
}
