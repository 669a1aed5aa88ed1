/*
 * Drives the scene's UI animations from one MonoBehaviour, reached through the static Instance
 * property. Start copies the AnimationState list of each assigned Animation component into a
 * per-effect list, hides the animated objects, and subscribes to three QuizManager events that
 * OnDestroy removes again. Each public Enter method activates an object, assigns a clip picked by
 * its position in the matching list and plays it. Most Exit methods play a closing clip and start
 * DelayDeactive so the object switches off once that clip has run. DelayAnimate chains a follow-up
 * clip after a first one ends, and AnimateCircles repeats the circle sweep until
 * StopAnimatingCirlces ends it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script animates all Objects on the scene.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// Assigned to the scene's component in Start, and cleared in OnDestroy only when it still
    /// points at the object being destroyed.
    /// </summary>
    private static AnimationManager instance;

    /// <summary>
    /// Each list holds the AnimationState entries of one Animation component, in the order that
    /// component enumerates them. The methods below pick clips by position, mostly index 1 on entry
    /// and index 2 on exit, so the clip order on those components must match what each method
    /// expects. Some lists are filled from one component and then played on others.
    /// </summary>
    private List<AnimationState> answersLineState = new List<AnimationState>();
    private List<AnimationState> completeQuestionState = new List<AnimationState>();
    private List<AnimationState> iTunesState = new List<AnimationState>();
    private List<AnimationState> lightState = new List<AnimationState>();
    private List<AnimationState> keyboardState = new List<AnimationState>();
    private List<AnimationState> wrongState = new List<AnimationState>();
    private List<AnimationState> settingState = new List<AnimationState>();
    private List<AnimationState> quitNotificationState = new List<AnimationState>();
    private List<AnimationState> liveRestoredState = new List<AnimationState>();
    private List<AnimationState> outOfLivesState = new List<AnimationState>();
    private List<AnimationState> livesEmptyState = new List<AnimationState>();
    private List<AnimationState> livesHalfState = new List<AnimationState>();
    private List<AnimationState> livesFullState = new List<AnimationState>();
    private List<AnimationState> decreaseLiveState = new List<AnimationState>();
    private List<AnimationState> skipCurtainState = new List<AnimationState>();
    private List<AnimationState> internetState = new List<AnimationState>();
    private List<AnimationState> popUpUIState = new List<AnimationState>();
    private List<AnimationState> treasureState = new List<AnimationState>();
    private List<AnimationState> treasureOpenState = new List<AnimationState>();
    private List<AnimationState> titleState = new List<AnimationState>();
    private List<AnimationState> tapTitleState = new List<AnimationState>();
    private List<AnimationState> powerUpRotateState = new List<AnimationState>();
    private List<AnimationState> unlockCategoryState = new List<AnimationState>();

    /// <summary>
    /// FirstDelay is the wait after each circle starts within a sweep; SecondDelay is the extra
    /// pause after a full sweep before the next one begins.
    /// </summary>
    public float FirstDelay;
    public float SecondDelay;

    private bool _isAnimatingCirlces;
    private Coroutine _animateCirclesCoroutine;
    /// <summary>
    /// Handles to pending DelayDeactive coroutines, kept so a later Enter call can stop them before
    /// they hide an object that is being shown again.
    /// </summary>
    private Coroutine _keyboardDeactive;
    private Coroutine _outOfLiveParentDeactive;
    private Coroutine _outOfLiveDeactive;

    private float _delayCirclesAnimation;

    /// <summary>
    /// Remembers which set EnterCompleteAnimation showed, so ExitCompleteAnimation closes the same
    /// Good or Perfect objects.
    /// </summary>
    private bool _isPerfect;

    [Header("Title Animation")]
    public Animation TitleAnimation;
    public Animation TapTitleAnimation;
    public GameObject[] Spotlight;

    [Header("Single Animation")]
    public Animation GoodITunesAnimation;
    public Animation GoodCompleteAnimation;
    public Animation GoodLightAnimation;
    public Animation PerfectITunesAnimation;
    public Animation PerfectCompleteAnimation;
    public Animation PerfectLightAnimation;
    public Animation WrongAnimation;
    public Animation KeyboardAnimation;
    public Animation QuitAnimation;
    public Animation SettingAnimation;
    public Animation LiveRestoredAnimation;
    public Animation OutOfLivesAnimation;
    public Animation NoInternetAnimation;
    public Animation TrackLostAnimation;
    public Animation AboutUsAnimation;
    public Animation HelpAnimation;

    /// <summary>
    /// Filled in Start from the first and second child of each ShopLabel entry, giving one bar and
    /// one confirmation panel per label.
    /// </summary>
    private Animation[] shopBarAnimation;
    private Animation[] confirmationShopAnimation;

    [Header("Array Animation")]
    public Animation[] SpeechBubblesAnimation;
    public Animation[] CirclesAnimation;

    public GameObject[] PowerUpEffect;
    public Animation[] PowerUpRotate;

    public Animation[] AnswersLineAnimation;
    public Animation[] EmptyLivesAnimation;
    public Animation[] LivesAnimation;
    public GameObject[] ShopLabel;
    public GameObject[] ScoreStars;

    public static AnimationManager Instance
    {
        get
        {
            // Creates a new GameObject carrying this component when none has been assigned yet;
            // the scene's own component still overwrites the field when its Start runs.
            if (instance == null)
            {
                Debug.Log("Generate new AnimationManager");
                instance = new GameObject("AnimationManager").AddComponent<AnimationManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        // The field is set here and not on first access, so a call to Instance made before this
        // Start runs produces a separate AnimationManager object.
        instance = this;
        _isAnimatingCirlces = false;
        _delayCirclesAnimation = FirstDelay;

        // Element 0 of AnswersLineAnimation, EmptyLivesAnimation, PowerUpRotate and ShopLabel, and
        // elements 0 and 1 of LivesAnimation, are read below. Any of these arrays that is shorter
        // throws IndexOutOfRangeException; the null checks only cover an empty slot.
        if (AnswersLineAnimation[0] != null)
        {
            foreach (AnimationState state in AnswersLineAnimation[0])
            {
                answersLineState.Add(state);
            }
        }

        if (GoodCompleteAnimation != null)
        {
            // PerfectCompleteAnimation is used here without its own null check, so it must be
            // assigned whenever GoodCompleteAnimation is.
            GetParent(GoodCompleteAnimation.gameObject).SetActive(false);
            GetParent(PerfectCompleteAnimation.gameObject).SetActive(false);
            GoodCompleteAnimation.gameObject.SetActive(false);

            // Lists are cleared before filling, so running this setup twice does not leave
            // duplicate entries.
            completeQuestionState.Clear();
            foreach (AnimationState state in GoodCompleteAnimation)
            {
                completeQuestionState.Add(state);
            }
        }

        if (GoodITunesAnimation != null)
        {
            GoodITunesAnimation.gameObject.SetActive(false);

            iTunesState.Clear();
            foreach (AnimationState state in GoodITunesAnimation)
            {
                iTunesState.Add(state);
            }
        }

        // The Perfect light, complete and iTunes components later play clips taken from these
        // lists, which are built from the Good components only.
        if (GoodLightAnimation != null)
        {
            lightState.Clear();
            foreach (AnimationState state in GoodLightAnimation)
            {
                lightState.Add(state);
            }
        }

        if (WrongAnimation != null)
        {
            GetParent(WrongAnimation.gameObject).SetActive(false);
            WrongAnimation.gameObject.SetActive(false);

            wrongState.Clear();
            foreach (AnimationState state in WrongAnimation)
            {
                wrongState.Add(state);
            }
        }

        if (KeyboardAnimation != null)
        {
            KeyboardAnimation.gameObject.SetActive(false);

            keyboardState.Clear();
            foreach (AnimationState state in KeyboardAnimation)
            {
                keyboardState.Add(state);
            }
        }

        if (QuitAnimation != null)
        {
            GetParent(QuitAnimation.gameObject).SetActive(false);
            QuitAnimation.gameObject.SetActive(false);

            quitNotificationState.Clear();
            foreach (AnimationState state in QuitAnimation)
            {
                quitNotificationState.Add(state);
            }
        }

        if (SettingAnimation != null)
        {
            SettingAnimation.gameObject.SetActive(false);

            settingState.Clear();
            foreach (AnimationState state in SettingAnimation)
            {
                settingState.Add(state);
            }
        }

        if (LiveRestoredAnimation != null)
        {
            LiveRestoredAnimation.gameObject.SetActive(false);

            liveRestoredState.Clear();
            foreach (AnimationState state in LiveRestoredAnimation)
            {
                liveRestoredState.Add(state);
            }
        }

        if (OutOfLivesAnimation != null)
        {
            OutOfLivesAnimation.gameObject.SetActive(false);

            outOfLivesState.Clear();
            foreach (AnimationState state in OutOfLivesAnimation)
            {
                outOfLivesState.Add(state);
            }
        }

        // Every empty-life slot is hidden first; ActivateIdleEmptyLive and AnimateIncreaseLive
        // turn them back on.
        for (int a = 0; a < EmptyLivesAnimation.Length; a++)
        {
            EmptyLivesAnimation[a].gameObject.SetActive(false);
        }

        if (EmptyLivesAnimation[0] != null)
        {
            livesEmptyState.Clear();
            foreach (AnimationState state in EmptyLivesAnimation[0])
            {
                livesEmptyState.Add(state);
            }
        }

        // Element 0 supplies the half-life clips and element 1 the full-life clips; the life
        // methods below choose between them by whether a life index is even or odd.
        if (LivesAnimation[0] != null)
        {
            livesHalfState.Clear();
            foreach (AnimationState state in LivesAnimation[0])
            {
                livesHalfState.Add(state);
            }
        }

        if (LivesAnimation[1] != null)
        {
            livesFullState.Clear();
            foreach (AnimationState state in LivesAnimation[1])
            {
                livesFullState.Add(state);
            }
        }

        if (PowerUpRotate[0] != null)
        {
            powerUpRotateState.Clear();
            foreach (AnimationState state in PowerUpRotate[0])
            {
                powerUpRotateState.Add(state);
            }
        }

        if (NoInternetAnimation != null)
        {
            internetState.Clear();
            foreach (AnimationState state in NoInternetAnimation)
            {
                internetState.Add(state);
            }
        }

        if (TitleAnimation != null)
        {
            titleState.Clear();
            foreach (AnimationState state in TitleAnimation)
            {
                titleState.Add(state);
            }
        }

        if (TapTitleAnimation != null)
        {
            tapTitleState.Clear();
            foreach (AnimationState state in TapTitleAnimation)
            {
                tapTitleState.Add(state);
            }
        }

        // Each ShopLabel entry needs an Animation on its first child (the bar) and on its second
        // child (the confirmation panel), or GetChild throws.
        shopBarAnimation = new Animation[ShopLabel.Length];
        confirmationShopAnimation = new Animation[ShopLabel.Length];
        for (int a = 0; a < ShopLabel.Length; a++)
        {
            shopBarAnimation[a] = ShopLabel[a].transform.GetChild(0).GetComponent<Animation>();
            shopBarAnimation[a].gameObject.SetActive(false);

            confirmationShopAnimation[a] = ShopLabel[a].transform.GetChild(1).GetComponent<Animation>();
            confirmationShopAnimation[a].gameObject.SetActive(false);

            ShopLabel[a].SetActive(false);
        }
        // The labels' shared parent is switched on after each label is hidden, so the parent stays
        // active while single labels are toggled on their own.
        GetParent(ShopLabel[0].gameObject).SetActive(true);

        // Clips from the first shop bar are reused for every bar and every confirmation panel.
        popUpUIState.Clear();
        foreach (AnimationState state in shopBarAnimation[0])
        {
            popUpUIState.Add(state);
        }

        for (int a = 0; a < SpeechBubblesAnimation.Length; a++)
        {
            SpeechBubblesAnimation[a].gameObject.SetActive(false);
        }

        for (int a = 0; a < CirclesAnimation.Length; a++)
        {
            CirclesAnimation[a].gameObject.SetActive(false);
            CirclesAnimation[a].Stop();
        }

        for (int a = 0; a < PowerUpEffect.Length; a++)
        {
            PowerUpEffect[a].SetActive(false);
        }

        for (int a = 0; a < ScoreStars.Length; a++)
        {
            ScoreStars[a].SetActive(false);
        }

        // These handlers are removed in OnDestroy, so the static events do not keep calling a
        // destroyed component.
        QuizManager.OnQuizStartedWhenAudioLoaded += StartAnimateCircles;
        QuizManager.OnBackToCategoryEvent += StopAnimatingCirlces;
        QuizManager.OnCurtainOpened += OpenCurtain;
    }

    /// <summary>
    /// Throws NullReferenceException when the child is a root object, because its transform has no
    /// parent.
    /// </summary>
    private GameObject GetParent(GameObject child)
    {
        return child.transform.parent.gameObject;
    }

    // deactivate subscribed methods for optimizing the game
    void OnDestroy()
    {
        QuizManager.OnQuizStartedWhenAudioLoaded -= StartAnimateCircles;
        QuizManager.OnBackToCategoryEvent -= StopAnimatingCirlces;
        QuizManager.OnCurtainOpened -= OpenCurtain;
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Shows the effect, plays rotate clip 0, then switches to clip 1 once clip 0's length has
    /// passed. Both clips come from the lists built from PowerUpRotate[0].
    /// </summary>
    public void EnterPowerUpEffect(int index)
    {
        PowerUpEffect[index].SetActive(true);

        PowerUpRotate[index].clip = powerUpRotateState[0].clip;
        PowerUpRotate[index].Play();

        StartCoroutine(DelayAnimate(PowerUpRotate[index], powerUpRotateState[1], powerUpRotateState[0].clip.length));

        // Only effect 0 hides itself, after a fixed two seconds; every other index stays visible
        // until ExitPowerUpEffect is called.
        if (index == 0)
        {
            StartCoroutine(DelayedExitPowerUpEffect(index));
        }
    }

    private IEnumerator DelayedExitPowerUpEffect(int index)
    {
        yield return new WaitForSeconds(2f);

        PowerUpEffect[index].SetActive(false);
    }

    public void ExitPowerUpEffect(int index)
    {
        PowerUpEffect[index].SetActive(false);
    }

    /// <summary>
    /// Runs on QuizManager.OnQuizStartedWhenAudioLoaded; the coroutine handle is kept so
    /// StopAnimatingCirlces can end the loop.
    /// </summary>
    private void StartAnimateCircles()
    {
        _delayCirclesAnimation = FirstDelay;
        _animateCirclesCoroutine = StartCoroutine(AnimateCircles());
    }

    /// <summary>
    /// Stops the running loop at once and hides the circles, so a quiz started right after begins
    /// a single new loop.
    /// </summary>
    private void StopAnimatingCirlces()
    {
        _isAnimatingCirlces = false;
        if (_animateCirclesCoroutine != null)
        {
            StopCoroutine(_animateCirclesCoroutine);
        }

        for (int a = 0; a < CirclesAnimation.Length; a++)
        {
            CirclesAnimation[a].gameObject.SetActive(false);
            CirclesAnimation[a].Stop();
        }
    }

    private IEnumerator AnimateCircles()
    {
        int circleCounter = 0;

        // When a loop is already running, the new coroutine ends at once, so a repeated start
        // event does not launch a second sweep.
        if (!_isAnimatingCirlces)
        {
            _isAnimatingCirlces = true;
            // The flag is checked only between sweeps, so up to one full cycle may still play
            // after it is cleared; StopAnimatingCirlces therefore also stops this coroutine.
            while (_isAnimatingCirlces)
            {
                // Circles are started one after another and stay active, with Play restarting each
                // on the next sweep. With four circles, FirstDelay 0.5 and SecondDelay 1, circles
                // start at 0, 0.5, 1.0 and 1.5 seconds, and the next sweep begins at 3.0 seconds:
                // the last 0.5 wait plus the 1 second pause.
                while (circleCounter < CirclesAnimation.Length)
                {
                    CirclesAnimation[circleCounter].gameObject.SetActive(true);
                    CirclesAnimation[circleCounter].Play();
                    circleCounter += 1;
                    yield return new WaitForSeconds(FirstDelay);
                }

                circleCounter = 0;
                yield return new WaitForSeconds(SecondDelay);
            }

            // Reached only when the flag is cleared while this coroutine is still running; it
            // hides and stops every circle.
            for (int a = 0; a < CirclesAnimation.Length; a++)
            {
                CirclesAnimation[a].gameObject.SetActive(false);
                CirclesAnimation[a].Stop();
            }
        }
    }

    /// <summary>
    /// Every answer card plays clip 0 taken from the first card's component, so all cards need that
    /// same clip.
    /// </summary>
    public void FlipOpenAnswerCard(int index)
    {
        AnswersLineAnimation[index].clip = answersLineState[0].clip;
        AnswersLineAnimation[index].Play();
    }

    /// <summary>
    /// Shows the parent and three objects of one set and plays light clip 1, complete clip 0 and
    /// iTunes clip 1. Once light clip 1 has run, DelayAnimate switches the light to clip 0.
    /// </summary>
    public void EnterCompleteAnimation(bool isPerfect)
    {
        _isPerfect = isPerfect;

        if (_isPerfect)
        {
            GetParent(PerfectCompleteAnimation.gameObject).SetActive(true);
            PerfectCompleteAnimation.gameObject.SetActive(true);
            PerfectITunesAnimation.gameObject.SetActive(true);
            PerfectLightAnimation.gameObject.SetActive(true);

            PerfectLightAnimation.clip = lightState[1].clip;
            PerfectCompleteAnimation.clip = completeQuestionState[0].clip;
            PerfectITunesAnimation.clip = iTunesState[1].clip;

            PerfectLightAnimation.Play();
            PerfectCompleteAnimation.Play();
            PerfectITunesAnimation.Play();

            StartCoroutine(DelayAnimate(PerfectLightAnimation, lightState[0], lightState[1].clip.length));
        }
        else
        {
            GetParent(GoodCompleteAnimation.gameObject).SetActive(true);
            GoodCompleteAnimation.gameObject.SetActive(true);
            GoodITunesAnimation.gameObject.SetActive(true);
            GoodLightAnimation.gameObject.SetActive(true);

            GoodLightAnimation.clip = lightState[1].clip;
            GoodCompleteAnimation.clip = completeQuestionState[0].clip;
            GoodITunesAnimation.clip = iTunesState[1].clip;

            GoodLightAnimation.Play();
            GoodCompleteAnimation.Play();
            GoodITunesAnimation.Play();

            StartCoroutine(DelayAnimate(GoodLightAnimation, lightState[0], lightState[1].clip.length));
        }
    }

    /// <summary>
    /// Must follow EnterCompleteAnimation, whose stored flag decides which set closes. Each object
    /// switches off after the length of its own exit clip, and the shared parent is timed by the
    /// iTunes exit clip.
    /// </summary>
    public void ExitCompleteAnimation()
    {
        if (_isPerfect)
        {
            // The timers read clip lengths from the lists, not from the components, so starting
            // them before the clips are swapped gives the same delays.
            StartCoroutine(DelayDeactive(PerfectLightAnimation.gameObject, lightState[2].clip.length));
            StartCoroutine(DelayDeactive(GetParent(PerfectCompleteAnimation.gameObject), iTunesState[2].clip.length));
            StartCoroutine(DelayDeactive(PerfectCompleteAnimation.gameObject, completeQuestionState[1].clip.length));
            StartCoroutine(DelayDeactive(PerfectITunesAnimation.gameObject, iTunesState[2].clip.length));

            PerfectLightAnimation.clip = lightState[2].clip;
            PerfectCompleteAnimation.clip = completeQuestionState[1].clip;
            PerfectITunesAnimation.clip = iTunesState[2].clip;

            PerfectLightAnimation.Play();
            PerfectCompleteAnimation.Play();
            PerfectITunesAnimation.Play();
        }
        else
        {
            StartCoroutine(DelayDeactive(GoodLightAnimation.gameObject, lightState[2].clip.length));
            StartCoroutine(DelayDeactive(GetParent(GoodCompleteAnimation.gameObject), iTunesState[2].clip.length));
            StartCoroutine(DelayDeactive(GoodCompleteAnimation.gameObject, completeQuestionState[1].clip.length));
            StartCoroutine(DelayDeactive(GoodITunesAnimation.gameObject, iTunesState[2].clip.length));

            GoodLightAnimation.clip = lightState[2].clip;
            GoodCompleteAnimation.clip = completeQuestionState[1].clip;
            GoodITunesAnimation.clip = iTunesState[2].clip;

            GoodLightAnimation.Play();
            GoodCompleteAnimation.Play();
            GoodITunesAnimation.Play();
        }
    }

    /// <summary>
    /// Stops a pending deactivation from ExitKeyboardLabel; otherwise that earlier timer could hide
    /// the keyboard during its new entry clip.
    /// </summary>
    public void EnterKeyboardLabel()
    {
        if (_keyboardDeactive != null)
        {
            StopCoroutine(_keyboardDeactive);
        }
        KeyboardAnimation.gameObject.SetActive(true);

        KeyboardAnimation.clip = keyboardState[1].clip;
        KeyboardAnimation.Play();
    }

    public void ExitKeyboardLabel()
    {
        // The handle is stored so EnterKeyboardLabel can cancel this deactivation.
        _keyboardDeactive = StartCoroutine(DelayDeactive(KeyboardAnimation.gameObject, keyboardState[2].clip.length));

        KeyboardAnimation.clip = keyboardState[2].clip;
        KeyboardAnimation.Play();
    }

    public void EnterWrongLabel()
    {
        // No wrong-answer label is shown while a power-up is in use.
        if (!PowerUpManager.IsUsingPowerUp)
        {
            GetParent(WrongAnimation.gameObject).SetActive(true);
            WrongAnimation.gameObject.SetActive(true);

            // No clip is assigned here, so the component's current clip plays.
            WrongAnimation.Play();

            StartCoroutine(ExitWrongLabel());
        }
    }

    /// <summary>
    /// Hides after a fixed 0.3 seconds, whatever the length of the playing clip.
    /// </summary>
    private IEnumerator ExitWrongLabel()
    {
        yield return new WaitForSeconds(0.3f);
        GetParent(WrongAnimation.gameObject).SetActive(false);
        WrongAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the parent and label and plays clip 1; ExitQuitLabel plays clip 2 and switches both
    /// off after that clip's length.
    /// </summary>
    public void EnterQuitLabel()
    {
        GetParent(QuitAnimation.gameObject).SetActive(true);
        QuitAnimation.gameObject.SetActive(true);

        QuitAnimation.clip = quitNotificationState[1].clip;
        QuitAnimation.Play();
    }

    public void ExitQuitLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(QuitAnimation.gameObject), quitNotificationState[2].clip.length));
        StartCoroutine(DelayDeactive(QuitAnimation.gameObject, quitNotificationState[2].clip.length));

        QuitAnimation.clip = quitNotificationState[2].clip;
        QuitAnimation.Play();
    }

    /// <summary>
    /// Settings panel entry uses clip 1; ExitSettingLabel plays clip 2 and hides the parent and
    /// panel once it has run.
    /// </summary>
    public void EnterSettingLabel()
    {
        GetParent(SettingAnimation.gameObject).SetActive(true);
        SettingAnimation.gameObject.SetActive(true);

        SettingAnimation.clip = settingState[1].clip;
        SettingAnimation.Play();
    }

    public void ExitSettingLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(SettingAnimation.gameObject), settingState[2].clip.length));
		StartCoroutine(DelayDeactive(SettingAnimation.gameObject, settingState[2].clip.length));

        SettingAnimation.clip = settingState[2].clip;
        SettingAnimation.Play();
    }

    /// <summary>
    /// Takes its clips from the settings list, so the help panel plays the settings panel's entry
    /// and exit clips.
    /// </summary>
    public void EnterHelpLabel()
    {
        GetParent(HelpAnimation.gameObject).SetActive(true);
        HelpAnimation.gameObject.SetActive(true);

        HelpAnimation.clip = settingState[1].clip;
        HelpAnimation.Play();
    }

    public void ExitHelpLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(HelpAnimation.gameObject), settingState[2].clip.length));
        StartCoroutine(DelayDeactive(HelpAnimation.gameObject, settingState[2].clip.length));

        HelpAnimation.clip = settingState[2].clip;
        HelpAnimation.Play();
    }

    /// <summary>
    /// Entry plays clip 1; the matching exit plays clip 2 and hides the parent and label after its
    /// length.
    /// </summary>
    public void EnterLiveRestoredLabel()
    {
        GetParent(LiveRestoredAnimation.gameObject).SetActive(true);
        LiveRestoredAnimation.gameObject.SetActive(true);

        LiveRestoredAnimation.clip = liveRestoredState[1].clip;
        LiveRestoredAnimation.Play();
    }

    public void ExitLiveRestoredLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(LiveRestoredAnimation.gameObject), liveRestoredState[2].clip.length));
        StartCoroutine(DelayDeactive(LiveRestoredAnimation.gameObject, liveRestoredState[2].clip.length));

        LiveRestoredAnimation.clip = liveRestoredState[2].clip;
        LiveRestoredAnimation.Play();
    }

    public void EnterOutOfLiveLabel()
    {
        // Both timers are started together in ExitOutOfLiveLabel, so testing one handle stands for
        // both. Stopping them keeps an earlier exit from hiding the label just reopened.
        if (_outOfLiveDeactive != null)
        {
            StopCoroutine(_outOfLiveParentDeactive);
            StopCoroutine(_outOfLiveDeactive);
        }
        GetParent(OutOfLivesAnimation.gameObject).SetActive(true);
        OutOfLivesAnimation.gameObject.SetActive(true);

        OutOfLivesAnimation.clip = outOfLivesState[1].clip;
        OutOfLivesAnimation.Play();
    }

    public void ExitOutOfLiveLabel()
    {
        // Both handles are kept so EnterOutOfLiveLabel can cancel the two pending deactivations.
        _outOfLiveParentDeactive = StartCoroutine(DelayDeactive(GetParent(OutOfLivesAnimation.gameObject), outOfLivesState[2].clip.length));
        _outOfLiveDeactive = StartCoroutine(DelayDeactive(OutOfLivesAnimation.gameObject, outOfLivesState[2].clip.length));

        OutOfLivesAnimation.clip = outOfLivesState[2].clip;
        OutOfLivesAnimation.Play();
    }

    /// <summary>
    /// Entry clip 1 and exit clip 2 come from the NoInternetAnimation list, which AboutUs and
    /// TrackLost also use.
    /// </summary>
    public void EnterNoInternetLabel()
    {
        GetParent(NoInternetAnimation.gameObject).SetActive(true);
        NoInternetAnimation.gameObject.SetActive(true);

        NoInternetAnimation.clip = internetState[1].clip;
        NoInternetAnimation.Play();
    }

    public void ExitNoInternetLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(NoInternetAnimation.gameObject), internetState[2].clip.length));
        StartCoroutine(DelayDeactive(NoInternetAnimation.gameObject, internetState[2].clip.length));

        NoInternetAnimation.clip = internetState[2].clip;
        NoInternetAnimation.Play();
    }

    /// <summary>
    /// Plays the no-internet clips on the about panel.
    /// </summary>
    public void EnterAboutUs()
    {
        GetParent(AboutUsAnimation.gameObject).SetActive(true);
        AboutUsAnimation.gameObject.SetActive(true);

        AboutUsAnimation.clip = internetState[1].clip;
        AboutUsAnimation.Play();
    }

    public void ExitAboutUs()
    {
        StartCoroutine(DelayDeactive(GetParent(AboutUsAnimation.gameObject), internetState[2].clip.length));
        StartCoroutine(DelayDeactive(AboutUsAnimation.gameObject, internetState[2].clip.length));

        AboutUsAnimation.clip = internetState[2].clip;
        AboutUsAnimation.Play();
    }

    /// <summary>
    /// Turns on the label and its bar, then plays the shared pop-up entry clip.
    /// </summary>
    public void EnterShopBar(int index)
    {
        ShopLabel[index].SetActive(true);

        shopBarAnimation[index].gameObject.SetActive(true);
        shopBarAnimation[index].clip = popUpUIState[1].clip;
        shopBarAnimation[index].Play();
    }

    public void ExitShopBar(int index)
    {
        // Both the label and its bar switch off after the exit clip, which also hides the
        // confirmation panel, since it is the label's second child.
        StartCoroutine(DelayDeactive(ShopLabel[index], popUpUIState[2].clip.length));
        StartCoroutine(DelayDeactive(shopBarAnimation[index].gameObject, popUpUIState[2].clip.length));

        shopBarAnimation[index].clip = popUpUIState[2].clip;
        shopBarAnimation[index].Play();
    }

    /// <summary>
    /// Only the panel is activated; as a child of the label, it shows only while EnterShopBar has
    /// left that label active.
    /// </summary>
    public void EnterConfirmationShop(int index)
    {
        confirmationShopAnimation[index].gameObject.SetActive(true);

        confirmationShopAnimation[index].clip = popUpUIState[1].clip;

        confirmationShopAnimation[index].Play();
    }

    public void ExitConfirmationShop(int index)
    {
        StartCoroutine(DelayDeactive(confirmationShopAnimation[index].gameObject, popUpUIState[2].clip.length));

        confirmationShopAnimation[index].clip = popUpUIState[2].clip;

        confirmationShopAnimation[index].Play();
    }

    /// <summary>
    /// Plays the no-internet clips on the track-lost label.
    /// </summary>
    public void EnterTrackLostLabel()
    {
        GetParent(TrackLostAnimation.gameObject).SetActive(true);
        TrackLostAnimation.gameObject.SetActive(true);

        TrackLostAnimation.clip = internetState[1].clip;
        TrackLostAnimation.Play();
    }

    public void ExitTrackLostLabel()
    {
        StartCoroutine(DelayDeactive(GetParent(TrackLostAnimation.gameObject), internetState[2].clip.length));
        StartCoroutine(DelayDeactive(TrackLostAnimation.gameObject, internetState[2].clip.length));

        TrackLostAnimation.clip = internetState[2].clip;
        TrackLostAnimation.Play();
    }

    /// <summary>
    /// Odd indices use the full-life clips and even indices the half-life clips, both at clip 0:
    /// index 3 gets the full idle clip, index 4 the half idle clip.
    /// </summary>
    public void ActivateIdleLive(int index)
    {
        LivesAnimation[index].gameObject.SetActive(true);
        if (index % 2 != 0)
        {
            LivesAnimation[index].clip = livesFullState[0].clip;
        }
        else
        {
            LivesAnimation[index].clip = livesHalfState[0].clip;
        }
        LivesAnimation[index].Play();
    }

    /// <summary>
    /// Shows one empty slot and plays its clip 0, taken from the list built from the first slot.
    /// </summary>
    public void ActivateIdleEmptyLive(int index)
    {
        EmptyLivesAnimation[index].gameObject.SetActive(true);
        EmptyLivesAnimation[index].clip = livesEmptyState[0].clip;
        EmptyLivesAnimation[index].Play();
    }

    /// <summary>
    /// Only activates the slot; no clip is assigned, so the component's current clip plays on its
    /// own terms.
    /// </summary>
    public void AnimateEmptyLive(int index)
    {
        EmptyLivesAnimation[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Two life indices share one empty slot through index / 2: indices 4 and 5 both use slot 2.
    /// For index 5, which is odd, full clip 1 plays, then after its length DelayAnimate switches to
    /// full clip 0.
    /// </summary>
    public void AnimateIncreaseLive(int index)
    {
        EmptyLivesAnimation[index / 2].gameObject.SetActive(true);
        LivesAnimation[index].gameObject.SetActive(true);

        if (index % 2 != 0)
        {
            LivesAnimation[index].clip = livesFullState[1].clip;
            StartCoroutine(DelayAnimate(LivesAnimation[index], livesFullState[0], livesFullState[1].clip.length));
        }
        else
        {
            LivesAnimation[index].clip = livesHalfState[1].clip;
            StartCoroutine(DelayAnimate(LivesAnimation[index], livesHalfState[0], livesHalfState[1].clip.length));
        }

        LivesAnimation[index].Play();
    }

    /// <summary>
    /// Plays exit clip 2 of the full or half list, by the same odd/even rule, and switches the life
    /// off once that clip has run.
    /// </summary>
    public void AnimateDecreaseLive(int index)
    {
        if (index % 2 != 0)
        {
            StartCoroutine(DelayDeactive(LivesAnimation[index].gameObject, livesFullState[2].clip.length));

            LivesAnimation[index].clip = livesFullState[2].clip;
            LivesAnimation[index].Play();
        }
        else
        {
            StartCoroutine(DelayDeactive(LivesAnimation[index].gameObject, livesHalfState[2].clip.length));

            LivesAnimation[index].clip = livesHalfState[2].clip;
            LivesAnimation[index].Play();
        }
    }

    /// <summary>
    /// Runs on QuizManager.OnCurtainOpened. The spotlights go off at once, while both titles play
    /// clip 1 and switch off after their own clip length.
    /// </summary>
    public void OpenCurtain()
    {
        for (int a = 0; a < Spotlight.Length; a++)
        {
            Spotlight[a].SetActive(false);
        }

        StartCoroutine(DelayDeactive(TitleAnimation.gameObject, titleState[1].clip.length));
        StartCoroutine(DelayDeactive(TapTitleAnimation.gameObject, tapTitleState[1].clip.length));

        TitleAnimation.clip = titleState[1].clip;
        TapTitleAnimation.clip = tapTitleState[1].clip;

        TitleAnimation.Play();
        TapTitleAnimation.Play();
    }

    public void AnimateTreasure(Animation treasure)
    {
        // The list is filled once, from the first treasure passed in; later calls play those
        // cached clips on whatever component they receive. A null treasure still reaches the clip
        // assignment below.
        if (treasureState.Count <= 0 && treasure != null)
        {
            treasureState.Clear();
            foreach (AnimationState state in treasure)
            {
                treasureState.Add(state);
            }
        }

        // Clip 1 plays here, and StopAnimateTreasure switches back to clip 0 of the same cached
        // list.
        treasure.clip = treasureState[1].clip;
        treasure.Play();
    }

    public void AnimateOpenTreasure(Animation treasureOpen)
    {
        // Filled once from the first component passed in, then reused for later calls.
        if (treasureOpenState.Count <= 0)
        {
            treasureOpenState.Clear();
            foreach (AnimationState state in treasureOpen)
            {
                treasureOpenState.Add(state);
            }
        }

        // After clip 1 has run, DelayAnimate switches the opened treasure to clip 0.
        StartCoroutine(DelayAnimate(treasureOpen, treasureOpenState[0], treasureOpenState[1].clip.length));  

        treasureOpen.clip = treasureOpenState[1].clip;
        treasureOpen.Play();
    }

    public void AnimateUnlockedCategory(Animation lockedBar)
    {
        // Cached from the first locked bar passed in, like the treasure lists.
        if (unlockCategoryState.Count <= 0)
        {
            unlockCategoryState.Clear();
            foreach (AnimationState state in lockedBar)
            {
                unlockCategoryState.Add(state);
            }
        }

        // The bar plays clip 0 and is switched off when that clip's length has passed.
        StartCoroutine(DelayDeactive(lockedBar.gameObject, unlockCategoryState[0].clip.length));

        lockedBar.clip = unlockCategoryState[0].clip;
        lockedBar.Play();
    }

    public void StopAnimateTreasure(Animation treasure)
    {
        // Shares the cached list with AnimateTreasure, so whichever method runs first fills it.
        if (treasureState.Count <= 0 && treasure != null)
        {
            treasureState.Clear();
            foreach (AnimationState state in treasure)
            {
                treasureState.Add(state);
            }
        }

        treasure.clip = treasureState[0].clip;
        treasure.Play();
    }

    /// <summary>
    /// Each bubble plays the clip already set on its component.
    /// </summary>
    public void EnterSpeechBubbles()
    {
        for (int a = 0; a < SpeechBubblesAnimation.Length; a++)
        {
            SpeechBubblesAnimation[a].gameObject.SetActive(true);
            SpeechBubblesAnimation[a].Play();
        }
    }

    /// <summary>
    /// Bubbles are hidden at once, with no exit clip.
    /// </summary>
    public void ExitSpeechBubbles()
    {
        for (int a = 0; a < SpeechBubblesAnimation.Length; a++)
        {
            SpeechBubblesAnimation[a].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each star is shown for one second and then switched off.
    /// </summary>
    public void EnterScoreAnimation()
    {
        for (int a = 0; a < ScoreStars.Length; a++)
        {
            ScoreStars[a].SetActive(true);
            StartCoroutine(DelayDeactive(ScoreStars[a], 1f));
        }
    }

    /// <summary>
    /// Reactivates the object before playing, because an Animation on an inactive object does not
    /// play. Used to chain a follow-up clip after the first clip's length.
    /// </summary>
    private IEnumerator DelayAnimate(Animation animation, AnimationState state, float delay)
    {
        yield return new WaitForSeconds(delay);

        animation.gameObject.SetActive(true);

        animation.clip = state.clip;
        animation.Play();
    }

    /// <summary>
    /// The parameter hides the component's own gameObject property, so the object passed in is what
    /// gets deactivated.
    /// </summary>
    private IEnumerator DelayDeactive(GameObject gameObject, float delay)
    {
        yield return new WaitForSeconds(delay);

        gameObject.SetActive(false);
    }
}
