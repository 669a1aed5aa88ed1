/*
 * Plays Spine animations on a background skeleton and on each character skeleton in TrioLestari in
 * response to static QuizManager and LiveManager events and to per-character hit buttons. A mood
 * state from 1 to 4, derived from current against maximum lives, selects the idle clip, named "0"
 * plus the state plus Idle and prefixed by each character's CharacterSpecific entry. Most
 * reactions play a one-shot clip, then queue the mood idle after a per-character delay, and
 * _currentAnimation follows these names after the longest delay. StartAnimating subscribes
 * OnNextQuestion, whose first call starts a ten-second loop that plays random alternates while
 * _isRepeatAnimating is set and no Wrong or Victory clip is current.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpineManager : MonoBehaviour
{
    /// <summary>
    /// Indexed alongside TrioLestari, CharacterSpecific and HitTiming; button i triggers the hit
    /// clip on character i.
    /// </summary>
    public Button[] HitTrioLestariButton;

    [Header("Background Animation List")]
    public string IdleBG;
    public string OpenCurtainBG;
    public string QuizPlayingBG;
    public string CorrectAnswerBG;

    [Header("Trio Lestari Animation List")]
    public string[] CharacterSpecific;
    public string Idle;
    /// <summary>
    /// Indexed by mood state minus one, so it needs an entry for each of the four states.
    /// </summary>
    public string[] Alternative; //AltIdle
    public string Taunt;
    public string Think;
    public string Victory;
    public string Wrong;
    public string Hit;

    [Header("Trio Lestari Timing")]
    public float[] Happy01Timing;
    public float[] Happy02Timing;
    public float[] Sad03Timing;
    public float[] Angry04Timing;

    public float[] TauntTiming;
    public float[] ThinkTiming;
    public float[] WrongTiming;
    public float[] HitTiming;

    public SkeletonGraphic[] TrioLestari;
    public SkeletonGraphic Background;

    private Coroutine _trioLestariChangeAnimation;

    /// <summary>
    /// Mood state 1 to 4; starts at 0, so the first CheckTrioLestariState always changes the
    /// animation.
    /// </summary>
    private int _trioLestariState;
    /// <summary>
    /// Last name recorded after its delay; Wrong and Victory pause the random changes, and Victory
    /// is kept until OnNextQuestion clears it.
    /// </summary>
    private string _currentAnimation;

    private bool _isRepeatAnimating;
    private bool _isInit;

    // Use this for initialization
    void Start()
    {
        _isInit = false;

        Background.AnimationState.SetAnimation(0, IdleBG, true);
        QuizManager.OnCurtainOpened += OpenCurtain;
        QuizManager.OnCurtainOpened += StartAnimating;

        QuizManager.OnQuestionFinished += OnQuestionFinished;
        QuizManager.OnQuestionFinishedPerfect += OnQuestionFinished;

        QuizManager.OnAnswerWrongEvent += OnAnswerWrong;
        QuizManager.OnAnswerWrongChoiceEvent += OnAnswerWrong;

        QuizManager.OnBackToCategoryEvent += StopAnimating;

        LiveManager.OnLiveChange += CheckTrioLestariState;

        for (int i = 0; i < HitTrioLestariButton.Length; ++i)
        {
            // Copied on each pass so every listener captures its own index rather than the shared
            // loop variable, which would end at Length.
            int index = i;
            HitTrioLestariButton[i].onClick.AddListener(() => { OnGetHit(index); });
        }
    }

    // Static events would keep calling a destroyed manager after the scene is reloaded.
    void OnDestroy()
    {
        QuizManager.OnCurtainOpened -= OpenCurtain;
        QuizManager.OnCurtainOpened -= StartAnimating;

        QuizManager.OnQuestionFinished -= OnQuestionFinished;
        QuizManager.OnQuestionFinishedPerfect -= OnQuestionFinished;

        QuizManager.OnAnswerWrongEvent -= OnAnswerWrong;
        QuizManager.OnAnswerWrongChoiceEvent -= OnAnswerWrong;

        QuizManager.OnBackToCategoryEvent -= StopAnimating;
        QuizManager.OnNextQuestionEvent -= OnNextQuestion;

        LiveManager.OnLiveChange -= CheckTrioLestariState;
    }

    private void CheckTrioLestariState()
    {
        int currentTrioLestariState = _trioLestariState;

        // Thresholds use integer division. Example with MaxLive 5: 60*5/100 = 3, 40*5/100 = 2,
        // 20*5/100 = 1, so 3 to 5 lives give state 1, 2 lives state 2, 1 life state 3 and 0 lives
        // state 4.
        if (LiveManager.Instance.CurrentLive >= 60 * LiveManager.Instance.MaxLive / 100)
        {
            if (currentTrioLestariState != 1)
            {
                _trioLestariState = 1;
                // Queued with each character's WrongTiming delay rather than replacing the clip
                // that is playing.
                ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, WrongTiming);
            }
        }
        else if (LiveManager.Instance.CurrentLive >= 40 * LiveManager.Instance.MaxLive / 100)
        {
            if (currentTrioLestariState != 2)
            {
                _trioLestariState = 2;
                ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, WrongTiming);
            }
        }
        else if (LiveManager.Instance.CurrentLive >= 20 * LiveManager.Instance.MaxLive / 100)
        {
            if (currentTrioLestariState != 3)
            {
                _trioLestariState = 3;
                ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, WrongTiming);
            }
        }
        else
        {
            if (currentTrioLestariState != 4)
            {
                _trioLestariState = 4;
                ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, WrongTiming);
            }
        }
    }

    private void OpenCurtain()
    {
        Background.AnimationState.SetAnimation(0, OpenCurtainBG, false);
        // Queued to follow the curtain clip with a 2-second delay and then loop; Apply poses the
        // skeleton at once rather than waiting for the next update.
        Background.AnimationState.AddAnimation(0, QuizPlayingBG, true, 2.0f);

        Background.AnimationState.Apply(Background.Skeleton);
    }

    private void StartAnimating()
    {
        CheckTrioLestariState();
        // SetAnimation replaces the current clip and discards the idle just queued by the check,
        // so the idle starts at once.
        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle);
        // Runs once from the curtain event; later calls come from StopAnimating.
        QuizManager.OnCurtainOpened -= StartAnimating;
        // Removed first so each return to the category screen keeps a single OnNextQuestion handler.
        QuizManager.OnNextQuestionEvent -= OnNextQuestion;
        QuizManager.OnNextQuestionEvent += OnNextQuestion;
    }

    private void StopAnimating()
    {
        // Pauses random changes until the next question; the loop itself keeps running.
        _isRepeatAnimating = false;
        ChangeAnimation(Background, QuizPlayingBG);
        StartAnimating();
    }

    private void OnNextQuestion()
    {
        // Clearing the name lifts the Victory hold, since ChangeCurrentAnimationString never
        // overwrites Victory.
        _currentAnimation = string.Empty;
        _isRepeatAnimating = true;

        // The random loop is started once and afterwards only paused and resumed through
        // _isRepeatAnimating.
        if (!_isInit)
        {
            _isInit = true;
            _trioLestariChangeAnimation =
            StartCoroutine(RepeatCheckAnimationChange());
        }

        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle);
        ChangeAnimation(Background, QuizPlayingBG);
    }

    private void OnQuestionFinished()
    {
        _isRepeatAnimating = false;
        // The single-argument overload loops Victory and records it after a zero wait, and later
        // idle names cannot replace it until the next question.
        ChangeAnimationTrioLestari(Victory);
        ChangeAnimation(Background, CorrectAnswerBG, true);
    }

    private void OnAnswerWrong()
    {
        // Wrong answers made while a power-up is in use leave the characters unchanged.
        if (!PowerUpManager.IsUsingPowerUp)
        {
            // Wrong becomes _currentAnimation almost at once and the idle name replaces it after
            // the longest WrongTiming, so random changes skip that span.
            ChangeAnimationTrioLestari(Wrong, false);
            ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, WrongTiming);
        }
    }

    private void OnGetHit(int index)
    {
        // Affects only the pressed character, queues its idle after that character's HitTiming,
        // and does not update _currentAnimation.
        ChangeAnimation(TrioLestari[index], CharacterSpecific[index] + string.Empty + Hit, false);
        ChangeAnimation(TrioLestari[index],
        CharacterSpecific[index] + "0" + _trioLestariState + string.Empty + Idle, true, HitTiming[index]);
    }

    private IEnumerator RepeatCheckAnimationChange()
    {
        float timeDelay = 10.0f;

        while (true)
        {
            yield return new WaitForSeconds(timeDelay);

            if (_isRepeatAnimating)
            {
                CheckRandomAnimationChange();
            }
        }
    }

    private void CheckRandomAnimationChange()
    {
        if (QuizManager.Instance.CanvasQuiz.activeInHierarchy)
        {
            // One of 0, 1 or 2, about a third each: 0 plays the mood alternate, 1 the taunt, 2 the
            // think clip, each followed by the mood idle.
            int randomFactor = Random.Range(0, 3);

            if (_currentAnimation != Wrong && _currentAnimation != Victory)
            {
                if (randomFactor == 0)
                {
                    // _trioLestariState is at least 1 here because StartAnimating sets it before
                    // subscribing OnNextQuestion, which starts this loop.
                    ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty
                        + Alternative[_trioLestariState - 1], false);

                    if (_trioLestariState == 1)
                        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle,
                            true, Happy01Timing);
                    else if (_trioLestariState == 2)
                        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle,
                            true, Happy02Timing);
                    else if (_trioLestariState == 3)
                        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle,
                            true, Sad03Timing);
                    else
                        ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle,
                            true, Angry04Timing);
                }
                else if (randomFactor == 1)
                {
                    ChangeAnimationTrioLestari(Taunt, false);
                    ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, TauntTiming);
                }
                else
                {
                    ChangeAnimationTrioLestari(Think, false);
                    ChangeAnimationTrioLestari("0" + _trioLestariState + string.Empty + Idle, true, ThinkTiming);
                }
            }
        }
    }

    /// <summary>
    /// Every overload applies the clip to each character with its CharacterSpecific prefix, then
    /// records the unprefixed name once the delay passes; CharacterSpecific needs one entry per
    /// skeleton.
    /// </summary>
    private void ChangeAnimationTrioLestari(string animationName)
    {
        for (int i = 0; i < TrioLestari.Length; ++i)
        {
            ChangeAnimation(TrioLestari[i], CharacterSpecific[i] + string.Empty + animationName);
        }

        StartCoroutine(ChangeCurrentAnimationString(animationName, 0));
    }

    private void ChangeAnimationTrioLestari(string animationName, bool isLoop)
    {
        for (int i = 0; i < TrioLestari.Length; ++i)
        {
            ChangeAnimation(TrioLestari[i], CharacterSpecific[i] + string.Empty + animationName, isLoop);
        }

        StartCoroutine(ChangeCurrentAnimationString(animationName, 0));
    }

    private void ChangeAnimationTrioLestari(string animationName, bool isLoop, float delay)
    {
        for (int i = 0; i < TrioLestari.Length; ++i)
        {
            ChangeAnimation(TrioLestari[i], CharacterSpecific[i] + string.Empty + animationName, isLoop, delay);
        }

        StartCoroutine(ChangeCurrentAnimationString(animationName, delay));
    }

    /// <summary>
    /// Each character uses its own delay and the name is recorded after the longest. Example:
    /// delays {1.2, 0.8, 1.5} record it after 1.5 seconds.
    /// </summary>
    private void ChangeAnimationTrioLestari(string animationName, bool isLoop, float[] delay)
    {
        for (int i = 0; i < TrioLestari.Length; ++i)
        {
            ChangeAnimation(TrioLestari[i], CharacterSpecific[i] + string.Empty + animationName, isLoop, delay[i]);
        }

        float maxDelay = delay[0];
        for (int i = 1; i < delay.Length; i++)
        {
            if (maxDelay < delay[i])
            {
                maxDelay = delay[i];
            }
        }

        StartCoroutine(ChangeCurrentAnimationString(animationName, maxDelay));
    }

    private void ChangeAnimationTrioLestari(string animationName, bool isLoop, float delay, float timeScale)
    {
        for (int i = 0; i < TrioLestari.Length; ++i)
        {
            ChangeAnimation(TrioLestari[i],
                CharacterSpecific[i] + string.Empty + animationName, isLoop, delay, timeScale);
        }

        StartCoroutine(ChangeCurrentAnimationString(animationName, delay));
    }

    private IEnumerator ChangeCurrentAnimationString(string animationName, float delay)
    {
        // A zero delay still resumes no earlier than the next frame.
        yield return new WaitForSeconds(delay);

        if (_currentAnimation != Victory)
            _currentAnimation = animationName;
    }

    private void ChangeAnimation(SkeletonGraphic skeleton, string animationName)
    {
        ChangeAnimation(skeleton, animationName, true, 0.0f, 1.0f);
    }

    private void ChangeAnimation(SkeletonGraphic skeleton, string animationName, bool isLoop)
    {
        ChangeAnimation(skeleton, animationName, isLoop, 0.0f, 1.0f);
    }

    private void ChangeAnimation(SkeletonGraphic skeleton, string animationName, bool isLoop, float delay)
    {
        ChangeAnimation(skeleton, animationName, isLoop, delay, 1.0f);
    }

    private void ChangeAnimation(SkeletonGraphic skeleton, string animationName, bool isLoop, float delay, float timeScale)
    {
        // TimeScale is set on the whole AnimationState, so it covers every track of this skeleton
        // and stays for later clips; the shorter overloads reset it to 1.
        skeleton.AnimationState.TimeScale = timeScale;

        // A delay of exactly 0 replaces the current clip at once; any other value queues the clip
        // on track 0 with that delay.
        if (delay == 0.0f)
            skeleton.AnimationState.SetAnimation(0, animationName, isLoop);
        else
            skeleton.AnimationState.AddAnimation(0, animationName, isLoop, delay);
        skeleton.AnimationState.Apply(skeleton.Skeleton);
    }
}
