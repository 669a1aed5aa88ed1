/*
 * Runs a music quiz one category at a time, mixing hangman and multiple-choice questions that
 * QuestionDB fills from CategoryManager's XML. StartQuiz starts LoadQuiz, which restores saved
 * progress or resets it and asks AudioManager for the current track. AudioManager.OnAudioLoaded
 * then triggers StartQuizWhenAudioLoaded, which prepares and shows the question and preloads the
 * next track. A correct answer awards points, fires OnQuestionFinished or
 * OnQuestionFinishedPerfect and prepares the following question at once through GetQuestionInfo;
 * OnNextQuestionClicked shows it later with RefreshQuestionInfo, so those two must run in that
 * order. Skipped questions are stored by SaveLoadHangman and replayed after the main pass, and
 * score, lives and progress are written to ObscuredPrefs on pause, quit and leaving a quiz.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SellaVan;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.Events;

#pragma warning disable CS0612
/// <summary>
/// Reached through the static Instance. Its fields hold the state of the one question on screen,
/// plus the state of the question prepared behind it before the player presses Next.
/// </summary>
public class QuizManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the scene's component. OnDestroy clears it only when it still points at
    /// this object, so a newer instance is not cleared by an older one being destroyed.
    /// </summary>
    private static QuizManager instance = null;

    /// <summary>
    /// Every event starts with an empty handler, so it can be invoked without a null check whether
    /// or not anything has subscribed. They are static, so subscribers outlive any single
    /// QuizManager.
    /// </summary>
    public static UnityAction OnCurtainOpened = delegate { };
    public static UnityAction OnQuizStarted = delegate { };
    public static UnityAction OnQuizStartedWhenAudioLoaded = delegate { };
    public static UnityAction OnQuizFinished = delegate { };
    /// <summary>
    /// OnEnable subscribes NextQuestion to this and to OnQuestionFinishedPerfect, so either one
    /// starts the completion animation.
    /// </summary>
    public static UnityAction OnQuestionFinished = delegate { };
    public static UnityAction OnQuestionFinishedPerfect = delegate { };
    public static UnityAction OnBackToCategoryEvent = delegate { };
    public static UnityAction OnNextQuestionEvent = delegate { };
    public static UnityAction OnAnswerCorrectEvent = delegate { };
    public static UnityAction OnAnswerCorrectChoiceEvent = delegate { };
    public static UnityAction OnAnswerWrongEvent = delegate { };
    public static UnityAction OnAnswerWrongChoiceEvent = delegate { };

    /// <summary>
    /// CurrentGameplay is set from each question's QuestionDB.Gameplay string ("hangman" or
    /// "multipleChoice"), and SaveData and SaveSkipData choose their save format from it.
    /// </summary>
    public enum CurrentGameplayType
    {
        Hangman,
        MultipleChoice,
        Hybrid
    }

    [HideInInspector]
    public CurrentGameplayType CategoryGameplay;
    [HideInInspector]
    public CurrentGameplayType CurrentGameplay;

    public GameObject DEBUG_UI;

    [Header("Quiz Property")]
    public string AllowedLetter;
    /// <summary>
    /// Added to both scores by ShowRewardTreasure.
    /// </summary>
    public int CompleteRewardPoint;
    /// <summary>
    /// Points by tier: index 0 for no wrong guesses, 1 for one or two, 2 for three or more. Index 0
    /// is also granted when a question's track cannot be found, so the array needs at least three
    /// entries.
    /// </summary>
    public int[] HangmanCompletePoint;
    /// <summary>
    /// Same three tiers as HangmanCompletePoint, used by HandleAnswerCorrectChoice.
    /// </summary>
    public int[] ChoiceCompletePoint;
    /// <summary>
    /// CheckCompletionStar shows all of these for no wrong guesses, the first two for one or two,
    /// and only the first for more.
    /// </summary>
    public GameObject[] CompletionStar;
    public GameObject AnswersLineParent;
    /// <summary>
    /// Answer boxes in rows of ten: box index = column + row * 10. A two-row answer uses boxes 0 to
    /// 19, and a second row starts at box 10 whatever the first row's length.
    /// </summary>
    public RectTransform[] AnswersLine;
    /// <summary>
    /// Its local position is the centre of the first row. Each row is centred on its x and placed
    /// _answerBoxHeight lower than the one before.
    /// </summary>
    public Transform CenterAnswerLine;

    [Header("UI")]
    public Color CorrectColor;
    public Color WrongColor;
    public GameObject Curtain;
    public GameObject LoadingScreen;
    public Image LoadingBar;
    public GameObject CanvasCategory;
    public GameObject CanvasQuiz;
    public GameObject CanvasLanraTo;
    public GameObject LiveBar;
    public GameObject StarLabel;
    public GameObject OptionButtonLabel;
    public GameObject OptionLabel;
    public GameObject QuestionLabel;
    public GameObject NextQuestionLabel;
    public GameObject OutOfLiveLabel;
    public GameObject CompleteLabel;
    public GameObject PerfectLabel;
    public GameObject LiveRestoredLabel;
    public GameObject Keyboard;
    public GameObject NoInternetLabel;
    public GameObject NoTrackIDLabel;
    public Button[] BackToCategoryButton;
    public GameObject NotificationScreen;
    public GameObject[] iTunesLabel;
    public Button[] NextQuestionButton;
    public Button[] ShareButton;
    public Button[] iTunesInfoButton;
    public Button CloseRewardLabel;
    public Button TryAgainButton;
    public Button NextOnTrackLostButton;
    public Text QuestionText;
    public Text ScoreText;
    public Text AnswerText;
    public Text NotificationText;
    public Text ProgressText;
    public Text CompleteRewardText;
    public Text[] CompletedCategoryText;
    /// <summary>
    /// Indexed the same way as _pressedLetter. WaitForLetterAssignment waits until a key's Alphabet
    /// is no longer (char)0 before disabling it.
    /// </summary>
    public AlphabetButton[] KeyboardKey;
    public GameObject[] PreviewKeyboardKey;
    /// <summary>
    /// AnswerButtonIndex 0 marks the button showing the correct answer, and 1 and up mark wrong
    /// options taken from QuestionDB.Answer at index - 1. _pressedAnswerButton has three slots, so
    /// wrong indexes run 1 to 3.
    /// </summary>
    public AnswerButton[] AnswerButtonUI;
    /// <summary>
    /// The Text child of each AnswersLine entry, with the same index. Start fills this only when
    /// AnswersLineParent is assigned.
    /// </summary>
    private Text[] AnswersLineText;
    /// <summary>
    /// The answer split into display rows of at most ten characters by SetupAnswersLine. Only rows
    /// 0 and 1 are addressed by the box mapping.
    /// </summary>
    private List<string> _wordInLine = new List<string>();
    /// <summary>
    /// Horizontal step between boxes: the first box's rect width plus 3.
    /// </summary>
    private float _answerBoxWidth;
    /// <summary>
    /// Vertical step between rows, taken from the first box's rect width plus 23.
    /// </summary>
    private float _answerBoxHeight;
    private Vector3 _currentAnswerBoxLocation;
    /// <summary>
    /// Which answer boxes are shown. Spaces and unused boxes stay false.
    /// </summary>
    private bool[] _usedAnswerBox;
    /// <summary>
    /// The position computed for each box, applied by RefreshQuestionInfo when the prepared
    /// question is shown.
    /// </summary>
    private Vector3[] _answerBoxLocation;
    /// <summary>
    /// One flag per keyboard key, indexed by the alphabetIndex OnAlphabetClicked receives. It is
    /// saved with hangman progress and cleared for each question that is neither loaded nor from
    /// the skip queue. SetPressedLetter and GetSkippedData swap in another array.
    /// </summary>
    private bool[] _pressedLetter = new bool[26];
    /// <summary>
    /// The answer's characters, parallel to _isLetterFilled. A space that ends a display row is
    /// stored as a filled ' ', so positions line up with _currentAnswer, which OnAlphabetClicked
    /// searches.
    /// </summary>
    private List<char> _answerLetter = new List<char>();
    /// <summary>
    /// True where the character is already shown. The question is solved once no false remains.
    /// </summary>
    private List<bool> _isLetterFilled = new List<bool>();
    /// <summary>
    /// One flag per wrong option (AnswerButtonIndex - 1). True means that option was already
    /// pressed, read from the button no longer being interactable.
    /// </summary>
    private bool[] _pressedAnswerButton = new bool[3];
    /// <summary>
    /// True while the current question's state came from a save. It stops GetQuestionInfo and
    /// RefreshQuestionInfo from clearing restored letters and box texts. Set in LoadData and
    /// cleared once a question is answered or left.
    /// </summary>
    private bool _isLoadData;
    /// <summary>
    /// Set whenever this category has saved progress, so HandleQuizFinished knows to delete it.
    /// </summary>
    private bool _isUsingLoadData;
    /// <summary>
    /// True while replaying questions from the skip queue after the main pass. It switches the
    /// progress formula, and a correct answer then moves the index past the end so the next skipped
    /// entry or the finish is taken.
    /// </summary>
    private bool _isOnSkippedQuestion;
    /// <summary>
    /// Set when the index has run past the end and skipped questions remain. GetQuestionInfo loads
    /// the first skipped entry and calls itself, and this flag keeps the recursive call from
    /// loading a second entry; that call then clears it.
    /// </summary>
    private bool _isRepeatingCategory;
    /// <summary>
    /// Counts CategoryButton.OnCategoryLoaded calls until it reaches
    /// CategoryManager.CategoriesCount.
    /// </summary>
    private int _categoryLoaded;
    private bool _isAllCategoryLoaded;
    public string _currentCategoryName;
    private int _currentCategoryIndex;
    private int _questionIndex;
    private string _currentAnswer;
    private bool _isQuizStarted;
    private bool _isQuizFinished;
    private float _timeLimit;
    /// <summary>
    /// Wrong guesses on the current question, not counted while a power-up is active. It picks the
    /// points tier and the stars, and it is reset once a question is answered or skipped.
    /// </summary>
    private int _wrongCount;
    /// <summary>
    /// Questions answered with no wrong guesses. HandleQuizFinished compares it with the question
    /// count to choose the medallion.
    /// </summary>
    private int _perfectCount;
    /// <summary>
    /// Set by SaveSkipData. OnNextQuestionClicked then advances the index and prepares the next
    /// question itself, and the track-lost paths step over two questions instead of one.
    /// </summary>
    private bool _isUsingSkip;
    /// <summary>
    /// Set after a retry is started. StopLoading shows the no-internet label when it is true and
    /// otherwise only marks _nextTrackLoadFailed.
    /// </summary>
    private bool _isOnLoadingNextTrack;
    /// <summary>
    /// Makes OnNextQuestionClicked wait for a reload instead of showing the next question.
    /// </summary>
    private bool _nextTrackLoadFailed;
    /// <summary>
    /// Set when the next question's track id is missing. OnNextQuestionClicked then grants points
    /// and moves past that question.
    /// </summary>
    private bool _nextTrackIDInvalid;
    /// <summary>
    /// A finishing WaitUntilAudioLoaded sets this false, which ends any other running copy's loop
    /// at its next check. Each new copy also clears it for its first 0.2 seconds.
    /// </summary>
    private bool _isWaitingForAudioToLoad;
    /// <summary>
    /// The progress numerator shown as "correct/total".
    /// </summary>
    private int _correctCount;

    /// <summary>
    /// If no scene instance exists, creates a bare GameObject with this component. That object has
    /// none of the inspector-assigned references.
    /// </summary>
    public static QuizManager Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("Generate new QuizManager");
                instance = new GameObject("QuizManager").AddComponent<QuizManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Fills QuestionDB from the already parsed CategoryManager.xmlDoc. If the XML is not loaded it
    /// only logs, and QuestionDB keeps what it held before.
    /// </summary>
    public static void LoadXMLQuestion(string category, int songCount)
    {
        if (CategoryManager.xmlDoc != null)
        {
            QuestionDB.AssignQuestion(CategoryManager.xmlDoc, category, songCount);
        }
        else
        {
            Debug.Log("XML not loaded");
        }
    }

    /// <summary>
    /// The last QuizManager to wake becomes the instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs once: clears cached audio, reads the saved score, measures the answer boxes from the
    /// first AnswersLine entry, hides every panel and wires each button to its action plus
    /// OnButtonClicked for the click sound. AnswersLine must have at least one entry.
    /// </summary>
    void Start()
    {
        if (DEBUG_UI != null)
        {
            DEBUG_UI.SetActive(false);
        }

        AudioManager.DeleteAllAudio();


        _isQuizStarted = false;
        _wrongCount = 0;

        CheckCompletionStar();


        //Get default width of AnswersLine
        _answerBoxWidth = AnswersLine[0].rect.width + 3;
        _answerBoxHeight = AnswersLine[0].rect.width + 23;
        // Starting point for box layout; SetAnswerText and RefreshAnswerText recompute it for each
        // row.
        _currentAnswerBoxLocation = CenterAnswerLine.localPosition;
        // Both arrays match AnswersLine in length, so every box index used in layout has a slot.
        _usedAnswerBox = new bool[AnswersLine.Length];
        _answerBoxLocation = new Vector3[AnswersLine.Length];


        // Clears any guessed letters so that no key starts disabled.
        for (int i = 0; i < _pressedLetter.Length; i++)
        {
            _pressedLetter[i] = false;
        }

        if (AnswersLineParent != null)
        {
            AnswersLineParent.SetActive(false);
            AnswersLineText = new Text[AnswersLine.Length];
            for (int i = 0; i < AnswersLine.Length; i++)
            {
                AnswersLineText[i] = AnswersLine[i].transform.GetComponentInChildren<Text>();
                AnswersLine[i].gameObject.SetActive(false);
            }
        }

        if (AnswerText != null)
        {
            AnswerText.gameObject.SetActive(false);
        }

        if (LoadingScreen != null)
        {
            LoadingScreen.SetActive(false);
        }

        if (CanvasCategory != null)
        {
            CanvasCategory.SetActive(false);
        }

        if (CanvasQuiz != null)
        {
            CanvasQuiz.SetActive(false);
        }
        if (CanvasLanraTo != null)
        {
            CanvasLanraTo.SetActive(false);
        }

        if (LiveBar != null)
        {
            LiveBar.SetActive(false);
        }

        if (StarLabel != null)
        {
            StarLabel.SetActive(false);
        }

        if (OptionButtonLabel != null)
        {
            OptionButtonLabel.SetActive(false);
        }

        if (NotificationScreen != null)
        {
            NotificationScreen.SetActive(false);
        }

        if (ScoreText != null)
        {
            // The saved score is read only when ScoreText exists; otherwise GameData.Score is left
            // as it was.
            GameData.Score = ObscuredPrefs.GetLong(PlayerData.POINT_COUNT_KEY, 0);
            ScoreText.text = string.Empty + GameData.Score;
        }

        if (OutOfLiveLabel != null)
        {
            OutOfLiveLabel.SetActive(false);
        }

        // Adding listeners here, in Start, attaches each handler once per button.
        for (int i = 0; i < BackToCategoryButton.Length; i++)
        {
            BackToCategoryButton[i].onClick.AddListener(OnBackToCategoryClicked);
            BackToCategoryButton[i].onClick.AddListener(OnButtonClicked);
        }

        if (NextQuestionLabel != null)
        {
            NextQuestionLabel.SetActive(false);
        }

        if (CompleteLabel != null)
        {
            CompleteLabel.SetActive(false);
        }

        if (PerfectLabel != null)
        {
            PerfectLabel.SetActive(false);
        }

        if (LiveRestoredLabel != null)
        {
            LiveRestoredLabel.SetActive(false);
        }

        if (NoInternetLabel != null)
        {
            NoInternetLabel.SetActive(false);
        }


        if (NoTrackIDLabel != null)
        {
            NoTrackIDLabel.SetActive(false);
        }

        if (TryAgainButton != null)
        {
            TryAgainButton.onClick.AddListener(OnTryAgainClicked);
            TryAgainButton.onClick.AddListener(OnButtonClicked);
        }
        if (NextOnTrackLostButton != null)
        {
            NextOnTrackLostButton.onClick.AddListener(OnNextTrackLostClicked);
            NextOnTrackLostButton.onClick.AddListener(OnButtonClicked);
        }

        for (int i = 0; i < NextQuestionButton.Length; i++)
        {
            NextQuestionButton[i].gameObject.SetActive(true);
            NextQuestionButton[i].onClick.AddListener(OnNextQuestionClicked);
            NextQuestionButton[i].onClick.AddListener(OnButtonClicked);
        }

        for (int i = 0; i < iTunesInfoButton.Length; i++)
        {
            iTunesInfoButton[i].gameObject.SetActive(true);
            iTunesInfoButton[i].onClick.AddListener(OnITunesInfoClicked);
            iTunesInfoButton[i].onClick.AddListener(OnButtonClicked);
        }

        for (int i = 0; i < ShareButton.Length; i++)
        {
            ShareButton[i].gameObject.SetActive(true);
            ShareButton[i].onClick.AddListener(OnShareClicked);
            ShareButton[i].onClick.AddListener(OnButtonClicked);
        }

        if (CloseRewardLabel != null)
        {
            CloseRewardLabel.onClick.AddListener(CloseReward);
        }

        // The quiz canvas stays hidden until StartQuizWhenAudioLoaded calls ShowQuizUI.
        HideQuizUI();
    }

    /// <summary>
    /// Shared by every button wired in Start.
    /// </summary>
    void OnButtonClicked()
    {
        AudioManager.Instance.PlayButtonClick();
    }

    void OnShareClicked()
    {
        SocialPluginManager.ShareWin();
    }

    void Update()
    {
    }

    /// <summary>
    /// Clears the static reference only when it belongs to this object.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Lives, time and score are always saved. Question progress is saved only while the quiz
    /// canvas is shown.
    /// </summary>
    void OnApplicationQuit()
    {
        AudioManager.DeleteAllAudio();
        SaveLiveAndTime();
        if (CanvasQuiz.activeInHierarchy)
        {
            SaveData();
        }
    }

    /// <summary>
    /// On pause, saves the same data as on quit and tells LiveManager the app is not resumed. On
    /// resume, LiveManager works out the elapsed time before the lives label is refreshed.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("App Paused");
            SaveLiveAndTime();
            LiveManager.Instance.IsApplicationResumed = false;

            if (CanvasQuiz.activeInHierarchy)
            {
                SaveData();
            }
        }
        else
        {
            LiveManager.Instance.CheckTimeDifference();
            LiveManager.Instance.IsApplicationResumed = true;
            LiveManager.Instance.RefreshLiveLabelNoAnimation();
        }
    }

    /// <summary>
    /// Starts WaitForCategoryToLoad, which opens the category menu.
    /// </summary>
    public void OpenCurtain()
    {
        StartCoroutine(WaitForCategoryToLoad());
    }

    /// <summary>
    /// Fires OnCurtainOpened, waits two seconds, then checks every frame until every category has
    /// reported loaded, keeping the loading screen up meanwhile. CanvasLanraTo appears half a
    /// second after the category menu.
    /// </summary>
    IEnumerator WaitForCategoryToLoad()
    {
        OnCurtainOpened();
        yield return new WaitForSeconds(2.0f);
        while (!_isAllCategoryLoaded)
        {
            LoadingScreen.SetActive(true);
            CanvasLanraTo.SetActive(false);
            yield return null;
        }

        AudioManager.Instance.PlayCategoryMenu();
        Curtain.SetActive(false);
        LoadingScreen.SetActive(false);
        CanvasCategory.SetActive(true);
        LiveBar.SetActive(true);
        StarLabel.SetActive(true);
        OptionButtonLabel.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        CanvasLanraTo.SetActive(true);
    }

    /// <summary>
    /// Leaves the quiz for the category menu. Progress is saved only when no completion label is
    /// shown and the menu is not already open, so a finished quiz is not saved again. Skip, repeat
    /// and failed-load flags are cleared, the three power-up effects are exited and any open label
    /// is closed through AnimationManager.
    /// </summary>
    public void OnBackToCategoryClicked()
    {
        AudioManager.DeleteAllAudio();
        OnBackToCategoryEvent();
        SaveLiveAndTime();
        if (!PerfectLabel.activeInHierarchy && !CompleteLabel.activeInHierarchy && !CanvasCategory.activeInHierarchy)
        {
            SaveData();
        }
        _isOnSkippedQuestion = false;
        _isRepeatingCategory = false;
        _nextTrackLoadFailed = false;
        CompleteLabel.SetActive(false);
        PerfectLabel.SetActive(false);
        AnimationManager.Instance.ExitPowerUpEffect(0);
        AnimationManager.Instance.ExitPowerUpEffect(1);
        AnimationManager.Instance.ExitPowerUpEffect(2);
        for (int i = 0; i < iTunesLabel.Length; i++)
        {
            iTunesLabel[i].SetActive(false);
        }

        if (OutOfLiveLabel.activeInHierarchy)
        {
            AnimationManager.Instance.ExitOutOfLiveLabel();
        }
        if (LiveRestoredLabel.activeInHierarchy)
        {
            AnimationManager.Instance.ExitLiveRestoredLabel();
        }
        if (OptionLabel.activeInHierarchy)
        {
            AnimationManager.Instance.ExitSettingLabel();
        }
        if (NoInternetLabel.activeInHierarchy)
        {
            AnimationManager.Instance.ExitNoInternetLabel();
        }
        if (NoTrackIDLabel.activeInHierarchy)
        {
            AnimationManager.Instance.ExitTrackLostLabel();
        }

        // With this false, the quiz counts as not running until the next StartQuizWhenAudioLoaded.
        _isQuizStarted = false;

        CanvasLanraTo.SetActive(false);

        CanvasCategory.gameObject.SetActive(true);

        StartCoroutine(DelayedCanvasLanraTo());

        HideQuizUI();

        AudioManager.Instance.StopQuizPlayer();
    }

    /// <summary>
    /// Shows CanvasLanraTo 0.5 seconds after the menu appears, the same delay used by
    /// WaitForCategoryToLoad.
    /// </summary>
    IEnumerator DelayedCanvasLanraTo()
    {
        yield return new WaitForSeconds(0.5f);
        CanvasLanraTo.SetActive(true);
    }

    /// <summary>
    /// Adds the reward to both scores at once and shows its value on the label. The score text is
    /// left alone until CloseReward.
    /// </summary>
    public void ShowRewardTreasure()
    {
        AnimationManager.Instance.EnterLiveRestoredLabel();
        GameData.Score += CompleteRewardPoint;
        GameData.TotalScore += CompleteRewardPoint;
        CompleteRewardText.text = string.Empty + CompleteRewardPoint;
    }

    public void CloseReward()
    {
        AnimationManager.Instance.ExitLiveRestoredLabel();
        StartCoroutine(DelayRefreshText());
    }

    /// <summary>
    /// After 0.7 seconds, animates the score from its value before the reward. With a score of 500
    /// and a reward of 50, Score is 550 and the text counts up from 500 to 550.
    /// </summary>
    IEnumerator DelayRefreshText()
    {
        yield return new WaitForSeconds(0.7f);
        AudioManager.Instance.PlayGetStarTreasure();
        RefreshScoreText(GameData.Score - CompleteRewardPoint);
    }

    /// <summary>
    /// Skipping is refused on the last question of the main pass when no skipped question exists,
    /// since nothing would remain to play. It is also refused inside the skip queue when one or no
    /// skipped entry is left. With 10 questions, index 9 and no skips, this returns false.
    /// </summary>
    public bool CanSkip()
    {
        if (!SaveLoadHangman.IsSkippedQuestionExist(_currentCategoryIndex) && (_questionIndex == QuestionDB.Question.Count - 1))
        {
            Debug.Log("First condition");
            return false;
        }
        else if (SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex) <= 1 && _isOnSkippedQuestion)
        {
            Debug.Log("Second condition");
            return false;
        }
        return true;
    }

    public void SaveData()
    {
        // A finished quiz has nothing left to save; HandleQuizFinished has already cleared its save.
        if (_isQuizFinished)
        {
            return;
        }
        // Marks that this category now has saved progress, so HandleQuizFinished deletes it on
        // completion.
        _isUsingLoadData = true;
        if (CurrentGameplay == CurrentGameplayType.Hangman)
        {
            SaveLoadHangman.SaveData(_currentCategoryIndex, _questionIndex, _currentAnswer, _isLetterFilled, _pressedLetter, _wrongCount, _perfectCount, false, _isOnSkippedQuestion);
        }
        else
        {
            // Only wrong options (AnswerButtonIndex > 0) are recorded. A disabled button means it
            // was already tried.
            for (int i = 0; i < AnswerButtonUI.Length; i++)
            {
                if (AnswerButtonUI[i].AnswerButtonIndex > 0)
                {
                    if (AnswerButtonUI[i].thisButton.interactable)
                    {
                        _pressedAnswerButton[AnswerButtonUI[i].AnswerButtonIndex - 1] = false;
                    }
                    else
                    {
                        _pressedAnswerButton[AnswerButtonUI[i].AnswerButtonIndex - 1] = true;
                    }
                }
            }
            SaveLoadHangman.SaveData(_currentCategoryIndex, _questionIndex, _pressedAnswerButton, _wrongCount, _perfectCount, false, _isOnSkippedQuestion);
        }
    }

    /// <summary>
    /// Skips only when CanSkip allows it and never leaves the quiz screen.
    /// </summary>
    public void SaveSkipData()
    {
        if (CanSkip())
        {
            SaveSkipData(false);
        }
    }

    /// <summary>
    /// Stores the question as skipped, without the wrong and perfect counts. Unless the player is
    /// leaving for the category screen, it then advances with no wrongs counted. _isUsingSkip
    /// makes OnNextQuestionClicked step the index and prepare the next question, work that a correct
    /// answer does in its own handler.
    /// </summary>
    public void SaveSkipData(bool isBackToCategory)
    {
        if (CurrentGameplay == CurrentGameplayType.Hangman)
        {
            // A skip entry stores the letters and pressed keys without the wrong and perfect
            // counts.
            SaveLoadHangman.SaveData(_currentCategoryIndex, _questionIndex, _currentAnswer, _isLetterFilled, _pressedLetter, true);
        }
        else
        {
            for (int i = 0; i < AnswerButtonUI.Length; i++)
            {
                if (AnswerButtonUI[i].AnswerButtonIndex > 0)
                {
                    if (AnswerButtonUI[i].thisButton.interactable)
                    {
                        _pressedAnswerButton[AnswerButtonUI[i].AnswerButtonIndex - 1] = false;
                    }
                    else
                    {
                        _pressedAnswerButton[AnswerButtonUI[i].AnswerButtonIndex - 1] = true;
                    }
                }
            }
            SaveLoadHangman.SaveData(_currentCategoryIndex, _questionIndex, _pressedAnswerButton, true);
        }

        if (!isBackToCategory)
        {
            Debug.Log("Next Question");
            _isUsingSkip = true;
            // The skipped question's wrong guesses are dropped, so the next question starts clean.
            _wrongCount = 0;
            OnNextQuestionClicked();
        }
    }

    /// <summary>
    /// Writes score, total score, lives and recovery counter to ObscuredPrefs. The time stamp is
    /// replaced only when the stored one is not later than now; an unset stamp reads as "0", which
    /// FromBinary turns into DateTime.MinValue, so the first save always writes it. The total is
    /// then submitted to the leaderboard.
    /// </summary>
    public void SaveLiveAndTime()
    {
        ObscuredPrefs.SetLong(PlayerData.POINT_COUNT_KEY, GameData.Score);
        ObscuredPrefs.SetLong(PlayerData.TOTAL_SCORE_KEY, GameData.TotalScore);
        ObscuredPrefs.SetInt(PlayerData.LIVE_COUNT_KEY, LiveManager.Instance.CurrentLive);
        ObscuredPrefs.SetInt(PlayerData.RECOVERY_COUNT_KEY, LiveManager.Instance.CurrentRecoveryCounter);

        DateTime lastSaved = DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString(PlayerData.DATE_TIME_KEY, "0")));
        if (lastSaved <= DateTime.UtcNow)
        {
            ObscuredPrefs.SetString(PlayerData.DATE_TIME_KEY, DateTime.UtcNow.ToBinary().ToString());
        }

        GameManager.Instance.SubmitScoreToLeaderboard(GameData.TotalScore);
    }

    /// <summary>
    /// Writes the current UTC time unconditionally, unlike SaveLiveAndTime.
    /// </summary>
    public void ForceSaveTime()
    {
        ObscuredPrefs.SetString(PlayerData.DATE_TIME_KEY, DateTime.UtcNow.ToBinary().ToString());
    }

    /// <summary>
    /// Restores a saved question. It sets the index, counts and progress (index + 1 minus skipped
    /// entries: index 4 with one skip shows 4), then the hangman letters or the pressed
    /// multiple-choice options, depending on the saved question's type.
    /// </summary>
    private void LoadData()
    {
        _isLoadData = true;
        _isUsingLoadData = true;
        _questionIndex = SaveLoadHangman.GetQuestionIndex(_currentCategoryIndex);
        _wrongCount = SaveLoadHangman.GetWrongCount(_currentCategoryIndex);
        // Run after _wrongCount is restored, so the stars match the saved guesses.
        CheckCompletionStar();
        _perfectCount = SaveLoadHangman.GetPerfectCount(_currentCategoryIndex);
        _correctCount = _questionIndex + 1 - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);

        if (QuestionDB.Gameplay[_questionIndex] == "hangman")
        {
            Debug.Log("Load hangman normal");
            _answerLetter.Clear();
            List<char> savedAnswer = new List<char>(SaveLoadHangman.GetSavedAnswer(_currentCategoryIndex));
            for (int j = 0; j < savedAnswer.Count; j++)
            {
                _answerLetter.Add(savedAnswer[j]);
            }

            _isLetterFilled.Clear();
            List<bool> savedFilledAnswer = new List<bool>(SaveLoadHangman.GetFilledAnswer(_currentCategoryIndex));
            for (int j = 0; j < savedFilledAnswer.Count; j++)
            {
                _isLetterFilled.Add(savedFilledAnswer[j]);
            }

            bool[] savedPressedAlphabet = SaveLoadHangman.GetPressedAlphabet(_currentCategoryIndex);
            for (int i = 0; i < savedPressedAlphabet.Length; i++)
            {
                _pressedLetter[i] = savedPressedAlphabet[i];
            }
        }
        else if (QuestionDB.Gameplay[_questionIndex] == "multipleChoice")
        {
            Debug.Log("Load mulChoice normal");
            bool[] savedPressedAnswerButton = SaveLoadHangman.GetPressedAnswerButton(_currentCategoryIndex);
            for (int i = 0; i < savedPressedAnswerButton.Length; i++)
            {
                _pressedAnswerButton[i] = savedPressedAnswerButton[i];
            }
        }

        // A save made on a skip-queue question resumes in skip mode. Progress there is total minus
        // remaining skips: 10 questions with 2 skipped shows 8.
        if (SaveLoadHangman.GetSavedSkipStatus(_currentCategoryIndex))
        {
            Debug.Log("Load skipped");
            _correctCount = QuestionDB.Question.Count - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);
            _isOnSkippedQuestion = true;
            _isRepeatingCategory = false;
        }
    }

    /// <summary>
    /// Asks SaveLoadHangman for the next skipped question and copies its index and saved state into
    /// this object. The pressed-letter array is taken over as the same array object, so later key
    /// presses write into it.
    /// </summary>
    private void GetSkippedData()
    {
        SaveLoadHangman.AssignSkippedQuestionData(_currentCategoryIndex);

        _questionIndex = SaveLoadHangman.SkippedQuestionIndex;
        Debug.Log("Question index on GetSkippedData: " + _questionIndex);

        if (SaveLoadHangman.SkippedGameplayType == "hangman")
        {
            Debug.Log("Load hangman skip data");
            _answerLetter.Clear();
            for (int i = 0; i < SaveLoadHangman.SkippedQuestionAnswer.Count; i++)
            {
                _answerLetter.Add(SaveLoadHangman.SkippedQuestionAnswer[i]);
            }

            _isLetterFilled.Clear();

            for (int i = 0; i < SaveLoadHangman.SkippedQuestionFilledAnswer.Count; i++)
            {
                _isLetterFilled.Add(SaveLoadHangman.SkippedQuestionFilledAnswer[i]);
            }

            _pressedLetter = SaveLoadHangman.SkippedPressedAlphabet;
        }
        else if (SaveLoadHangman.SkippedGameplayType == "multipleChoice")
        {
            Debug.Log("Load mulchoice skip data");
            for (int i = 0; i < SaveLoadHangman.SkippedAnswerPressed.Length; i++)
            {
                _pressedAnswerButton[i] = SaveLoadHangman.SkippedAnswerPressed[i];
            }
        }

        _isOnSkippedQuestion = true;
    }

    /// <summary>
    /// When the count reaches CategoriesCount, the loaded flag is set and the counter returns to
    /// zero for a later reload.
    /// </summary>
    private void FinishedLoadingCategory()
    {
        _categoryLoaded++;
        if (_categoryLoaded >= CategoryManager.CategoriesCount)
        {
            _isAllCategoryLoaded = true;
            _categoryLoaded = 0;
        }
    }

    /// <summary>
    /// Begins a category. StartQuizWhenAudioLoaded is subscribed here and removes itself when it
    /// runs, so it fires once per start. Play analytics and the played mark are sent only while the
    /// category's completed status is below 1.
    /// </summary>
    public void StartQuiz(int categoryIndex, string category, int songCount)
    {
        OnQuizStarted();
        AudioManager.OnAudioLoaded += StartQuizWhenAudioLoaded;

        _currentCategoryIndex = categoryIndex;
        _currentCategoryName = category;
        Debug.Log("Current Category: " + _currentCategoryIndex);
        if (SaveLoadHangman.GetCompletedCategoryStatus(_currentCategoryIndex) < 1)
        {
            AnalyticsSender.SendPlaySequence(_currentCategoryName, _currentCategoryIndex);
            SaveLoadHangman.SavePlayedCategory(_currentCategoryIndex);
        }

        _isUsingLoadData = false;
        _isQuizFinished = false;
        // Both flags are cleared before loading. LoadData sets _isUsingLoadData again if a save
        // exists.
        StartCoroutine(LoadQuiz(category, songCount));
    }

    /// <summary>
    /// Shows the loading screen and yields one frame so it is drawn before the XML is read.
    /// Progress is then restored from a save or reset to question 0, and the current track is
    /// requested; the quiz itself starts from the audio-loaded callback.
    /// </summary>
    IEnumerator LoadQuiz(string category, int songCount)
    {
        LoadingScreen.SetActive(true);
        yield return null;

        LoadXMLQuestion(category, songCount);

        // A fresh start shows question 1; LoadData overwrites this when a save exists.
        _correctCount = 1;

        if (SaveLoadHangman.IsDataExist(_currentCategoryIndex))
        {
            Debug.Log("Data exist");
            LoadData();
        }
        else
        {
            _isLoadData = false;
            for (int i = 0; i < _pressedLetter.Length; i++)
            {
                _pressedLetter[i] = false;
            }
            _answerLetter.Clear();
            _isLetterFilled.Clear();
            _wrongCount = 0;
            CheckCompletionStar();
            _questionIndex = 0;
            _perfectCount = 0;
        }
        OnNextQuestionEvent();

        LoadCurrentAudio();
    }

    /// <summary>
    /// The question index is passed along with the URL so AudioManager can store the track under
    /// that index for PlayQuizPlayer.
    /// </summary>
    private void LoadCurrentAudio()
    {
        AudioManager.Instance.LoadAudio(QuestionDB.SongUrl[_questionIndex], _questionIndex);
    }

    /// <summary>
    /// Preloads the track after the current one, if there is one.
    /// </summary>
    private void LoadNextAudio()
    {
        if (_questionIndex + 1 < QuestionDB.Question.Count)
        {
            AudioManager.Instance.LoadAudio(QuestionDB.SongUrl[_questionIndex + 1], _questionIndex + 1);
        }
    }

    /// <summary>
    /// Loads the track at index + 1. StopLoadingTrackID passes _questionIndex + 1, so from index 3
    /// this requests track 5, past the question whose track is missing.
    /// </summary>
    private void LoadNextAudio(int index)
    {
        if (index + 1 < QuestionDB.Question.Count)
        {
            AudioManager.Instance.LoadAudio(QuestionDB.SongUrl[index + 1], index + 1);
        }
    }

    /// <summary>
    /// Runs once the first track is ready: it unsubscribes itself, swaps the loading screen for the
    /// quiz, prepares and shows the question and preloads the next track.
    /// </summary>
    private void StartQuizWhenAudioLoaded()
    {
        AudioManager.OnAudioLoaded -= StartQuizWhenAudioLoaded;
        OnQuizStartedWhenAudioLoaded();
        Debug.Log("Quiz starting");
        LoadingScreen.SetActive(false);
        CanvasLanraTo.SetActive(true);
        _isQuizStarted = true;
        GetQuestionInfo();
        RefreshQuestionInfo();
        ShowQuizUI();

        // If the current question has no track id, a track-lost label is shown and the index moves
        // on at once.
        if (!JSONDecoder.Instance.IsTrackIDExist)
        {
            StopLoadingTrackIDBeginning();
        }
        LoadNextAudio();
    }

    /// <summary>
    /// Only the first back button is shown with the quiz.
    /// </summary>
    private void ShowQuizUI()
    {
        CanvasCategory.SetActive(false);
        CanvasQuiz.SetActive(true);
        BackToCategoryButton[0].gameObject.SetActive(true);
    }

    private void HideQuizUI()
    {
        CanvasQuiz.SetActive(false);
    }

    /// <summary>
    /// Handles a failed audio or JSON load. Unsubscribing first keeps a later success from starting
    /// the quiz on its own. Outside the quiz the no-internet label returns the player to the menu.
    /// Inside it, a failure during a retry shows that label, while a failed preload only marks the
    /// next track as failed and saves progress.
    /// </summary>
    private void StopLoading()
    {
        AudioManager.OnAudioLoaded -= StartQuizWhenAudioLoaded;

        if (CanvasQuiz.activeInHierarchy)
        {
            if (_isOnLoadingNextTrack)
            {
                Debug.Log("Failed to load song. Check your internet connection!");
                AnimationManager.Instance.EnterNoInternetLabel();
                LoadingScreen.SetActive(false);
            }
            else
            {
                Debug.Log("Next track is failed to load");
                _nextTrackLoadFailed = true;
                SaveData();//Temporarily save data - after user clicked next, it will load latest data
            }
        }
        else
        {
            AnimationManager.Instance.EnterNoInternetLabel();
            LoadingScreen.SetActive(false);
            CanvasLanraTo.SetActive(true);
        }
    }

    /// <summary>
    /// The next question's track id is missing, so it is flagged for OnNextQuestionClicked and the
    /// track after it is preloaded.
    /// </summary>
    private void StopLoadingTrackID()
    {
        _nextTrackIDInvalid = true;
        LoadNextAudio(_questionIndex + 1);
    }

    /// <summary>
    /// Does what the track-lost branch of OnNextQuestionClicked does when the first question has no
    /// track. It shows the label, grants the top hangman points as if the question were solved,
    /// advances by one (two after a skip) and prepares that question. OnNextTrackLostClicked
    /// updates the score text later.
    /// </summary>
    private void StopLoadingTrackIDBeginning()
    {
        AnimationManager.Instance.EnterTrackLostLabel();
        _nextTrackIDInvalid = false;
        _isLoadData = false;
        GameData.Score += HangmanCompletePoint[0];
        GameData.TotalScore += HangmanCompletePoint[0];
        if (_isUsingSkip)
        {
            _questionIndex += 2;
            _isUsingSkip = false;
        }
        else
        {
            _questionIndex++;
        }

        GetQuestionInfo();
    }

    /// <summary>
    /// Retries the current track and waits for it. If the failure happened before the quiz
    /// appeared, the start handler is subscribed again so the quiz opens once loading succeeds.
    /// </summary>
    void OnTryAgainClicked()
    {
        NoInternetLabel.SetActive(false);
        LoadCurrentAudio();
        StartCoroutine(WaitUntilAudioLoaded());
        _isOnLoadingNextTrack = true;
        if (CanvasCategory.activeInHierarchy)
        {
            AudioManager.OnAudioLoaded += StartQuizWhenAudioLoaded;
        }
    }

    /// <summary>
    /// Closes the track-lost label and animates the score from its value before the grant. The
    /// prepared question is then shown, the next track preloaded and progress recomputed with the
    /// same formulas as OnNextQuestionClicked.
    /// </summary>
    void OnNextTrackLostClicked()
    {
        NoTrackIDLabel.SetActive(false);
        OnNextQuestionEvent();
        RefreshScoreText(GameData.Score - HangmanCompletePoint[0]);
        // A lost last track has already finished the category, so its end label shows.
        if (_isQuizFinished)
        {
            OnNextQuestionClicked();
            return;
        }
        RefreshQuestionInfo();
        LoadNextAudio();

        if (_isOnSkippedQuestion)
        {
            _correctCount = QuestionDB.Question.Count - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);
            ProgressText.text = _correctCount + "/" + QuestionDB.Question.Count;
        }
        else
        {
            _correctCount = _questionIndex + 1 - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);
            ProgressText.text = _correctCount + "/" + QuestionDB.Question.Count;
        }
    }

    /// <summary>
    /// Every subscription here is removed in OnDisable, so a disabled or destroyed manager receives
    /// no events.
    /// </summary>
    void OnEnable()
    {
        OnQuestionFinished += NextQuestion;
        OnQuestionFinishedPerfect += NextQuestion;
        AudioManager.OnAudioFailedToLoad += StopLoading;
        JSONDecoder.OnJSONFailedToLoad += StopLoading;
        JSONDecoder.OnTrackIDNotExist += StopLoadingTrackID;
        CategoryButton.OnCategoryLoaded += FinishedLoadingCategory;
    }

    void OnDisable()
    {
        OnQuestionFinished -= NextQuestion;
        OnQuestionFinishedPerfect -= NextQuestion;
        AudioManager.OnAudioFailedToLoad -= StopLoading;
        JSONDecoder.OnJSONFailedToLoad -= StopLoading;
        JSONDecoder.OnTrackIDNotExist -= StopLoadingTrackID;
        CategoryButton.OnCategoryLoaded -= FinishedLoadingCategory;
    }

    /// <summary>
    /// Opens the link only when ITunesInfoManager has a non-empty URL.
    /// </summary>
    void OnITunesInfoClicked()
    {
        if (ITunesInfoManager.Instance.ITunesInfoUrl != string.Empty)
        {
            Application.OpenURL(ITunesInfoManager.Instance.ITunesInfoUrl);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Shared handler for both question-finished events. It passes whether the question had no
    /// wrong guesses.
    /// </summary>
    void NextQuestion()
    {
        Debug.LogWarning("Show Complete Animation");
        AnimationManager.Instance.EnterCompleteAnimation(_wrongCount <= 0);
    }

    /// <summary>
    /// Moves to the prepared question once the player presses Next. It shows the end label if the
    /// category is finished, or passes over a question with no track id. It waits through
    /// WaitUntilAudioLoaded, which calls back here, while a track is loading or has failed.
    /// Otherwise it shows the question that was already prepared.
    /// </summary>
    void OnNextQuestionClicked()
    {
        Debug.LogWarning("Hide Complete Animation");
        AnimationManager.Instance.ExitCompleteAnimation();

        if (!_isQuizFinished)
        {
            if (!_nextTrackIDInvalid)
            {
                if (!AudioManager.IsLoadingAudio && !_nextTrackLoadFailed)
                {
                    NextQuestionLabel.SetActive(false);
                    // After a skip the index has not moved yet. A correct answer has already
                    // advanced it in its own handler.
                    if (_isUsingSkip)
                    {
                        _questionIndex++;
                    }

                    Debug.Log("Skipped count: " + SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex));
                    // In the main pass progress is index + 1 minus skipped entries: index 4 with
                    // one skip gives 5 - 1 = 4. In the skip queue it is total minus remaining
                    // skips.
                    if (_isOnSkippedQuestion)
                    {
                        _correctCount = QuestionDB.Question.Count - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);
                        ProgressText.text = _correctCount + "/" + QuestionDB.Question.Count;
                    }
                    else
                    {
                        _correctCount = _questionIndex + 1 - SaveLoadHangman.GetSkippedQuestionDataCount(_currentCategoryIndex);
                        ProgressText.text = _correctCount + "/" + QuestionDB.Question.Count;
                    }
                    Debug.Log("On Next Question Clicked");
                    _isLoadData = false;
                    OnNextQuestionEvent();
                    // Sets the score text directly, without animation or saving.
                    RefreshScoreText(true, GameData.Score);
                    LoadNextAudio();
                    // Only a skip still needs the next question prepared here. A correct answer
                    // prepared it already.
                    if (_isUsingSkip)
                    {
                        GetQuestionInfo();
                        _isUsingSkip = false;
                    }
                    RefreshQuestionInfo();
                }
                else
                {
                    StartCoroutine(WaitUntilAudioLoaded());
                }
            }
            else
            {
                AnimationManager.Instance.EnterTrackLostLabel();
                _nextTrackIDInvalid = false;
                _isLoadData = false;
                GameData.Score += HangmanCompletePoint[0];
                GameData.TotalScore += HangmanCompletePoint[0];
                if (_isUsingSkip)
                {
                    _questionIndex += 2;
                    _isUsingSkip = false;
                }
                else
                {
                    _questionIndex++;
                }

                GetQuestionInfo();
            }
        }
        else
        {
            // With fewer perfect questions than questions, the normal completion label and sound
            // are used; otherwise the perfect ones.
            if (_perfectCount < QuestionDB.Question.Count)
            {
                AudioManager.Instance.PlayCategoryComplete();
                CompleteLabel.SetActive(true);
            }
            else
            {
                AudioManager.Instance.PlayPerfectCategoryComplete();
                PerfectLabel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the loading screen and, after 0.2 seconds, retries the current track if the last audio
    /// or JSON load failed. It then waits each frame while audio is loading or JSON has failed. If
    /// the player reaches the category menu or another copy finishes first, it stops; otherwise it
    /// clears the failure flags and calls OnNextQuestionClicked.
    /// </summary>
    IEnumerator WaitUntilAudioLoaded()
    {
        _isWaitingForAudioToLoad = false;
        LoadingScreen.SetActive(true);
        bool isBackToMainMenu = false;
        yield return new WaitForSeconds(0.2f);
        _isWaitingForAudioToLoad = true;
        if (AudioManager.Instance.IsAudioFailedToLoad || JSONDecoder.Instance.IsJSONFailedToLoad)
        {
            Debug.Log("Loading again");
            LoadCurrentAudio();
            _isOnLoadingNextTrack = true;
        }

        // Once the category menu is seen, a JSON failure alone no longer keeps the loop going.
        while ((AudioManager.IsLoadingAudio || (JSONDecoder.Instance.IsJSONFailedToLoad && !isBackToMainMenu)) && _isWaitingForAudioToLoad)
        {
            if (CanvasCategory.activeInHierarchy)
            {
                isBackToMainMenu = true;
            }
            yield return null;
        }

        if (isBackToMainMenu || !_isWaitingForAudioToLoad)
        {
            yield break;
        }

        _nextTrackLoadFailed = false;
        _isOnLoadingNextTrack = false;
        _isWaitingForAudioToLoad = false;
        LoadingScreen.SetActive(false);
        CanvasLanraTo.SetActive(true);
        OnNextQuestionClicked();
    }

    /// <summary>
    /// Reveals every place in the answer where any of the given characters appears. The array can
    /// hold more than one form of a letter. Each match sets indexChecker to its position + 1 so the
    /// next search starts after it. Finding no match counts as a wrong guess.
    /// </summary>
    public void OnAlphabetClicked(char[] alphabet, int alphabetIndex)
    {
        int currentIndex = 0;
        int indexChecker = 0;
        bool isCorrect = false;
        _pressedLetter[alphabetIndex] = true;

        while (_currentAnswer.IndexOfAny(alphabet, indexChecker) >= 0)
        {
            isCorrect = true;

            indexChecker = (_currentAnswer.IndexOfAny(alphabet, indexChecker)) + 1;

            _isLetterFilled[indexChecker - 1] = true;
            // A position in the first row maps to the same box. Later positions shift by 10 -
            // first row length - 1: with a first row "ABCD", the letter at position 5 opens box 5
            // + 5 = 10, the first box of row two.
            if (indexChecker - 1 < _wordInLine[0].Length)
            {
                AnimationManager.Instance.FlipOpenAnswerCard(indexChecker - 1);
            }
            else
            {
                AnimationManager.Instance.FlipOpenAnswerCard((indexChecker - 1) + (10 - _wordInLine[0].Length - 1));
            }
        }

        if (!isCorrect)
        {
            HandleAnswerWrongHangman();
        }
        else
        {
            RefreshAnswerText();
            HandleAnswerCorrectHangman();
        }
    }

    /// <summary>
    /// Splits the answer into rows of at most ten characters. Up to 10 characters stay on one row,
    /// and 11 to 20 are word-wrapped greedily at spaces. Longer answers leave the list empty.
    /// Example: "ABCD EFG HIJKL" becomes "ABCD EFG" and "HIJKL".
    /// </summary>
    private void SetupAnswersLine(string answerString)
    {
        _wordInLine.Clear();

        if (answerString.Length <= 20)
        {
            if (answerString.Length <= 10)
            {
                _wordInLine.Add(answerString);
                Debug.Log("Word in line: " + _wordInLine[0]);
            }
            else
            {
                int lineCounter = 0;
                int wordCounter = 0;
                string[] splitString = answerString.Split(new string[] { " " }, StringSplitOptions.None);

                _wordInLine.Add(string.Empty);
                do
                {
                    // While a following word exists, both words are taken together if their
                    // lengths plus one fit in ten; otherwise only the current word is taken.
                    if (wordCounter + 1 < splitString.Length)
                    {
                        if (_wordInLine[lineCounter].Length + splitString[wordCounter].Length + splitString[wordCounter + 1].Length + 1 <= 10)
                        {
                            _wordInLine[lineCounter] += splitString[wordCounter] + " " + splitString[wordCounter + 1] + " ";
                            wordCounter += 2;
                        }
                        else
                        {
                            _wordInLine[lineCounter] += splitString[wordCounter] + " ";
                            wordCounter++;
                        }

                        if (wordCounter < splitString.Length)
                        {
                            // A word that fills the row to exactly ten ends it without a trailing
                            // space, and a new row starts.
                            if (_wordInLine[lineCounter].Length + splitString[wordCounter].Length == 10)
                            {
                                _wordInLine[lineCounter] += splitString[wordCounter];
                                wordCounter++;
                                _wordInLine.Add(string.Empty);
                                lineCounter++;
                            }
                            else if (_wordInLine[lineCounter].Length + splitString[wordCounter].Length + 1 > 10)
                            {
                                if (_wordInLine[lineCounter][_wordInLine[lineCounter].Length - 1] == ' ')
                                {
                                    _wordInLine[lineCounter] = _wordInLine[lineCounter].Substring(0, _wordInLine[lineCounter].Length - 1);
                                }
                                _wordInLine.Add(string.Empty);
                                lineCounter++;
                            }
                        }
                        else
                        {
                            // The last word has been placed, so the trailing space is trimmed.
                            if (_wordInLine[lineCounter][_wordInLine[lineCounter].Length - 1] == ' ')
                            {
                                _wordInLine[lineCounter] = _wordInLine[lineCounter].Substring(0, _wordInLine[lineCounter].Length - 1);
                            }
                        }
                    }
                    else
                    {
                        // The last remaining word is appended without a space.
                        _wordInLine[lineCounter] += splitString[wordCounter];
                        wordCounter++;
                    }
                } while (wordCounter < splitString.Length);

                for (int i = 0; i < _wordInLine.Count; i++)
                {
                    Debug.Log("Word in line" + (i + 1) + ": " + _wordInLine[i]);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the boxes from the current lists without rebuilding the layout.
    /// </summary>
    private void RefreshAnswerText()
    {
        RefreshAnswerText(null, false);
    }

    /// <summary>
    /// When called for a loaded or skipped question, it first rebuilds the rows, box positions and
    /// visibility from the restored letters. In every case it then writes each filled letter into
    /// its box and disables the keys already pressed.
    /// </summary>
    private void RefreshAnswerText(string answerString, bool isFromLoad)
    {
        int extraLine = 0;

        if (isFromLoad)
        {
            AnswersLineParent.SetActive(true);
            SetupAnswersLine(answerString);
            for (int lineCounter = 0; lineCounter < _wordInLine.Count; lineCounter++)
            {
                if (lineCounter > 0)
                {
                    _answerLetter.Add(' ');
                    _isLetterFilled.Add(true);
                }
                _currentAnswerBoxLocation = CenterAnswerLine.localPosition;
                // Rows are centred: start x = centre - (width * length / 2 - width / 2). With
                // width 50 and four letters, boxes sit at -75, -25, 25 and 75 around the centre.
                _currentAnswerBoxLocation = new Vector3(_currentAnswerBoxLocation.x - ((_answerBoxWidth * _wordInLine[lineCounter].Length / 2) - (_answerBoxWidth / 2)),
                        _currentAnswerBoxLocation.y - (lineCounter * _answerBoxHeight), _currentAnswerBoxLocation.z);
                for (int column = 0; column < _wordInLine[lineCounter].Length; column++)
                {
                    if (lineCounter == 0)
                    {
                        if (_answerLetter[column] == ' ')
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = false;
                        }
                        else
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = true;
                        }
                    }
                    else
                    {
                        // In the second row, answer positions start after the first row and its
                        // separating space, hence the offset of the first row's length + 1.
                        if (_answerLetter[column + (_wordInLine[lineCounter - 1].Length + 1)] == ' ')
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = false;
                        }
                        else
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = true;
                        }
                    }
                    _answerBoxLocation[column + (lineCounter * 10)] = _currentAnswerBoxLocation;
                    AnswersLine[column + (lineCounter * 10)].localPosition = _currentAnswerBoxLocation;
                    AnswersLineText[column + (lineCounter * 10)].text = string.Empty;
                    _currentAnswerBoxLocation = new Vector3(_currentAnswerBoxLocation.x + _answerBoxWidth, _currentAnswerBoxLocation.y, _currentAnswerBoxLocation.z);
                }
            }
        }
        // extraLine turns 1 after the last character of the first row, and the clamp keeps it
        // there. With a first row of length 4, positions 0 to 3 map directly, and position 5 maps
        // to box 5 + 5 = 10.
        extraLine = 0;
        for (int i = 0; i < _answerLetter.Count; i++)
        {
            if (_isLetterFilled[i])
            {
                if (_answerLetter[i] != ' ')
                {
                    if (i < _wordInLine[0].Length)
                    {
                        AnswersLineText[i].text = string.Empty + _answerLetter[i];
                    }
                    else
                    {
                        AnswersLineText[i + (extraLine * (10 - _wordInLine[0].Length - 1))].text = string.Empty + _answerLetter[i];
                    }
                }
            }
            else
            {
                if (i < _wordInLine[0].Length)
                {
                    AnswersLineText[i].text = string.Empty;
                }
                else
                {
                    AnswersLineText[i + (extraLine * (10 - _wordInLine[0].Length - 1))].text = string.Empty;
                }
            }
            if (i == _wordInLine[extraLine].Length - 1)
            {
                if (extraLine < 1)
                {
                    extraLine++;
                }
            }
        }

        // Each pressed key is disabled once its letter is known.
        for (int i = 0; i < _pressedLetter.Length; i++)
        {
            if (_pressedLetter[i])
            {
                StartCoroutine(WaitForLetterAssignment(i));
            }
        }
    }

    /// <summary>
    /// Keys may not have their letters yet, so this waits frame by frame for a nonzero Alphabet. It
    /// then disables the key, marking it correct if the letter or its lower-case form is in the
    /// answer.
    /// </summary>
    IEnumerator WaitForLetterAssignment(int index)
    {
        while (KeyboardKey[index].Alphabet == (char)0)
        {
            yield return null;
        }

        bool isCorrect = false;
        if (_answerLetter.IndexOf(KeyboardKey[index].Alphabet) >= 0 || _answerLetter.IndexOf(char.ToLower(KeyboardKey[index].Alphabet)) >= 0)
        {
            isCorrect = true;
        }
        KeyboardKey[index].SetInteractable(false, isCorrect);
    }

    /// <summary>
    /// Builds the one-line answer text: an underscore for each letter to guess and the character
    /// itself otherwise, each followed by a space, with the last space cut. If letters are allowed
    /// and '1' is not, "AB1" becomes "_ _ 1".
    /// </summary>
    private void SetAnswerText(char[] newAnswer)
    {
        AnswerText.text = string.Empty;
        _answerLetter.Clear();
        _isLetterFilled.Clear();

        for (int i = 0; i < newAnswer.Length; i++)
        {
            if (AllowedLetter.IndexOf(char.ToLower(newAnswer[i])) >= 0)
            {
                _answerLetter.Add(newAnswer[i]);
                _isLetterFilled.Add(false);
                AnswerText.text += "_ ";
            }
            else
            {
                _answerLetter.Add(newAnswer[i]);
                _isLetterFilled.Add(true);
                AnswerText.text += newAnswer[i] + " ";
            }
        }

        AnswerText.text = AnswerText.text.Substring(0, AnswerText.text.Length - 1);
    }

    /// <summary>
    /// Builds the letter lists, box visibility and box positions for a fresh hangman question from
    /// its row split. Box texts are left for RefreshQuestionInfo to clear.
    /// </summary>
    private void SetAnswerText(string answerString, char[] newAnswer)
    {
        _answerLetter.Clear();
        _isLetterFilled.Clear();

        SetupAnswersLine(answerString);
        int answerIndex = 0;
        for (int lineCounter = 0; lineCounter < _wordInLine.Count; lineCounter++)
        {
            if (lineCounter > 0)
            {
                // The space between rows is consumed from the answer and stored as a filled ' ',
                // keeping the lists aligned with the answer string.
                answerIndex++;
                _answerLetter.Add(' ');
                _isLetterFilled.Add(true);
            }
            _currentAnswerBoxLocation = CenterAnswerLine.localPosition;
            _currentAnswerBoxLocation = new Vector3(_currentAnswerBoxLocation.x - (_answerBoxWidth * _wordInLine[lineCounter].Length / 2 - _answerBoxWidth / 2),
                    _currentAnswerBoxLocation.y - (lineCounter * _answerBoxHeight), _currentAnswerBoxLocation.z);

            for (int column = 0; column < _wordInLine[lineCounter].Length; column++)
            {
                // The bound stops at the end of the answer.
                if (answerIndex < newAnswer.Length)
                {
                    if (AllowedLetter.IndexOf(char.ToLower(newAnswer[answerIndex])) >= 0)
                    {
                        _answerLetter.Add(newAnswer[answerIndex]);
                        _isLetterFilled.Add(false);
                        _usedAnswerBox[column + (lineCounter * 10)] = true;
                    }
                    else
                    {
                        _answerLetter.Add(newAnswer[answerIndex]);
                        _isLetterFilled.Add(true);
                        if (newAnswer[answerIndex] == ' ')
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = false;
                        }
                        else
                        {
                            _usedAnswerBox[column + (lineCounter * 10)] = true;
                        }
                    }
                    _answerBoxLocation[column + (lineCounter * 10)] = _currentAnswerBoxLocation;
                    _currentAnswerBoxLocation = new Vector3(_currentAnswerBoxLocation.x + _answerBoxWidth, _currentAnswerBoxLocation.y, _currentAnswerBoxLocation.z);
                    answerIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Prepares the question at _questionIndex without showing it. It resets box use, clears keys
    /// for fresh questions, loads the next skipped entry when in skip mode, and builds hangman
    /// letters either fresh or from saved state. Past the last question it finishes the quiz when
    /// no skips remain, or otherwise starts the skip pass and prepares its first entry.
    /// </summary>
    private void GetQuestionInfo()
    {
        if (_questionIndex < QuestionDB.Question.Count)
        {

            //Set Answers Line inactive first.
            for (int i = 0; i < _usedAnswerBox.Length; i++)
            {
                _usedAnswerBox[i] = false;
            }

            // Loaded and skipped questions keep their pressed keys.
            if (!_isLoadData && !_isOnSkippedQuestion)
            {
                for (int i = 0; i < _pressedLetter.Length; i++)
                {
                    _pressedLetter[i] = false;
                }
            }

            if (SaveLoadHangman.IsSkippedQuestionExist(_currentCategoryIndex) && _isOnSkippedQuestion && !_isRepeatingCategory)
            {
                Debug.Log("Get Skipped Data");
                GetSkippedData();
            }
            else
            {
                _isRepeatingCategory = false;
            }

            Debug.Log("Answer: " + QuestionDB.CorrectAnswer[_questionIndex]);
            _currentAnswer = QuestionDB.CorrectAnswer[_questionIndex];
            if (QuestionDB.Gameplay[_questionIndex] == "hangman")
            {
                CurrentGameplay = CurrentGameplayType.Hangman;
                if (!_isLoadData && !_isOnSkippedQuestion)
                {
                    Debug.Log("Not load");
                    char[] answerChar = _currentAnswer.ToCharArray(0, _currentAnswer.Length);
                    SetAnswerText(_currentAnswer, answerChar);
                }
                else
                {
                    Debug.Log("Load: " + _isLoadData + ", Skip: " + _isOnSkippedQuestion);
                    RefreshAnswerText(_currentAnswer, true);
                }
            }
            else if (QuestionDB.Gameplay[_questionIndex] == "multipleChoice")
            {
                CurrentGameplay = CurrentGameplayType.MultipleChoice;
            }
        }
        else
        {
            if (!SaveLoadHangman.IsSkippedQuestionExist(_currentCategoryIndex))
            {
                HandleQuizFinished();
            }
            else
            {
                _isRepeatingCategory = true;
                GetSkippedData();
                GetQuestionInfo();
            }
        }
    }

    /// <summary>
    /// Shows the prepared question: plays its track, sets the question text and progress, then
    /// shows the hangman boxes or fills the multiple-choice buttons. It relies on GetQuestionInfo
    /// having set the layout for this index.
    /// </summary>
    private void RefreshQuestionInfo()
    {
        CheckCompletionStar();
        AudioManager.Instance.PlayQuizPlayer(_questionIndex);
        Debug.Log("Question Index: " + _questionIndex);
        QuestionText.text = QuestionDB.Question[_questionIndex];
        ProgressText.text = _correctCount + "/" + QuestionDB.Question.Count;

        if (QuestionDB.Gameplay[_questionIndex] == "hangman")
        {
            EnterHangman();

            for (int i = 0; i < _usedAnswerBox.Length; i++)
            {
                if (_usedAnswerBox[i])
                {
                    AnswersLine[i].gameObject.SetActive(true);
                    AnswersLine[i].localPosition = _answerBoxLocation[i];
                    // Restored questions keep the letters RefreshAnswerText has already written.
                    if (!_isLoadData && !_isOnSkippedQuestion)
                    {
                        AnswersLineText[i].text = string.Empty;
                    }
                }
                else
                {
                    AnswersLine[i].gameObject.SetActive(false);
                }
            }

            // A question back from the skip queue was prepared before Next reset the keys, so its
            // pressed keys are disabled again here.
            if (_isOnSkippedQuestion)
            {
                RefreshAnswerText();
            }
        }
        else if (QuestionDB.Gameplay[_questionIndex] == "multipleChoice")
        {
            EnterMultipleChoice();

            // Shuffles the options by drawing indexes until an unused one appears. Index 0 puts
            // the correct answer on the button, and any other index r uses wrong answer r - 1.
            // There must be no more buttons than one plus the wrong answers.
            int randSelector = 0;
            bool[] isAnswerRand = new bool[AnswerButtonUI.Length];
            for (int i = 0; i < isAnswerRand.Length; i++)
            {
                isAnswerRand[i] = false;
            }

            for (int i = 0; i < AnswerButtonUI.Length; i++)
            {
                do
                {
                    randSelector = UnityEngine.Random.Range(0, AnswerButtonUI.Length);
                } while (isAnswerRand[randSelector]);

                isAnswerRand[randSelector] = true;

                if (randSelector == 0)
                {
                    AnswerButtonUI[i].ChangeButtonInfo(QuestionDB.CorrectAnswer[_questionIndex], true, (randSelector));
                }
                else
                {
                    AnswerButtonUI[i].ChangeButtonInfo(QuestionDB.Answer[_questionIndex][randSelector - 1], false, (randSelector));
                }
            }

            // For a restored question, wrong options tried before are marked through
            // OnAnswerWrong, and the correct option is made interactable again.
            if (_isLoadData || _isOnSkippedQuestion)
            {
                for (int i = 0; i < AnswerButtonUI.Length; i++)
                {
                    if (AnswerButtonUI[i].AnswerButtonIndex > 0)
                    {
                        if (_pressedAnswerButton[AnswerButtonUI[i].AnswerButtonIndex - 1])
                        {
                            AnswerButtonUI[i].OnAnswerWrong();
                        }
                    }
                    else
                    {
                        AnswerButtonUI[i].ResetInteractable();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Hides the choice buttons and every box, then shows the box parent and keyboard.
    /// RefreshQuestionInfo activates only the boxes in use afterwards.
    /// </summary>
    private void EnterHangman()
    {
        CurrentGameplay = CurrentGameplayType.Hangman;

        for (int i = 0; i < AnswerButtonUI.Length; i++)
        {
            AnswerButtonUI[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < AnswersLine.Length; i++)
        {
            AnswersLine[i].gameObject.SetActive(false);
        }
        AnswersLineParent.SetActive(true);

        AnimationManager.Instance.EnterKeyboardLabel();
    }

    /// <summary>
    /// The reverse of EnterHangman: the choice buttons are shown, and the boxes and keyboard are
    /// hidden.
    /// </summary>
    private void EnterMultipleChoice()
    {
        CurrentGameplay = CurrentGameplayType.MultipleChoice;

        for (int i = 0; i < AnswerButtonUI.Length; i++)
        {
            AnswerButtonUI[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < AnswersLine.Length; i++)
        {
            AnswersLine[i].gameObject.SetActive(false);
        }
        AnswersLineParent.SetActive(false);

        AnimationManager.Instance.ExitKeyboardLabel();
    }

    #region On Clicked Methods

    public void ShowNotification(string notification)
    {
        NotificationText.text = notification;
        NotificationScreen.SetActive(true);
    }

    /// <summary>
    /// Animates from the given value and saves both scores.
    /// </summary>
    public void RefreshScoreText(long initial)
    {
        RefreshScoreText(false, initial);
    }

    /// <summary>
    /// Called with false, it animates from initial and writes score and total to ObscuredPrefs.
    /// Called with true, it only sets the text.
    /// </summary>
    public void RefreshScoreText(bool isFromNextQuestion, long initial)
    {
        if (!isFromNextQuestion)
        {
            StartCoroutine(AnimateRefreshScore(initial));
            ObscuredPrefs.SetLong(PlayerData.POINT_COUNT_KEY, GameData.Score);
            ObscuredPrefs.SetLong(PlayerData.TOTAL_SCORE_KEY, GameData.TotalScore);
        }
        else
        {
            ScoreText.text = string.Empty + GameData.Score;
        }
    }

    /// <summary>
    /// Counts the shown score toward GameData.Score in about half a second: speed is the difference
    /// divided by 0.5 per second, so 100 to 150 moves at 100 per second. The clamp makes the last
    /// frame land exactly on the score, which ends the loop. Equal values skip the loop.
    /// </summary>
    IEnumerator AnimateRefreshScore(long initial)
    {
        float shownScore = initial;
        if (shownScore < GameData.Score)
        {
            float speed = (GameData.Score - initial) / 0.5f;
            while (shownScore != GameData.Score)
            {
                AnimationManager.Instance.EnterScoreAnimation();
                shownScore = Mathf.Clamp(shownScore + (Time.deltaTime * speed), initial, GameData.Score);
                ScoreText.text = string.Empty + (int)shownScore;
                yield return null;
            }
        }
        else
        {
            float speed = (initial - GameData.Score) / 0.5f;
            while (shownScore != GameData.Score)
            {
                shownScore = Mathf.Clamp(shownScore - (Time.deltaTime * speed), GameData.Score, initial);
                ScoreText.text = string.Empty + (int)shownScore;
                yield return null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns an index from 0 to Count - 1, since the integer Range excludes its upper bound.
    /// </summary>
    private int GetRandomQuestionIndex()
    {
        return UnityEngine.Random.Range(0, QuestionDB.Question.Count);
    }

    /// <summary>
    /// Records the medallion, only ever raising the stored status. All perfect gives 4, at least
    /// half perfect gives 3 (integer half, so 7 questions need 3), and anything less gives 2.
    /// Achievement counters grow only when a tier is newly reached: a category already at 3 that
    /// finishes perfect adds only a perfect count.
    /// </summary>
    private void HandleQuizFinished()
    {
        AnalyticsSender.SendCompletionData(_currentCategoryName, _currentCategoryIndex);
        int completedStatus = SaveLoadHangman.GetCompletedCategoryStatus(_currentCategoryIndex);
        if (_perfectCount >= QuestionDB.Question.Count)
        {
            //All Correct and Perfect
            if (completedStatus < 4)
            {
                if (completedStatus < 2)
                {
                    CheckAchievement(false);
                    CheckAchievement(true);
                }
                else
                {
                    CheckAchievement(true);
                }
                SaveLoadHangman.SaveCompletedCategory(_currentCategoryIndex, 4);//Medallion 3
                Debug.Log("Medallion 3");
            }
        }
        else if (_perfectCount >= (QuestionDB.Question.Count / 2))
        {
            if (completedStatus < 3)
            {
                if (completedStatus < 2)
                {
                    CheckAchievement(false);
                }
                SaveLoadHangman.SaveCompletedCategory(_currentCategoryIndex, 3);//Medallion 2
                Debug.Log("Medallion 2");
            }
        }
        else
        {
            if (completedStatus < 2)
            {
                SaveLoadHangman.SaveCompletedCategory(_currentCategoryIndex, 2);//Medallion 1
                Debug.Log("Medallion 1");
                CheckAchievement(false);
            }
        }


        // A finished category's saved progress is deleted so the next start begins fresh.
        if (_isUsingLoadData)
        {
            _isUsingLoadData = false;
            SaveLoadHangman.ResetDataOnIndex(_currentCategoryIndex);
        }

        OnQuizFinished();
        _isQuizStarted = false;
        _isOnSkippedQuestion = false;
        _isRepeatingCategory = false;
        AudioManager.Instance.StopQuizPlayer();
        for (int i = 0; i < CompletedCategoryText.Length; i++)
        {
            CompletedCategoryText[i].text = _currentCategoryName.ToUpper();
        }
        // Set last. SaveData then refuses to save, and OnNextQuestionClicked shows the end label.
        _isQuizFinished = true;
    }

    /// <summary>
    /// Increments and stores the perfect or completion counter, and reports the matching
    /// achievement through Unity's Social API when the counter is exactly 1, 3, 5 or 10.
    /// </summary>
    private void CheckAchievement(bool isCategoryPerfect)
    {
        if (isCategoryPerfect)
        {
            GameData.TotalPerfect++;
            ObscuredPrefs.SetInt(PlayerData.ACHIEVEMENT_PERFECT, GameData.TotalPerfect);
            if (GameData.TotalPerfect == 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_1", 100.0f, AchievementReport);
            }
            else if (GameData.TotalPerfect == 3)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_3", 100.0f, AchievementReport);
            }
            else if (GameData.TotalPerfect == 5)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_5", 100.0f, AchievementReport);
            }
            else if (GameData.TotalPerfect == 10)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_10", 100.0f, AchievementReport);
            }
        }
        else
        {
            GameData.TotalComplete++;
            ObscuredPrefs.SetInt(PlayerData.ACHIEVEMENT_COMPLETE, GameData.TotalComplete);
            if (GameData.TotalComplete == 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_1", 100.0f, AchievementReport);
            }
            else if (GameData.TotalComplete == 3)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_3", 100.0f, AchievementReport);
            }
            else if (GameData.TotalComplete == 5)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_5", 100.0f, AchievementReport);
            }
            else if (GameData.TotalComplete == 10)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_10", 100.0f, AchievementReport);
            }
        }
    }

    private void AchievementReport(bool success)
    {
    }

    /// <summary>
    /// Leaves the stars unchanged when the array is null or empty or contains any null entry.
    /// </summary>
    private void CheckCompletionStar()
    {
        if (CompletionStar == null)
        {
            return;
        }

        if (CompletionStar.Length > 0)
        {
            for (int i = 0; i < CompletionStar.Length; i++)
            {
                if (CompletionStar[i] == null)
                {
                    return;
                }
            }
        }
        else
        {
            return;
        }



        if (_wrongCount <= 0)
        {
            for (int i = 0; i < CompletionStar.Length; i++)
            {
                CompletionStar[i].SetActive(true);
            }
        }
        else if (_wrongCount <= 2)
        {
            for (int i = 0; i < CompletionStar.Length; i++)
            {
                if (i < 2)
                {
                    CompletionStar[i].SetActive(true);
                }
                else
                {
                    CompletionStar[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < CompletionStar.Length; i++)
            {
                if (i < 1)
                {
                    CompletionStar[i].SetActive(true);
                }
                else
                {
                    CompletionStar[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Called after a correct letter. Only when no letter is left unfilled does it score the
    /// question by wrong-guess tier, animate the score from its pre-award value and fire the
    /// finished event; a partial match only plays sounds.
    /// </summary>
    public void HandleAnswerCorrectHangman()
    {
        OnAnswerCorrectEvent();
        if (_isLetterFilled.IndexOf(false) < 0)
        {
            ITunesInfoManager.Instance.UpdateITunesInfo(_questionIndex);
            //Answer Correct

            AudioManager.Instance.ForcePlayCelebration();

            if (_wrongCount <= 0)
            {
                AudioManager.Instance.PlayPerfectAudio();
                GameData.Score += HangmanCompletePoint[0];
                GameData.TotalScore += HangmanCompletePoint[0];
                RefreshScoreText(GameData.Score - HangmanCompletePoint[0]);
                _perfectCount++;
                OnQuestionFinishedPerfect();
            }
            else if (_wrongCount <= 2)
            {
                AudioManager.Instance.PlayNotPerfectAudio();
                GameData.Score += HangmanCompletePoint[1];
                GameData.TotalScore += HangmanCompletePoint[1];
                RefreshScoreText(GameData.Score - HangmanCompletePoint[1]);
                OnQuestionFinished();
            }
            else
            {
                AudioManager.Instance.PlayNotPerfectAudio();
                GameData.Score += HangmanCompletePoint[2];
                GameData.TotalScore += HangmanCompletePoint[2];
                RefreshScoreText(GameData.Score - HangmanCompletePoint[2]);
                OnQuestionFinished();
            }
            AnimationManager.Instance.ExitPowerUpEffect(2);
            // Resets state and prepares the next question now; it is shown after Next. A question
            // from the skip queue moves past the end, where the next skipped one or the end is taken.
            _isLoadData = false;
            _wrongCount = 0;
            _questionIndex = _isOnSkippedQuestion ? QuestionDB.Question.Count : _questionIndex + 1;
            GetQuestionInfo();
        }
        else
        {
            AudioManager.Instance.PlayCorrectAudio();
            AudioManager.Instance.PlayCelebration();
        }
    }

    /// <summary>
    /// A correct choice always finishes the question, so it scores by tier at once, then resets and
    /// prepares the next question just as the hangman path does.
    /// </summary>
    public void HandleAnswerCorrectChoice()
    {
        OnAnswerCorrectChoiceEvent();
        AudioManager.Instance.ForcePlayCelebration();
        ITunesInfoManager.Instance.UpdateITunesInfo(_questionIndex);
        if (_wrongCount <= 0)
        {
            AudioManager.Instance.PlayPerfectAudio();
            GameData.Score += ChoiceCompletePoint[0];
            GameData.TotalScore += ChoiceCompletePoint[0];
            RefreshScoreText(GameData.Score - ChoiceCompletePoint[0]);
            OnQuestionFinishedPerfect();
            _perfectCount++;
        }
        else if (_wrongCount <= 2)
        {
            AudioManager.Instance.PlayNotPerfectAudio();
            GameData.Score += ChoiceCompletePoint[1];
            GameData.TotalScore += ChoiceCompletePoint[1];
            RefreshScoreText(GameData.Score - ChoiceCompletePoint[1]);
            OnQuestionFinished();
        }
        else
        {
            AudioManager.Instance.PlayNotPerfectAudio();
            GameData.Score += ChoiceCompletePoint[2];
            GameData.TotalScore += ChoiceCompletePoint[2];
            RefreshScoreText(GameData.Score - ChoiceCompletePoint[2]);
            OnQuestionFinished();
        }
        AnimationManager.Instance.ExitPowerUpEffect(2);
        _isLoadData = false;
        _wrongCount = 0;
        _questionIndex = _isOnSkippedQuestion ? QuestionDB.Question.Count : _questionIndex + 1;
        GetQuestionInfo();
    }

    /// <summary>
    /// Sounds and OnAnswerWrongEvent always fire. The wrong count, label and stars change only when
    /// no power-up is active.
    /// </summary>
    public void HandleAnswerWrongHangman()
    {
        AudioManager.Instance.PlayWrongAudio();
        AudioManager.Instance.PlayBoo();

        if (!PowerUpManager.IsUsingPowerUp)
        {
            _wrongCount++;
            AnimationManager.Instance.EnterWrongLabel();
            CheckCompletionStar();
        }
        OnAnswerWrongEvent();
    }

    public void HandleAnswerWrongChoice()
    {
        AudioManager.Instance.PlayWrongAudio();
        AudioManager.Instance.PlayBoo();
        if (!PowerUpManager.IsUsingPowerUp)
        {
            _wrongCount++;
            AnimationManager.Instance.EnterWrongLabel();
            CheckCompletionStar();
        }

        OnAnswerWrongChoiceEvent();
    }

    public string GetCurentCategory()
    {
        return _currentCategoryName;
    }

    public int GetQuestionIndex()
    {
        return _questionIndex;
    }

    public string GetCurentAnswer()
    {
        return _currentAnswer;
    }

    /// <summary>
    /// Returns the list itself, so callers see later changes and their own changes show here.
    /// </summary>
    public List<bool> GetFilledAnswer()
    {
        return _isLetterFilled;
    }

    public bool[] GetPressedLetter()
    {
        return _pressedLetter;
    }

    /// <summary>
    /// Replaces the array. It must keep one entry per keyboard key, since presses index it
    /// directly.
    /// </summary>
    public void SetPressedLetter(bool[] newPressedLetter)
    {
        _pressedLetter = newPressedLetter;
    }

    /// <summary>
    /// Zeroes both scores, animates the text down from the old score, saves the zeros through
    /// RefreshScoreText and clears all saved quiz data.
    /// </summary>
    public void ResetSaveData()
    {
        long orignalScore = GameData.Score;
        GameData.Score = 0;
        GameData.TotalScore = 0;
        RefreshScoreText(orignalScore);
        SaveLoadHangman.ClearData();
    }
}
#pragma warning restore CS0612
