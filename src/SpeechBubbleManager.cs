/*
 * Shows and hides speech bubbles with random lines in response to static QuizManager and
 * PowerUpManager events, subscribed in Start and removed in OnDestroy. Each reaction first hides
 * every bubble, then turns on a random subset of three slots and fills three Text fields with
 * three different lines from the matching speech array. One tracked hide coroutine, held in
 * _hideBubbles and flagged by _isHidingCoroutineRunning, turns a reaction off after a delay and
 * may set _isIdle again; a newer reaction stops the pending one first. Two endless ten-second
 * loops, each started at most once, add idle chatter while the category canvas is active, or while
 * the quiz canvas is active and _isIdle is true.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SpeechBubbleManager : MonoBehaviour
{
    //Singleton
    private static SpeechBubbleManager instance;

    [Header("Category Canvas")]
    public GameObject[] CategoryBubbles;

    [Header("Quiz Canvas")]
    public GameObject[] GreenBubbles;
    public GameObject[] RedBubbles;
    public GameObject[] BlueBubbles;
    /// <summary>
    /// Indexed alongside BlueBubbles; one of its first three entries replaces the blue bubble at
    /// the same index in the low-lives chatter.
    /// </summary>
    public GameObject[] AddLiveBubble;

    [Header("Bubble Text")]
    public Text[] CategoryText;
    public Text[] GreenText;
    public Text[] RedText;
    public Text[] BlueText;

    [Header("Speech Dialog")]
    public string[] CategorySpeech;
    public string[] PerfectSpeech;
    public string[] CorrectSpeech;
    public string[] WrongSpeech;
    public string[] FiftyFiftySpeech;
    public string[] DeleteKeySpeech;
    public string[] GetAllAnswerSpeech;
    public string[] HiLiveSpeech;
    public string[] LowLiveSpeech;

    //Time Delay
    private Coroutine _displayBubbles;
    /// <summary>
    /// Handle of the latest tracked hide, so the next reaction can stop it before starting its own.
    /// </summary>
    private Coroutine _hideBubbles;
    /// <summary>
    /// Set when a tracked hide starts and cleared when it finishes; a stopped hide leaves it true,
    /// and a new tracked hide is started right after each stop, so it stays true while that one is
    /// pending.
    /// </summary>
    private bool _isHidingCoroutineRunning;

    /// <summary>
    /// Gates the quiz chatter loop: false while a reaction is on screen, true again after
    /// DisplayQuizBubbles or a tracked hide that passes isStartingQuizBubbles.
    /// </summary>
    private bool _isIdle;
    private bool _isCategoryBubbleInit;
    private bool _isQuizBubbleInit;


    //Getter setter Singleton
    public static SpeechBubbleManager Instance
    {
        get
        {
            // Creates a new GameObject with this component when none is registered; Start assigns
            // instance to itself, so the last component to start becomes the singleton.
            if (instance == null)
            {
                Debug.Log("Generate new SpeechBubbleManager");
                instance = new GameObject("SpeechBubbleManager")
                           .AddComponent<SpeechBubbleManager>();
            }

            return instance;
        }
    }

    void Start()
    {
        instance = this;
        _isHidingCoroutineRunning = false;
        _isCategoryBubbleInit = false;
        _isQuizBubbleInit = false;

        // Two events share DisplayCategoryBubbles and two share DisplayQuizBubbles; each of these
        // handlers starts its repeat loop only on its first call.
        QuizManager.OnCurtainOpened += DisplayCategoryBubbles;
        QuizManager.OnQuizStartedWhenAudioLoaded += DisplayQuizBubbles;

        QuizManager.OnQuestionFinished += DisplayGoodBubbles;
        QuizManager.OnQuestionFinishedPerfect += DisplayPerfectBubbles;


        QuizManager.OnAnswerCorrectEvent += DisplayCorrectBubbles;
        QuizManager.OnAnswerWrongEvent += DisplayWrongBubbles;
        QuizManager.OnAnswerWrongChoiceEvent += DisplayWrongBubbles;
        QuizManager.OnNextQuestionEvent += DisplayQuizBubbles;

        PowerUpManager.OnDeleteUsed += DisplayDeleteBubbles;
        PowerUpManager.OnAskAudienceUsed += DisplayAskBubbles;
        PowerUpManager.OnGetAllAnswerUsed += DisplayGetAnswerBubbles;

        QuizManager.OnBackToCategoryEvent += DisplayCategoryBubbles;
    }

    void OnDestroy()
    {
        QuizManager.OnCurtainOpened -= DisplayCategoryBubbles;
        QuizManager.OnQuizStartedWhenAudioLoaded -= DisplayQuizBubbles;

        QuizManager.OnQuestionFinished -= DisplayGoodBubbles;
        QuizManager.OnQuestionFinishedPerfect -= DisplayPerfectBubbles;
        QuizManager.OnAnswerCorrectEvent -= DisplayCorrectBubbles;
        QuizManager.OnAnswerWrongEvent -= DisplayWrongBubbles;
        QuizManager.OnAnswerWrongChoiceEvent -= DisplayWrongBubbles;
        QuizManager.OnNextQuestionEvent -= DisplayQuizBubbles;

        PowerUpManager.OnDeleteUsed -= DisplayDeleteBubbles;
        PowerUpManager.OnAskAudienceUsed -= DisplayAskBubbles;
        PowerUpManager.OnGetAllAnswerUsed -= DisplayGetAnswerBubbles;

        QuizManager.OnBackToCategoryEvent -= DisplayCategoryBubbles;

        // Only clears the static when it still points here, so destroying a duplicate does not
        // unregister the live manager.
        if (instance == this)
        {
            instance = null; //Prevent duplication on new Initialized
        }
    }

    /// <summary>
    /// Perfect and good finishes start no hide coroutine and leave _isIdle false, so their bubbles
    /// stay up until another display call hides them, and idle chatter stays off until
    /// DisplayQuizBubbles runs.
    /// </summary>
    private void DisplayPerfectBubbles()
    {
        if (PowerUpManager.IsDisplayingAskAudience)
        {
            AnimationManager.Instance.ExitPowerUpEffect(1);
        }

        HideAllBubbles();

        _isIdle = false;
        CountBubblesChance(GreenBubbles, GreenText, PerfectSpeech);
    }

    private void DisplayGoodBubbles()
    {
        if (PowerUpManager.IsDisplayingAskAudience)
        {
            AnimationManager.Instance.ExitPowerUpEffect(1);
        }

        HideAllBubbles();

        _isIdle = false;
        CountBubblesChance(GreenBubbles, GreenText, CorrectSpeech);
    }

    /// <summary>
    /// Only reacts while the ask-audience effect is showing: it clears that flag, exits the effect
    /// and shows correct lines for three seconds before idle chatter resumes. Otherwise a correct
    /// answer shows nothing here.
    /// </summary>
    private void DisplayCorrectBubbles()
    {
        if (PowerUpManager.IsDisplayingAskAudience)
        {
            PowerUpManager.IsDisplayingAskAudience = false;
            AnimationManager.Instance.ExitPowerUpEffect(1);

            HideAllBubbles();

            _isIdle = false;
            if (_isHidingCoroutineRunning)
            {
                StopCoroutine(_hideBubbles);
            }

            CountBubblesChance(GreenBubbles, GreenText, CorrectSpeech);
            _hideBubbles = StartCoroutine(HideBubbles(GreenBubbles, 3.0f, true));
        }
    }

    private void DisplayWrongBubbles()
    {
        // Wrong answers made while a power-up is in use show no red bubbles.
        if (!PowerUpManager.IsUsingPowerUp)
        {
            HideAllBubbles();

            _isIdle = false;
            if (_isHidingCoroutineRunning)
            {
                StopCoroutine(_hideBubbles);
            }

            CountBubblesChance(RedBubbles, RedText, WrongSpeech);
            _hideBubbles = StartCoroutine(HideBubbles(RedBubbles, 3.0f, true));

            // The ask-audience effect is re-entered once the red bubbles' three seconds have
            // passed, if it is still flagged by then.
            if (PowerUpManager.IsDisplayingAskAudience)
            {
                StartCoroutine(DelayedDisplayAskAudience(3.0f));
            }
        }
    }

    private IEnumerator DelayedDisplayAskAudience(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Checked again because the flag may have been cleared during the wait, for example by
        // DisplayCorrectBubbles.
        if (PowerUpManager.IsDisplayingAskAudience)
        {
            AnimationManager.Instance.EnterSpeechBubbles();
        }
    }

    private void DisplayAskBubbles()
    {
        HideAllBubbles();

        _isIdle = false;
        if (_isHidingCoroutineRunning)
        {
            StopCoroutine(_hideBubbles);
        }

        CountBubblesChance(BlueBubbles, BlueText, FiftyFiftySpeech);
        // Passes false so _isIdle stays false after the hide, keeping quiz chatter off after the
        // ask-audience lines.
        _hideBubbles = StartCoroutine(HideBubbles(BlueBubbles, 3.0f, false));
    }

    private void DisplayDeleteBubbles()
    {
        HideAllBubbles();

        _isIdle = false;
        if (_isHidingCoroutineRunning)
        {
            StopCoroutine(_hideBubbles);
        }

        CountBubblesChance(BlueBubbles, BlueText, DeleteKeySpeech);
        _hideBubbles = StartCoroutine(HideBubbles(BlueBubbles, 3.0f, true));
    }

    private void DisplayGetAnswerBubbles()
    {
        HideAllBubbles();

        _isIdle = false;
        if (_isHidingCoroutineRunning)
        {
            StopCoroutine(_hideBubbles);
        }

        CountBubblesChance(BlueBubbles, BlueText, GetAllAnswerSpeech);
        _hideBubbles = StartCoroutine(HideBubbles(BlueBubbles, 3.0f, true));
    }

    private void DisplayCategoryBubbles()
    {
        HideAllBubbles();

        // The loop is started once and never stopped, so later calls only clear the bubbles.
        if (!_isCategoryBubbleInit)
        {
            _isCategoryBubbleInit = true;
            _displayBubbles = StartCoroutine(DisplayCategoryBubblesRepeat());
        }
    }

    private IEnumerator DisplayCategoryBubblesRepeat()
    {
        while (true)
        {
            // Waits first, so the first chatter appears ten seconds after the loop starts.
            yield return new WaitForSeconds(10);

            if (QuizManager.Instance.CanvasCategory.activeInHierarchy)
            {
                // Shows exactly one of three slots: 66-99 slot 3, 33-65 slot 2, 0-32 slot 1, about
                // a third each.
                CountCategoryBubblesChance(CategoryBubbles, CategoryText, CategorySpeech);
                // Untracked hide, so a later reaction cannot stop it and it may turn these bubbles
                // off up to four seconds later.
                StartCoroutine(HideBubbles(CategoryBubbles, 4.0f));
            }
        }
    }

    private void DisplayQuizBubbles()
    {
        HideAllBubbles();

        // Re-enables idle chatter for the new question; the loop itself is started only on the
        // first call.
        _isIdle = true;
        if (!_isQuizBubbleInit)
        {
            _isQuizBubbleInit = true;
            _displayBubbles = StartCoroutine(DisplayQuizBubblesRepeat());
        }
    }

    private IEnumerator DisplayQuizBubblesRepeat()
    {
        while (true)
        {
            yield return new WaitForSeconds(10);

            // Skipped while a reaction is showing, on the category screen, or once the completion
            // or perfect label is up.
            if (_isIdle)
            {
                if (QuizManager.Instance.CanvasQuiz.activeInHierarchy &&
                    !QuizManager.Instance.CompleteLabel.activeInHierarchy &&
                    !QuizManager.Instance.PerfectLabel.activeInHierarchy)
                    {
                        // More than two lives picks HiLiveSpeech (3 lives gives high); two or
                        // fewer picks LowLiveSpeech with an add-live bubble mixed in, and that
                        // overload schedules its own four-second hide.
                        if (LiveManager.Instance.CurrentLive > 2)
                        {
                            CountBubblesChance(BlueBubbles, BlueText, HiLiveSpeech);
                            StartCoroutine(HideBubbles(BlueBubbles, 4.0f));
                        }
                        else
                        {
                            CountBubblesChance(BlueBubbles, BlueText, LowLiveSpeech, true);
                        }
                    }
            }
        }
    }

    /// <summary>
    /// Turns off every bubble object across both canvases; Text objects are not touched here.
    /// </summary>
    private void HideAllBubbles()
    {
        for (int i = 0; i < CategoryBubbles.Length; i++)
        {
            CategoryBubbles[i].SetActive(false);
        }

        for (int i = 0; i < GreenBubbles.Length; i++)
        {
            GreenBubbles[i].SetActive(false);
        }

        for (int i = 0; i < RedBubbles.Length; i++)
        {
            RedBubbles[i].SetActive(false);
        }

        for (int i = 0; i < BlueBubbles.Length; i++)
        {
            BlueBubbles[i].SetActive(false);
        }

        for (int i = 0; i < AddLiveBubble.Length; i++)
        {
            AddLiveBubble[i].SetActive(false);
        }
    }

    /// <summary>
    /// Untracked: leaves _isHidingCoroutineRunning to the tracked hide, so a pending one can still
    /// be stopped.
    /// </summary>
    private IEnumerator HideBubbles(GameObject[] bubbles, float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < bubbles.Length; i++)
        {
            bubbles[i].SetActive(false);
        }
    }

    /// <summary>
    /// StartCoroutine runs this up to the first yield before returning, so the flag is already true
    /// when the caller stores the handle.
    /// </summary>
    private IEnumerator HideBubbles(GameObject[] bubbles, float delay, bool isStartingQuizBubbles)
    {
        _isHidingCoroutineRunning = true;
        yield return new WaitForSeconds(delay);
        
        for (int i = 0; i < bubbles.Length; i++)
        {
            bubbles[i].SetActive(false);
        }

        // Only reactions that should hand back to idle chatter pass true; the ask-audience hide
        // passes false.
        if (isStartingQuizBubbles)
        {
            _isIdle = true;
        }

        _isHidingCoroutineRunning = false;
    }

    /// <summary>
    /// Builds a copy of the first three bubbles so the source array is left unchanged, then swaps
    /// one random slot for the add-live bubble with the same index. Example: decideBubbles 1 gives
    /// {bubbles[0], AddLiveBubble[1], bubbles[2]}, and the percentage overload may or may not show
    /// that slot. Needs at least three entries in bubbles and in AddLiveBubble.
    /// </summary>
    private void CountBubblesChance(GameObject[] bubbles, 
        Text[] texts, string[] speeches, bool isAddLive)
    {
        GameObject[] newBubbles = new GameObject[3]
         { bubbles[0],
           bubbles[1],
           bubbles[2]
         };

        // Integer Random.Range excludes the upper bound, so this is 0, 1 or 2.
        int decideBubbles = Random.Range(0, 3);
        newBubbles[decideBubbles] = AddLiveBubble[decideBubbles];

        CountBubblesChance(newBubbles, texts, speeches);
        // Untracked four-second hide of the mixed set.
        StartCoroutine(HideBubbles(newBubbles, 4.0f));
    }

    /// <summary>
    /// Picks which of the three slots to show: 25% all three (75-99), 11% slots 1+2 (64-74), 12%
    /// each for 1+3 and 2+3, 12% slot 3 alone (28-39), 14% slot 2 alone (14-27) and 14% slot 1
    /// alone (0-13).
    /// Always shows at least one.
    /// </summary>
    private void CountBubblesChance(GameObject[] bubbles, 
        Text[] texts, string[] speeches)
    {
        int countChance = UnityEngine.Random.Range(0, 100);
        if (countChance >= 75)
        {
            DisplayBubbles(bubbles, true, true, true);
        }
        else if (countChance >= 40)
        {
            if (countChance >= 64)
            {
                DisplayBubbles(bubbles, true, true, false);
            }
            else
            if (countChance >= 52)
            {
                DisplayBubbles(bubbles, true, false, true);
            }
            else
            {
                DisplayBubbles(bubbles, false, true, true);
            }
        }
        else if (countChance >= 28)
        {
            DisplayBubbles(bubbles, false, false, true);
        }
        else if (countChance >= 14)
        {
            DisplayBubbles(bubbles, false, true, false);
        }
        else
        {
            DisplayBubbles(bubbles, true, false, false);
        }

        // Text is filled for all three slots even when only some bubbles are shown.
        DisplayText(texts, speeches);
    }

    private void CountCategoryBubblesChance(GameObject[] bubbles,
       Text[] texts, string[] speeches)
    {
        int countChance = UnityEngine.Random.Range(0, 100);
        if (countChance >= 66)
        {
            DisplayBubbles(bubbles, false, false, true);
        }
        else
        if (countChance >= 33)
        {
            DisplayBubbles(bubbles, false, true, false);
        }
        else
        {
            DisplayBubbles(bubbles, true, false, false);
        }

        DisplayText(texts, speeches);
    }

    /// <summary>
    /// Needs at least three bubbles; slots not chosen are explicitly turned off, so bubbles from an
    /// earlier pick in the same array do not linger.
    /// </summary>
    private void DisplayBubbles(GameObject[] bubbles,
        bool isDisplay1, bool isDisplay2, bool isDisplay3)
    {
        //First Bubble
        bubbles[0].SetActive(isDisplay1);

        //Second Bubble
        bubbles[1].SetActive(isDisplay2);

        //Third Bubble
        bubbles[2].SetActive(isDisplay3);
    }

    /// <summary>
    /// Picks three different indices by redrawing until each differs from the earlier picks, so
    /// speeches needs at least three entries and texts at least three. Example: with five speeches
    /// it picks 3, redraws a 3 until it gets 0, then redraws 3 or 0 until it gets 4.
    /// </summary>
    private void DisplayText(Text[] texts, string[] speeches)
    {
        int[] pickedNumber = new int[2];
        int random;

        //First Text
        random = Random.Range(0, speeches.Length);
        texts[0].text = speeches[random];
        pickedNumber[0] = random;

        //Second Text
        do
        {
            random = Random.Range(0, speeches.Length);
        }
        while (random == pickedNumber[0]);
        texts[1].text = speeches[random];
        pickedNumber[1] = random;

        //Third Text
        do
        {
            random = Random.Range(0, speeches.Length);
        }
        while (random == pickedNumber[0] || random == pickedNumber[1]);
        texts[2].text = speeches[random];

        //Enable Text GameObject
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].gameObject.SetActive(true);
        }
    }
}
