/*
 * Keeps three consumable power-ups for a quiz, stores their use counts through ObscuredPrefs and
 * applies them either to a hangman keyboard or to multiple-choice answer buttons, whichever mode
 * QuizManager reports. A power-up button first spends one use through CheckAvailability, and then
 * a mode-specific handler presses wrong keys, removes a wrong choice, shows audience votes or
 * makes the correct answer blink. When a count is empty the button opens a shop bar instead. A
 * tier button there opens a confirmation, confirming calls InAppPurchaseManager, and AddPowerUp
 * credits the purchase and closes the shop. Start caches QuizManager's keys and answer buttons,
 * loads or resets the counts, wires every listener and subscribes to QuizManager's static events,
 * and OnDestroy removes those subscriptions. The events drive the timed suggestion prompts, the
 * speech-bubble reset and the daily reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PowerUpManager : MonoBehaviour 
{
    private static PowerUpManager instance        = null;
    /// <summary>
    /// Lazy singleton. If no instance exists yet, the getter creates a new GameObject and adds the
    /// component to it. Unity runs Awake inside AddComponent on an active object, so instance is
    /// already set by the time it is returned.
    /// </summary>
    public static PowerUpManager Instance { get { if (instance == null) {Debug.Log("Generate new PowerUpManager"); instance = new GameObject("PowerUpManager").AddComponent<PowerUpManager>(); } return instance; } }

    //Montetize
    public static int ShieldCount                               = 0;
    public static bool IsShieldActive                           = false;
    /// <summary>
    /// Set true while a delete handler presses keys or marks a choice wrong, and set back to false
    /// when it finishes. Start also clears it, because static values survive scene loads.
    /// </summary>
    public static bool IsUsingPowerUp                           = false;

    //AskAudience
    public static bool IsDisplayingAskAudience                  = false;

    //Shop
    public static int ShopIndex                                 = 0;

    //DelayedNotification
    public Color GetAllAnswerColor                              = new Color();
    /// <summary>
    /// Hidden in Start when assigned. DisplayPowerUpGet fills NotificationText and shows this label
    /// after a daily reward.
    /// </summary>
    public GameObject NotificationLabel                         = null;
    public Text NotificationText                                = null;

    /// <summary>
    /// Consumed by DailyReward when the curtain opens. It is cleared before the reward is granted,
    /// so each time it is set true yields one random power-up.
    /// </summary>
    [HideInInspector]
    public bool IsGetDailyReward                                = false;

    //Reset
    [HideInInspector]
    public bool IsResetAllPowerUp                               = false;

    /// <summary>
    /// Each button spends one use through CheckAvailability before its effect runs. Start adds the
    /// effect listener and a click-sound listener to each.
    /// </summary>
    [Header("Power Up Button")]
    public Button DeleteKeyButton                               = null;
    public Button AskAudienceButton                             = null;
    public Button GetAllAnswerButton                            = null;

    [Header("Power Up Properties")]
    public int MaxDeletedKey                                    = 0;
    /// <summary>
    /// Floor on interactable answer buttons for the multiple-choice delete. Once the interactable
    /// count is at or below this value, OnDeleteChoiceClicked does nothing and CheckPowerUpStatus
    /// disables the button.
    /// </summary>
    public int MaxDeleteChoice                                  = 0;
    /// <summary>
    /// Hidden in Start and on every next-question event; AnimationManager shows them again when
    /// votes are ready.
    /// </summary>
    public GameObject[] SpeechBubbles                           = null;
    /// <summary>
    /// Indexed 0 to 2 by both DelayedChangeAudienceText overloads, one text per audience vote, so
    /// at least three entries are needed.
    /// </summary>
    public Text[] AudienceTexts                                 = null;

    /// <summary>
    /// Prompt labels picked by RandomizeUsePowerUp in the order delete, get-all-answer, ask
    /// audience. Each label it shows is hidden again 2.5 seconds later.
    /// </summary>
    public GameObject[] UsePowerUpLabel                         = null;
    /// <summary>
    /// Countdown lengths in seconds, since they are reduced by frame time. Entry 0 is the delay
    /// before the first prompt of a question, and entry 1 is the delay between later prompts.
    /// </summary>
    public int[] UsePowerUpDelay                                = null;

    //Text Count
    [Header("Power Up Count Text")]
    public Text DeleteKeyUseCountText                           = null;
    public Text AskAudienceCountText                            = null;
    public Text GetAllAnswerUseCountText                        = null;

    /// <summary>
    /// Fallback for each count when nothing is stored yet under its PlayerData key.
    /// </summary>
    [Header("Default Power Up Count")]
    public int DefaultUseCount                                  = 0;

    /// <summary>
    /// Used only to enable shop tiers: a tier is interactable when the current count plus its
    /// quantity stays at or below this cap.
    /// </summary>
    [Header("Max Power Up Count")]
    public int MaxUseCount                                      = 0;

    /// <summary>
    /// Shown in place of a count once that count is zero or less, by RefreshUseCountText and the
    /// status methods.
    /// </summary>
    [Header("Add Power Up")]
    public GameObject AddDeleteKey                              = null;
    public GameObject AddAskAudience                            = null;
    public GameObject AddGetAllAnswer                           = null;

    //Buy Button
    [Header("Buy Power Up")]
    public Button[] BuyDeleteKeyShop                            = null;
    public Button[] BuyAskAudienceShop                          = null;
    public Button[] BuyGetAllAnswerShop                         = null;

    //Back Button
    [Header("Back Power Up")]
    public Button[] BackButtonShop                              = null;

    //Shop
    [Header("Shop")]
    public GameObject DeleteKeyShop                             = null;
    public GameObject AskAudienceShop                           = null;
    public GameObject GetAllAnswerShop                          = null;

    //Price Text
    public string[] DeleteKeyPrice                             = null;
    public string[] AskAudiencePrice                           = null;
    public string[] GetAllAnswerPrice                          = null;

    /// <summary>
    /// Their text is quoted in the confirmation message, indexed by the same tier as BuyCount.
    /// </summary>
    public Text[] DeleteKeyPriceText                            = null;
    public Text[] AskAudiencePriceText                          = null;
    public Text[] GetAllAnswerPriceText                         = null;

    /// <summary>
    /// ConfirmationText is indexed by power-up category 0 to 2. Every confirm button buys the
    /// category and tier last chosen in OnBuyClicked.
    /// </summary>
    [Header("Confirmation Shop")]
    public Button[] BuyConfirmationButton                       = null;
    public Text[] ConfirmationText                              = null;
    public GameObject DeleteKeyConfirmation                     = null;
    public GameObject AskAudienceConfirmation                   = null;
    public GameObject GetAllAnswerConfirmation                  = null;

    /// <summary>
    /// Live use counts. Each change is written to ObscuredPrefs at once and then the UI is
    /// refreshed.
    /// </summary>
    private int _deleteKeyUseCount                              = 0;
    private int _askAudienceUseCount                            = 0;
    private int _getAllAnswerUseCount                           = 0;

    /// <summary>
    /// Taken from QuizManager in Start. Key index i stands for the character 65 + i ('A' + i), the
    /// same index that pressedLetter uses.
    /// </summary>
    private AlphabetButton[] KeyboardKey                        = null;
    /// <summary>
    /// Button components cached in Start in the same order as QuizManager.AnswerButtonUI, so index
    /// i names the same answer in both arrays.
    /// </summary>
    private Button[] AnswerButtonChoice                         = null;

    //Hangman
	private string answer                                       = null;
	/// <summary>
	/// Per-position flags for the current hangman answer, fetched again from QuizManager before
	/// each use. True means that letter is already revealed.
	/// </summary>
	private List<bool> filledAnswer                             = new List<bool>();
    /// <summary>
    /// Per-key pressed flags, replaced by QuizManager's array whenever a hangman power-up runs.
    /// CheckInteractableKeyboardButtonCount reads whichever array was fetched last.
    /// </summary>
    bool[] pressedLetter                                        = new bool[36];

    //Monetize
    private float _shieldTimeLimit                              = 0f;

    //Show Shop
    private int _powerUpType                                   = 0;

    //Buy Shop
    private int[] BuyCount                                      = new int[]{1, 2, 3, 5, 8};
    /// <summary>
    /// Tier picked in OnBuyClicked. BuyCount maps it to a quantity (tier 3 gives 5 uses), and
    /// OnBuyConfirmClicked maps it to a product number.
    /// </summary>
    private int _buyCountIndex                                  = 0;

    //UsePowerUpDelay
    private float _usePowerUpDelay                              = 0f;

    private void Awake () 
    {
        // Whichever instance wakes last becomes the singleton. OnDestroy clears the reference only
        // while it still points here.
        instance                                                = this;
    }

    /// <summary>
    /// Unsubscribes the question, quiz-start and curtain handlers added in Start, so the static
    /// events do not call into a destroyed object.
    /// </summary>
    private void OnDestroy () 
    {

        QuizManager.OnNextQuestionEvent 						-= DeactiveSpeechBubbles;

        QuizManager.OnQuizStartedWhenAudioLoaded                -= StartHintPowerUp;

        QuizManager.OnQuizStartedWhenAudioLoaded                -= RefreshUseCountText;


        QuizManager.OnNextQuestionEvent                         -= ResetHintPowerUp;

        QuizManager.OnCurtainOpened                             -= DailyReward;

        if (instance == this) 
        {
            instance = null;
        }

    }

    /// <summary>
    /// Runs on each quiz start after audio loads. It arms the first countdown and starts the prompt
    /// loop.
    /// </summary>
    private void StartHintPowerUp()
    {
        _usePowerUpDelay                                        = UsePowerUpDelay[0];
        StartCoroutine(DelayedHintPowerUp());
    }

    /// <summary>
    /// On each next question the countdown restarts from the first delay, so the running loop waits
    /// the full UsePowerUpDelay[0] again before its next prompt.
    /// </summary>
    private void ResetHintPowerUp()
    {
        _usePowerUpDelay                                        = UsePowerUpDelay[0];
    }

    /// <summary>
    /// Suggests an owned power-up at intervals while the quiz screen is up. After a 2-second pause
    /// it counts _usePowerUpDelay down by frame time, shows a prompt at zero and rearms with
    /// UsePowerUpDelay[1]. With delays of 10 and 15, the first prompt comes about 12 seconds after
    /// start and later ones every 15 seconds, unless ResetHintPowerUp restarts the count.
    /// </summary>
    private IEnumerator DelayedHintPowerUp()
    {
        bool _stopAnimating                                     = false;
        yield return new WaitForSeconds(2f);
        while(!_stopAnimating && QuizManager.Instance.CanvasQuiz.activeInHierarchy && !QuizManager.Instance.CompleteLabel.activeInHierarchy && !QuizManager.Instance.PerfectLabel.activeInHierarchy)
        {
          while (_usePowerUpDelay > 0)
          {
              _usePowerUpDelay                                  -= Time.deltaTime;
              // Checked every frame, so the countdown ends as soon as the quiz canvas hides or a
              // completion label appears. The flag then ends the outer loop without showing a
              // prompt.
              if(!QuizManager.Instance.CanvasQuiz.activeInHierarchy || QuizManager.Instance.CompleteLabel.activeInHierarchy || QuizManager.Instance.PerfectLabel.activeInHierarchy)
              {
                  _usePowerUpDelay                              = 0;
                  _stopAnimating                                = true;
              }
              yield return null;
          }
          if(!_stopAnimating)
          {
              RandomizeUsePowerUp();
              _usePowerUpDelay                                  = UsePowerUpDelay[1];
          }
          // Yields once per outer pass, so a zero repeat delay gives at most one prompt per frame
          // instead of spinning.
          yield return null;
        }
        // Leaves the delay armed at the first value for the next quiz start.
        _usePowerUpDelay                                        = UsePowerUpDelay[0];

    }

    /// <summary>
    /// Shows one prompt, and only for a power-up the player owns. Nothing happens when all three
    /// counts are zero or less.
    /// </summary>
    private void RandomizeUsePowerUp()
    {
        if(_deleteKeyUseCount > 0 || _askAudienceUseCount > 0 || _getAllAnswerUseCount > 0)
        {
            int _whileCount                                     = 0;

            int randomChoiceOne                                 = -1;
            bool isSelected                                     = false;
            do
            {
                randomChoiceOne                                 = Random.Range(0, UsePowerUpLabel.Length);
                // The order here is 0 = delete key, 1 = get-all-answer, 2 = ask audience, which
                // differs from the 0/1/2 order used by CheckAvailability and the shop.
                // UsePowerUpLabel must follow this order. At most 10 draws are made; if all miss,
                // no prompt shows this time.
                if(randomChoiceOne == 0 && _deleteKeyUseCount > 0)
                    isSelected                                  = true;
                else if(randomChoiceOne == 1 && _getAllAnswerUseCount > 0)
                    isSelected                                  = true;
                else if(randomChoiceOne == 2 && _askAudienceUseCount > 0)
                    isSelected                                  = true;
                else
                    isSelected                                  = false;
                _whileCount++;
            } while(!isSelected && _whileCount < 10);
            if(!isSelected) return;
            UsePowerUpLabel[randomChoiceOne].SetActive(true);
            // The label hides itself 2.5 seconds later through DelayedHide, independently of the
            // countdown.
            StartCoroutine(DelayedHide(UsePowerUpLabel[randomChoiceOne]));
        }
    }

    private IEnumerator DelayedHide(GameObject label)
    {
        yield return new WaitForSeconds(2.5f);
        label.SetActive(false);
    }

    private void Start()
    {
        // QuizManager.Instance must already hold its keyboard keys and answer buttons when this
        // runs.
        KeyboardKey                                             = QuizManager.Instance.KeyboardKey;

        AnswerButtonChoice                                      = new Button[QuizManager.Instance.AnswerButtonUI.Length];

        for (int i = 0; i < QuizManager.Instance.AnswerButtonUI.Length; i++) 
        {
            AnswerButtonChoice[i]                               = QuizManager.Instance.AnswerButtonUI[i].GetComponent<Button>();
        }

        // Bubbles start hidden; the ask-audience coroutines show them through AnimationManager.
        ArraySetActive(SpeechBubbles, false);

        //PowerUp
        IsUsingPowerUp                                          = false;

        // If IsResetAllPowerUp was set before Start, all stored counts are wiped to zero.
        // Otherwise each count is loaded, falling back to DefaultUseCount on first run.
        if (IsResetAllPowerUp == true) 
        {
            ResetAllPowerUp();
        } 
        else 
        {
            _deleteKeyUseCount                                  = ObscuredPrefs.GetInt(PlayerData.DELETE_KEY_KEY, DefaultUseCount);
            _askAudienceUseCount                                = ObscuredPrefs.GetInt(PlayerData.ASK_AUDIENCE_KEY, DefaultUseCount);
            _getAllAnswerUseCount                               = ObscuredPrefs.GetInt(PlayerData.GET_ALL_ANSWER_KEY, DefaultUseCount);
        }

        if (NotificationLabel != null)
            NotificationLabel.gameObject.SetActive(false);

        // Brings the count texts and add objects in line with the loaded or reset counts before
        // any listener can change them.
        RefreshUseCountText();

        if (DeleteKeyButton != null) 
        {
            DeleteKeyButton.onClick.AddListener(OnDeleteButtonClicked);
            DeleteKeyButton.onClick.AddListener(OnButtonClicked);
        }

        if (AskAudienceButton != null) 
        {
            AskAudienceButton.onClick.AddListener(OnAskButtonClicked);
            AskAudienceButton.onClick.AddListener(OnButtonClicked);
        }

        if (GetAllAnswerButton != null) 
        {
            GetAllAnswerButton.onClick.AddListener(OnGetAllAnswerClicked);
            GetAllAnswerButton.onClick.AddListener(OnButtonClicked);
        }

        //Buy Button Shop
        int powerUpCategory                             = 0;
        for (int i = 0; i < BuyDeleteKeyShop.Length; i++) 
        {
            // Per-iteration copies. A lambda that captured the shared loop variable i would see
            // its final value when clicked, and every tier would then buy the same index.
            var tier     = i;
            // Categories are 0, 1 and 2 for the three shops in this order, matching
            // CheckAvailability, OnBuyClicked, CheckBuyButton and AddPowerUp.
            var category = powerUpCategory;
            BuyDeleteKeyShop[i].onClick.AddListener(() => OnBuyClicked(category, tier));
            BuyDeleteKeyShop[i].onClick.AddListener(OnButtonClicked);
        }

        powerUpCategory++;
        for (int i = 0; i < BuyAskAudienceShop.Length; i++) 
        {
            var tier     = i;
            var category = powerUpCategory;
            BuyAskAudienceShop[i].onClick.AddListener(() => OnBuyClicked(category, tier));
            BuyAskAudienceShop[i].onClick.AddListener(OnButtonClicked);
        }

        powerUpCategory++;
        for (int i = 0; i < BuyGetAllAnswerShop.Length; i++) 
        {
            var tier     = i;
            var category = powerUpCategory;
            BuyGetAllAnswerShop[i].onClick.AddListener(() => OnBuyClicked(category, tier));
            BuyGetAllAnswerShop[i].onClick.AddListener(OnButtonClicked);
        }

        //Back Button
        for (int i = 0; i < BackButtonShop.Length; i++) 
        {
            // Back closes only the confirmation if it is open, otherwise the shop bar; see
            // OnBackClicked.
            BackButtonShop[i].onClick.AddListener(OnBackClicked);
            BackButtonShop[i].onClick.AddListener(OnButtonClicked);
        }

        //Buy Confirmation
        for (int i = 0; i < BuyConfirmationButton.Length; i++) 
        {
            BuyConfirmationButton[i].onClick.AddListener(OnBuyConfirmClicked);
            BuyConfirmationButton[i].onClick.AddListener(OnButtonClicked);
        }

        //UsePowerUp
        for (int i = 0; i < UsePowerUpLabel.Length; i++) 
        {
            UsePowerUpLabel[i].SetActive(false);
        }

        // Each subscription here is undone in OnDestroy, so any handler added here must also be
        // removed there.
        QuizManager.OnNextQuestionEvent 						+= DeactiveSpeechBubbles;

        QuizManager.OnQuizStartedWhenAudioLoaded                += StartHintPowerUp;

        QuizManager.OnQuizStartedWhenAudioLoaded                += RefreshUseCountText;


        QuizManager.OnNextQuestionEvent                         += ResetHintPowerUp;

        QuizManager.OnCurtainOpened                             += DailyReward;
    }

    [ContextMenu("Text Get Power Up")]
    public void DailyReward()
    {
        if(IsGetDailyReward)
        {
            IsGetDailyReward                                    = false;
            
            // Random.Range with ints excludes the maximum, giving 0 to 99. Values 0-44 add a
            // delete use (45%), 45-89 an ask-audience use (45%) and 90-99 a get-all-answer use
            // (10%). The same number is passed on so that the notification names the same
            // power-up.
            int getRandomPowerUp                                = Random.Range(0, 100);

            if(getRandomPowerUp < 45)
            {
                _deleteKeyUseCount++;
                ObscuredPrefs.SetInt(PlayerData.DELETE_KEY_KEY, _deleteKeyUseCount);
            }
            else if(getRandomPowerUp < 90)
            {
                _askAudienceUseCount++;
                ObscuredPrefs.SetInt(PlayerData.ASK_AUDIENCE_KEY, _askAudienceUseCount);
            }
            else
            {
                _getAllAnswerUseCount++;
                ObscuredPrefs.SetInt(PlayerData.GET_ALL_ANSWER_KEY, _getAllAnswerUseCount);
            }

            // The count is saved immediately; the sound, the message and the count refresh follow
            // 2 seconds later.
            StartCoroutine(DelayedNotification(getRandomPowerUp));
        }
    }

    /// <summary>
    /// Must keep the same thresholds as DailyReward, because the shown name is derived again from
    /// the number.
    /// </summary>
    private IEnumerator DelayedNotification(int random)
    {
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlayGetDailyReward();
        if(random < 45)
        {
            DisplayPowerUpGet("CORET");
        }
        else if(random < 90)
        {
            DisplayPowerUpGet("50:50");
        }
        else
        {
            DisplayPowerUpGet("BOCORAN");
        }
        RefreshUseCountText();
    }

    /// <summary>
    /// Builds the notification message around the given power-up name and shows the label.
    /// NotificationText and NotificationLabel must be assigned.
    /// </summary>
    private void DisplayPowerUpGet(string powerUpName)
    {
        NotificationText.text                               = "Selamat kamu mendapatkan Power Up [" + powerUpName + "]\n\nBermainlah setiap hari untuk mendapatkan bonus Power Up\nGRATIS!";
        NotificationLabel.SetActive(true);
    }

    /// <summary>
    /// Zeroes and saves all three counts without refreshing the UI; Start calls RefreshUseCountText
    /// right afterwards.
    /// </summary>
    public void ResetAllPowerUp () 
    {
        _deleteKeyUseCount                                      = 0;
        _askAudienceUseCount                                    = 0;
        _getAllAnswerUseCount                                   = 0;

        ObscuredPrefs.SetInt(PlayerData.DELETE_KEY_KEY, _deleteKeyUseCount);
        ObscuredPrefs.SetInt(PlayerData.ASK_AUDIENCE_KEY, _askAudienceUseCount);
        ObscuredPrefs.SetInt(PlayerData.GET_ALL_ANSWER_KEY, _getAllAnswerUseCount);

    }

    private void OnButtonClicked()
    {
        AudioManager.Instance.PlayButtonClick();
    }

    private void DeactiveSpeechBubbles()
    {
        ArraySetActive(SpeechBubbles, false);
    }

    /// <summary>
    /// For each count, zero or less hides the count text and its parent and shows the matching add
    /// object, and a positive count does the reverse. The number text is then set for all three
    /// counts, zero included.
    /// </summary>
    private void RefreshUseCountText()
    {
        if(_deleteKeyUseCount <= 0)
        {
            DeleteKeyUseCountText.gameObject.SetActive(false);
            DeleteKeyUseCountText.transform.parent.gameObject.SetActive(false);
            AddDeleteKey.SetActive(true);
        }
        else
        {
            DeleteKeyUseCountText.gameObject.SetActive(true);
            DeleteKeyUseCountText.transform.parent.gameObject.SetActive(true);
            AddDeleteKey.SetActive(false);
        }
        if(_askAudienceUseCount <= 0)
        {
            AskAudienceCountText.gameObject.SetActive(false);
            AskAudienceCountText.transform.parent.gameObject.SetActive(false);
            AddAskAudience.SetActive(true);
        }
        else
        {
            AskAudienceCountText.gameObject.SetActive(true);
            AskAudienceCountText.transform.parent.gameObject.SetActive(true);
            AddAskAudience.SetActive(false);
        }
        if(_getAllAnswerUseCount <= 0)
        {
            GetAllAnswerUseCountText.gameObject.SetActive(false);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(false);
            AddGetAllAnswer.SetActive(true);
        }
        else
        {
            GetAllAnswerUseCountText.gameObject.SetActive(true);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(true);
            AddGetAllAnswer.SetActive(false);
        }
        
        DeleteKeyUseCountText.text                              = string.Empty + _deleteKeyUseCount;
        AskAudienceCountText.text                               = string.Empty + _askAudienceUseCount;
        GetAllAnswerUseCountText.text                           = string.Empty + _getAllAnswerUseCount;
    }

    /// <summary>
    /// Ends the effects for indices 0, 1 and 2. CheckAvailability calls this before entering the
    /// new effect, so only the latest one stays on.
    /// </summary>
    public void ExitAllPowerUpEffect () 
    {
        AnimationManager.Instance.ExitPowerUpEffect(0);
        AnimationManager.Instance.ExitPowerUpEffect(1);
        AnimationManager.Instance.ExitPowerUpEffect(2);
    }

    /// <summary>
    /// Gate for every power-up use. With a count of zero or less it opens that shop bar and returns
    /// false. Otherwise it plays the sound, swaps the effect, spends and saves one use, refreshes
    /// the UI, reports analytics, raises the static used event and returns true. Index 0 is delete,
    /// 1 is ask audience and any other value is get-all-answer.
    /// </summary>
    private bool CheckAvailability(int index)
    {
        // Recorded before the count check, so a shop opened for an empty count knows which
        // power-up it serves.
        ShopIndex                                             = index;
        if(index == 0)
        {
            if (_deleteKeyUseCount <= 0)
            {
                AnimationManager.Instance.EnterShopBar(index);
                return false;
            }
            AudioManager.Instance.PlayDeleteKey();
        }
        else if(index == 1)
        {
            if (_askAudienceUseCount <= 0)
            {
                AnimationManager.Instance.EnterShopBar(index);
                return false;
            }
            AudioManager.Instance.PlayAskAudience();
        }
        else
        {
            if (_getAllAnswerUseCount <= 0)
            {
                AnimationManager.Instance.EnterShopBar(index);
                return false;
            }
            AudioManager.Instance.PlayGetAllAnswer();
        }

        ExitAllPowerUpEffect();
        AnimationManager.Instance.EnterPowerUpEffect(index);

        if(index == 0)
        {
            _deleteKeyUseCount                  -= 1;
            ObscuredPrefs.SetInt(PlayerData.DELETE_KEY_KEY, _deleteKeyUseCount);
            RefreshUseCountText();
            AnalyticsSender.SendPowerUpData(index, QuizManager.Instance.GetCurentCategory(), QuizManager.Instance.GetQuestionIndex());

            OnDeleteUsed.Invoke();
        }
        else if(index == 1)
        {
            AnalyticsSender.SendPowerUpData(index, QuizManager.Instance.GetCurentCategory(), QuizManager.Instance.GetQuestionIndex());

            _askAudienceUseCount                -= 1;
            ObscuredPrefs.SetInt(PlayerData.ASK_AUDIENCE_KEY, _askAudienceUseCount);
            RefreshUseCountText();

            OnAskAudienceUsed.Invoke();
        }
        else 
        {
            _getAllAnswerUseCount               -= 1;
            AnalyticsSender.SendPowerUpData(index, QuizManager.Instance.GetCurentCategory(), QuizManager.Instance.GetQuestionIndex());

            ObscuredPrefs.SetInt(PlayerData.GET_ALL_ANSWER_KEY, _getAllAnswerUseCount);
            RefreshUseCountText();

            OnGetAllAnswerUsed.Invoke();
        }

        return true;
    }

    /// <summary>
    /// Acts on the first open shop in the order delete, ask, get-all. If neither of the first two
    /// is active, it acts on index 2 whether or not that shop is open.
    /// </summary>
    private void OnBackClicked()
    {
        if(DeleteKeyShop.activeInHierarchy)
        {
            if(DeleteKeyConfirmation.activeInHierarchy)
                AnimationManager.Instance.ExitConfirmationShop(0);
            else
                AnimationManager.Instance.ExitShopBar(0);
        }
        else if(AskAudienceShop.activeInHierarchy)
        {
            if(AskAudienceConfirmation.activeInHierarchy)
                AnimationManager.Instance.ExitConfirmationShop(1);
            else
                AnimationManager.Instance.ExitShopBar(1);
        }
        else
        {
            if(GetAllAnswerConfirmation.activeInHierarchy)
                AnimationManager.Instance.ExitConfirmationShop(2);
            else
                AnimationManager.Instance.ExitShopBar(2);
        }
    }

    /// <summary>
    /// powerUpIndex is the category and index is the tier, and both are stored for the confirm
    /// button and AddPowerUp. Tier buttons are checked again against MaxUseCount. The confirmation
    /// quotes BuyCount[index] and that tier's price text; for example, category 1 tier 1 quotes 2
    /// and AskAudiencePriceText[1].
    /// </summary>
    private void OnBuyClicked(int powerUpIndex, int index)
    {
        _powerUpType                = powerUpIndex;
        _buyCountIndex              = index;

        CheckBuyButton();

        if(_powerUpType == 0) //coret
            ConfirmationText[_powerUpType].text = "KAMU AKAN MEMBELI " + BuyCount[_buyCountIndex] + " CORET SEHARGA " + DeleteKeyPriceText[_buyCountIndex].text;
        else if(_powerUpType == 1) //50:50
            ConfirmationText[_powerUpType].text = "KAMU AKAN MEMBELI " + BuyCount[_buyCountIndex] + " 50:50 SEHARGA " + AskAudiencePriceText[_buyCountIndex].text;
        else //bocoran
            ConfirmationText[_powerUpType].text = "KAMU AKAN MEMBELI " + BuyCount[_buyCountIndex] + " BOCORAN SEHARGA " + GetAllAnswerPriceText[_buyCountIndex].text;
        AnimationManager.Instance.EnterConfirmationShop(_powerUpType);
    }

    /// <summary>
    /// Product number is category * 5 + tier + 1, five tiers per category. Category 0 tier 0 gives
    /// 1, category 1 tier 2 gives 1*5+2+1 = 8, and category 2 tier 4 gives 15. It relies on the
    /// values OnBuyClicked stored.
    /// </summary>
    private void OnBuyConfirmClicked()
    {
        InAppPurchaseManager.Instance.BuyConsumable(_powerUpType * 5 + _buyCountIndex + 1);
    }

    /// <summary>
    /// Enables each tier of the current category's shop only if buying it keeps the count within
    /// MaxUseCount. With 7 uses and a cap of 10, the tiers of 1, 2 and 3 stay on and the tiers of 5
    /// and 8 are turned off. Any category other than 0 or 1 checks the get-all-answer shop.
    /// </summary>
    private void CheckBuyButton()
    {
        if(_powerUpType == 0)
        {
            
            //Check Buy Button
            for (int i = 0; i < BuyDeleteKeyShop.Length; i++) 
            {
                if(_deleteKeyUseCount + BuyCount[i] <= MaxUseCount) 
                    BuyDeleteKeyShop[i].interactable = true;
                else
                    BuyDeleteKeyShop[i].interactable = false;
            }
        }
        else if(_powerUpType == 1)
        {
            //Check Buy Button
            for (int i = 0; i < BuyAskAudienceShop.Length; i++) 
            {
                if(_askAudienceUseCount + BuyCount[i] <= MaxUseCount) 
                    BuyAskAudienceShop[i].interactable = true;
                else
                    BuyAskAudienceShop[i].interactable = false;
            }
        }
        else
        {
            //Check Buy Button
            for (int i = 0; i < BuyGetAllAnswerShop.Length; i++) 
            {
                if(_getAllAnswerUseCount + BuyCount[i] <= MaxUseCount) 
                    BuyGetAllAnswerShop[i].interactable = true;
                else
                    BuyGetAllAnswerShop[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// For the category in _powerUpType, closes the confirmation first and the shop bar 0.2 seconds
    /// later.
    /// </summary>
    private IEnumerator CloseShop()
    {
        if(_powerUpType == 0)
        {
            AnimationManager.Instance.ExitConfirmationShop(0);
            yield return new WaitForSeconds(0.2f);
            AnimationManager.Instance.ExitShopBar(0);
        }
        else if(_powerUpType == 1)
        {
            AnimationManager.Instance.ExitConfirmationShop(1);
            yield return new WaitForSeconds(0.2f);
            AnimationManager.Instance.ExitShopBar(1);
        }
        else
        {
            AnimationManager.Instance.ExitConfirmationShop(2);
            yield return new WaitForSeconds(0.2f);
            AnimationManager.Instance.ExitShopBar(2);
        }
    }

    /// <summary>
    /// Credits BuyCount[buyIndex] uses (buyIndex 4 adds 8) to the category in _powerUpType as
    /// stored by OnBuyClicked. It then saves, refreshes the counts and tier buttons and closes the
    /// shop. Afterwards _powerUpType is -1, which falls to the get-all-answer branch until
    /// OnBuyClicked stores a category again.
    /// </summary>
    public void AddPowerUp(int powerUpType, int buyIndex)
    {
        if(_powerUpType == 0)
        {
            _deleteKeyUseCount  += BuyCount[buyIndex];
            ObscuredPrefs.SetInt(PlayerData.DELETE_KEY_KEY, _deleteKeyUseCount);
        }
        else if(_powerUpType == 1)
        {
            _askAudienceUseCount  += BuyCount[buyIndex];
            ObscuredPrefs.SetInt(PlayerData.ASK_AUDIENCE_KEY, _askAudienceUseCount);
        }
        else
        {
            _getAllAnswerUseCount  += BuyCount[buyIndex];
            ObscuredPrefs.SetInt(PlayerData.GET_ALL_ANSWER_KEY, _getAllAnswerUseCount);
        }
        RefreshUseCountText();
        CheckBuyButton();
        // StartCoroutine runs CloseShop up to its first yield at once, so CloseShop picks its
        // branch before _powerUpType is reset on the next line.
        StartCoroutine(CloseShop());
        _powerUpType = -1;
    }

    /// <summary>
    /// CheckAvailability spends the use and starts the effect before the mode handler runs. In
    /// Hangman wrong keys are pressed; in any other mode a wrong choice is removed.
    /// </summary>
    private void OnDeleteButtonClicked()
    {
        if (CheckAvailability(0) == false) 
        {
            return;
        }

        if (QuizManager.Instance.CurrentGameplay == QuizManager.CurrentGameplayType.Hangman) 
        {
            OnDeleteKeyButtonClicked();
        } 
        else 
        {
            OnDeleteChoiceClicked();
        }
    }

    /// <summary>
    /// Same gate as the delete button, but it ends in audience votes built from keyboard letters in
    /// Hangman or from answer buttons otherwise.
    /// </summary>
    private void OnAskButtonClicked()
    {
        if (CheckAvailability(1) == false) 
        {
            return;
        }

        if (QuizManager.Instance.CurrentGameplay == QuizManager.CurrentGameplayType.Hangman) 
        {
            OnAskAudienceHangmanClicked();
        } 
        else 
        {
            OnAskAudienceClicked();
        }
    }

    /// <summary>
    /// Same gate, and it ends in blinking the correct keys in Hangman or the correct answer buttons
    /// otherwise.
    /// </summary>
    private void OnGetAllAnswerClicked()
    {
        if (CheckAvailability(2) == false) 
        {
            return;
        }

        if (QuizManager.Instance.CurrentGameplay == QuizManager.CurrentGameplayType.Hangman) 
        {
            GetAllAnswerHangman();
        } 
        else 
        {
            GetAllAnswerMulChoice();
        }
    }

    /// <summary>
    /// Makes the key of every unrevealed letter blink. Each letter maps to key index
    /// char.ToUpper(letter) - 65, so 'c' becomes 67 - 65 = 2. A letter repeated in unrevealed
    /// positions is told to blink once per position. If QuizManager has no answer or fill list yet,
    /// the same work is retried from a coroutine.
    /// </summary>
    private void GetAllAnswerHangman()
    {
        answer = QuizManager.Instance.GetCurentAnswer();
        filledAnswer = QuizManager.Instance.GetFilledAnswer();
        int index = -1;
        if (answer != null && filledAnswer != null)
        {
            for (int i = 0; i < answer.Length; i++)
            {
                if (filledAnswer[i] == false)
                {
                    index = char.ToUpper(answer[i]) - 65;
                    KeyboardKey[index].StartBlinking();
                }
            }
        }
        else
        {
            StartCoroutine(WaitForGetAllAnswerHangman());
        }
    }

    /// <summary>
    /// Polls QuizManager once per frame until both the answer and the fill list exist, then makes
    /// the keys blink as GetAllAnswerHangman does.
    /// </summary>
    private IEnumerator WaitForGetAllAnswerHangman()
    {
        do 
        {
            answer = QuizManager.Instance.GetCurentAnswer();
            filledAnswer = QuizManager.Instance.GetFilledAnswer();
            yield return null;
        } while(answer == null || filledAnswer == null);
        int index = -1;
        for (int i = 0; i < answer.Length; i++)
        {
            if (filledAnswer[i] == false)
            {
                index = char.ToUpper(answer[i]) - 65;
                KeyboardKey[index].StartBlinking();
            }
        }
    }

    /// <summary>
    /// Makes every answer button flagged correct blink and leaves the other choices untouched.
    /// </summary>
    private void GetAllAnswerMulChoice()
    {
        for (int i = 0; i < QuizManager.Instance.AnswerButtonUI.Length; i++)
        {
            if (QuizManager.Instance.AnswerButtonUI[i].IsAnswerCorrect)
            {
                QuizManager.Instance.AnswerButtonUI[i].StartBlinking();
            }
        }
    }

    /// <summary>
    /// Presses keys that are unpressed and not in the answer. realCount is the number of unpressed
    /// keys minus the distinct unrevealed letters. With 20 unpressed keys and unrevealed letters K,
    /// U and C, realCount is 17, so MaxDeletedKey random wrong keys are pressed. From 1 to 4, every
    /// remaining wrong key is pressed, and at 0 nothing is pressed.
    /// </summary>
    private void OnDeleteKeyButtonClicked()
    {
        answer                  = QuizManager.Instance.GetCurentAnswer();
        // Upper-cased before the comparisons below, so 'a' and 'A' count as one unrevealed letter.
        answer                  = answer.ToUpper();
        filledAnswer            = QuizManager.Instance.GetFilledAnswer();
        pressedLetter           = QuizManager.Instance.GetPressedLetter();

        IsUsingPowerUp          = true;

        int count               = 0;
        for (int j=0;j<pressedLetter.Length;j++)
        {
            if(pressedLetter[j] == false)
            {
                count++;
            }
        }

        //find the count of only unfilled answer letters
        //get the none disabled keyboard button
        string unfilledLetters  = string.Empty;
        // unfilledLetters collects each still-unfilled answer letter once, so repeated letters are
        // counted once.
        for (int i=0;i<answer.Length;i++)
        {
            if(filledAnswer[i] == false && unfilledLetters.IndexOf(answer[i]) < 0)
            {
                unfilledLetters += answer[i];
            }
        }
        
        int realCount           = count - unfilledLetters.Length;
        

        if (realCount != 0)
        {
            if (realCount >= 5)
            {
                int random  = -1;
                // From here on realCount is the number of keys to press, not the number of wrong
                // keys left.
                realCount   = MaxDeletedKey;

                Debug.Log(pressedLetter.Length);
                for (int i = 0; i < realCount; i++)
                {
                    do
                    {
                        // Draws again until the key is unpressed and its letter is absent from the
                        // answer.
                        random = UnityEngine.Random.Range(0, pressedLetter.Length);
                    }
                    while (pressedLetter[random] == true || answer.IndexOf(KeyboardKey[random].Alphabet) >= 0);

                    KeyboardKey[random].OnButtonClicked();
                }
            }

            else
            {
                for(int i=0;i<KeyboardKey.Length;i++)
                {
                    if(pressedLetter[i] == false && answer.IndexOf(KeyboardKey[i].Alphabet) < 0)
                    {
                        KeyboardKey[i].OnButtonClicked();
                    }
                }
            }

            // Writes the fetched pressed-key array back to QuizManager after the presses.
            QuizManager.Instance.SetPressedLetter(pressedLetter);
        }
        else
        {
            Debug.Log("No wrong answer");
        }

        IsUsingPowerUp          = false;
    }

    /// <summary>
    /// Reveals one unrevealed letter by pressing its key. The scan stops at the second unrevealed
    /// position: with exactly one, the index found is used directly, and with more, a random
    /// unrevealed position is drawn. The key is then marked pressed and the array is written back.
    /// </summary>
    private void OnGetAnswerClicked()
    {
        answer                  = QuizManager.Instance.GetCurentAnswer();
        filledAnswer            = QuizManager.Instance.GetFilledAnswer();
        pressedLetter           = QuizManager.Instance.GetPressedLetter();

        //Find the least unfilled letter in the answer
        int ansIndex            = -1;
        int count               = 0;

        for (int i = 0; i < filledAnswer.Count; i++)
        {
            if (filledAnswer[i] == false)
            {
                count++;
                ansIndex = i;
                if (count > 1)
                {
                    break;
                }
            }
        }
        if (count > 1)
        {
            do
            {
                ansIndex   = UnityEngine.Random.Range(0, filledAnswer.Count);
            }
            while (filledAnswer[ansIndex] == true);
        }


        // Turns the answer position into a key index; the letter 'E' at that position gives 69 -
        // 65 = 4.
        ansIndex = char.ToUpper (answer[ansIndex]) - 65;
        KeyboardKey[ansIndex].OnButtonClicked();
        pressedLetter[ansIndex]                             = true;
        QuizManager.Instance.SetPressedLetter(pressedLetter);
    }

    /// <summary>
    /// Each use marks one random wrong, still-interactable choice as wrong. With four choices and
    /// MaxDeleteChoice 2, the first two uses each remove a choice and a third does nothing. The
    /// draw loop skips disabled and correct buttons.
    /// </summary>
    private void OnDeleteChoiceClicked()
    {
        if (CheckInteractableButtonCount() <= MaxDeleteChoice) 
        {
            return;
        }

        IsUsingPowerUp          = true;
        int random              = 0;
        do 
        {
            random      = UnityEngine.Random.Range(0, AnswerButtonChoice.Length);
        } while (AnswerButtonChoice[random].interactable == false || QuizManager.Instance.AnswerButtonUI[random].IsAnswerCorrect == true);

        QuizManager.Instance.AnswerButtonUI[random].OnAnswerWrong();

        IsUsingPowerUp          = false;
    }

    /// <summary>
    /// Queues three audience votes that appear after 3 seconds. With one or fewer interactable
    /// choices, all three votes name the correct one. Otherwise one random wrong interactable
    /// choice is drawn and rand, 0 to 99, picks a pattern: all correct 10%, two correct 65% (22 +
    /// 21 + 22) and one correct 25% (8 + 8 + 9). The correct answer therefore holds the majority
    /// 75% of the time.
    /// </summary>
    private void OnAskAudienceClicked()
    {
        bool isEqual            = false;
        IsDisplayingAskAudience = true;
        //CHeck If Question Is Ignored
        if (CheckInteractableButtonCount() <= 1) 
        {
            isEqual             = true;
        }

        //Get Correct Answer
        int correct             = 0;
        for (int i = 0; i < AnswerButtonChoice.Length; i++) 
        {
            if(QuizManager.Instance.AnswerButtonUI[i].IsAnswerCorrect == true) 
            {
                correct         = i;
                break;
            }
        }

        // wrong stays 0 in this case but is never shown, since every flag is true.
        if(isEqual)
        {
            ChangeAudienceText(correct, 0, true, true, true);
        }
        else
        {
            //Get Wrong Answer
            int wrong           = 0;
            do 
            {
                wrong           = UnityEngine.Random.Range(0, AnswerButtonChoice.Length);
            } while (AnswerButtonChoice[wrong].interactable == false || QuizManager.Instance.AnswerButtonUI[wrong].IsAnswerCorrect == true);

            int rand            = UnityEngine.Random.Range(0, 100);

            if(rand < 10)
                ChangeAudienceText(correct, wrong, true, true, true);
            else if(rand < 32)
                ChangeAudienceText(correct, wrong, true, true, false);
            else if(rand < 53)
                ChangeAudienceText(correct, wrong, true, false, true);
            else if(rand < 75)
                ChangeAudienceText(correct, wrong, false, true, true);
            else if(rand < 83)
                ChangeAudienceText(correct, wrong, false, false, true);
            else if(rand < 91)
                ChangeAudienceText(correct, wrong, false, true, false);
            else
                ChangeAudienceText(correct, wrong, true, false, false);
        }
    }

    /// <summary>
    /// Hangman form of the audience vote. The correct letter comes from a random unrevealed
    /// position and the wrong letter from an unpressed key whose letter 'A' + index is not in the
    /// answer. The vote odds are the same as in the multiple-choice form.
    /// </summary>
    private void OnAskAudienceHangmanClicked()
    {
        bool isEqual                    = false;
        IsDisplayingAskAudience         = true;
        answer                          = QuizManager.Instance.GetCurentAnswer();
        answer                          = answer.ToUpper();
        filledAnswer                    = QuizManager.Instance.GetFilledAnswer();
        pressedLetter                   = QuizManager.Instance.GetPressedLetter();

        // Equal when no unpressed key is left outside the answer, so no wrong letter can be drawn.
        isEqual                         = true;
        for (int i = 0; i < pressedLetter.Length; i++)
        {
            // Key index i stands for the character 65 + i, so index 3 is 'D'.
            if (pressedLetter[i] == false && answer.IndexOf((char)(65 + i)) < 0)
                isEqual                 = false;
        }

        //Get Correct Answer
        int correct                     = 0;

        char correctAnswer              = ' ';
        do 
        {
            // Draws until it lands on a letter position not yet filled, if one is left.
            correct                     = UnityEngine.Random.Range(0, filledAnswer.Count);
        } while (filledAnswer[correct] == true && filledAnswer.IndexOf(false) >= 0);
        // If every position is already revealed, the loop accepts its first draw, so the correct
        // letter can be one that is already shown.
        correctAnswer                   = answer[correct];


        // With no wrong key left, all bubbles show the correct letter and the blank wrong letter
        // is never shown.
        if(isEqual)
        {
            ChangeAudienceText(correctAnswer, ' ', true, true, true);
        }
        else
        {
            //Get Wrong Answer
            char wrongAnswer            = ' ';
            int wrong                   = 0;
            do 
            {
                wrong                   = UnityEngine.Random.Range(0, pressedLetter.Length);
            } while (pressedLetter[wrong] == true || answer.IndexOf((char)(65 + wrong)) >= 0);

            // Converts the drawn key index back to its letter, the inverse of the - 65 mapping
            // used elsewhere.
            wrongAnswer                 = (char)(65 + wrong);
            Debug.Log("Correct: " + correctAnswer);
            Debug.Log("Wrong: " + wrongAnswer);

            int rand                    = UnityEngine.Random.Range(0, 100);

            if(rand < 10)
                ChangeAudienceText(correctAnswer, wrongAnswer, true, true, true);
            else if(rand < 32)
                ChangeAudienceText(correctAnswer, wrongAnswer, true, true, false);
            else if(rand < 53)
                ChangeAudienceText(correctAnswer, wrongAnswer, true, false, true);
            else if(rand < 75)
                ChangeAudienceText(correctAnswer, wrongAnswer, false, true, true);
            else if(rand < 83)
                ChangeAudienceText(correctAnswer, wrongAnswer, false, false, true);
            else if(rand < 91)
                ChangeAudienceText(correctAnswer, wrongAnswer, false, true, false);
            else
                ChangeAudienceText(correctAnswer, wrongAnswer, true, false, false);
        }
    }

    /// <summary>
    /// Index overload for multiple choice. Each flag decides whether bubble 1, 2 or 3 shows the
    /// correct choice's letter or the wrong one's.
    /// </summary>
    private void ChangeAudienceText(int correctIndex, int wrongIndex, bool isCorrect1, bool isCorrect2, bool isCorrect3)
    {
        StartCoroutine(DelayedChangeAudienceText(correctIndex, wrongIndex, isCorrect1, isCorrect2, isCorrect3));
    } 
    
    /// <summary>
    /// Waits a fixed 3 seconds, then shows the bubbles and turns each index into a letter: index 0
    /// shows 'A' and index 2 shows 'C'.
    /// </summary>
    private IEnumerator DelayedChangeAudienceText(int correctIndex, int wrongIndex, bool isCorrect1, bool isCorrect2, bool isCorrect3)
    {
        yield return new WaitForSeconds(3);
        
        AnimationManager.Instance.EnterSpeechBubbles();

        if(isCorrect1)
            AudienceTexts[0].text                               = string.Empty + (char)(65 + correctIndex);
        else
            AudienceTexts[0].text                               = string.Empty + (char)(65 + wrongIndex);

        if(isCorrect2)
            AudienceTexts[1].text                               = string.Empty + (char)(65 + correctIndex);
        else
            AudienceTexts[1].text                               = string.Empty + (char)(65 + wrongIndex);

        if(isCorrect3)
            AudienceTexts[2].text                               = string.Empty + (char)(65 + correctIndex);
        else
            AudienceTexts[2].text                               = string.Empty + (char)(65 + wrongIndex);
    }

    /// <summary>
    /// Character overload for Hangman. Calls with char arguments resolve here and calls with int
    /// arguments resolve to the index overload.
    /// </summary>
    private void ChangeAudienceText(char correctAnswer, char wrongAnswer, bool isCorrect1, bool isCorrect2, bool isCorrect3)
    {
        StartCoroutine(DelayedChangeAudienceText(correctAnswer, wrongAnswer, isCorrect1, isCorrect2, isCorrect3));
    } 
    
    /// <summary>
    /// Counts down three one-second steps but stops early once the quiz canvas is hidden. It fills
    /// the bubbles only if the canvas is still active, so leaving the quiz cancels the vote.
    /// Letters are shown as given, without conversion.
    /// </summary>
    private IEnumerator DelayedChangeAudienceText(char correctAnswer, char wrongAnswer, bool isCorrect1, bool isCorrect2, bool isCorrect3)
    {

        float delay                         = 3;
        while(QuizManager.Instance.CanvasQuiz.activeInHierarchy && delay > 0)
        {
            delay--;
            yield return new WaitForSeconds(1);
        }
        if(QuizManager.Instance.CanvasQuiz.activeInHierarchy)
        {
            AnimationManager.Instance.EnterSpeechBubbles();

            if(isCorrect1)
                AudienceTexts[0].text                               = string.Empty + correctAnswer;
            else
                AudienceTexts[0].text                               = string.Empty + wrongAnswer;

            if(isCorrect2)
                AudienceTexts[1].text                               = string.Empty + correctAnswer;
            else
                AudienceTexts[1].text                               = string.Empty + wrongAnswer;

            if(isCorrect3)
                AudienceTexts[2].text                               = string.Empty + correctAnswer;
            else
                AudienceTexts[2].text                               = string.Empty + wrongAnswer;
        }
    }

    /// <summary>
    /// Number of answer buttons still interactable. The delete and ask-audience checks use it as
    /// the count of remaining choices.
    /// </summary>
    private int CheckInteractableButtonCount()
    {
        int count           = 0;
        for (int i = 0; i < AnswerButtonChoice.Length; i++) 
        {
            if(AnswerButtonChoice[i].interactable == true) 
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts unpressed keys in the most recently fetched pressedLetter array, so the array must be
    /// fetched fresh first, as CheckPowerUpStatus does.
    /// </summary>
    private int CheckInteractableKeyboardButtonCount()
    {
        int count = 0;
        for(int i=0;i<pressedLetter.Length;i++)
        {
            if(pressedLetter[i] == false)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Every element of the array must be assigned.
    /// </summary>
    private void ArraySetActive (GameObject[] array, bool activeState) 
    {
        for (int i = 0; i < array.Length; i++) 
        {
            array[i].SetActive(activeState);
        }
    }

    /// <summary>
    /// Waits one second before QuizManager saves the skip data.
    /// </summary>
    private void OnSkipClicked()
    {
        StartCoroutine(DelayedSkip());
    }

    private IEnumerator DelayedSkip()
    {
        yield return new WaitForSeconds(1f);
        QuizManager.Instance.SaveSkipData();
    }

    /// <summary>
    /// Sets button interactability from QuizManager.CategoryGameplay and the counts. Hangman
    /// enables only delete (if owned), MultipleChoice enables only ask audience (if owned), and any
    /// other type enables each of the two that is owned.
    /// </summary>
    private void CheckGameplayStatus()
    {
        //Hangman and multiple choice the same
        if(QuizManager.Instance.CategoryGameplay == QuizManager.CurrentGameplayType.Hangman)
        {
            //Set Interactable
            if(_deleteKeyUseCount > 0)
            {
                DeleteKeyButton.interactable = true;
            }
            else
            {
                DeleteKeyButton.interactable = false;
            }
            AskAudienceButton.interactable = false;
        }
        else if(QuizManager.Instance.CategoryGameplay == QuizManager.CurrentGameplayType.MultipleChoice)
        {
            //Set Interactable
            if(_askAudienceUseCount > 0)
            {
                AskAudienceButton.interactable = true;    
            }
            else
            {
                AskAudienceButton.interactable = false;
            }
            DeleteKeyButton.interactable = false;
        }
        else
        {
            //Set Interactable
            if(_deleteKeyUseCount > 0)
            {
                DeleteKeyButton.interactable = true;
            }
            else
            {
                DeleteKeyButton.interactable = false;
            }
            if(_askAudienceUseCount > 0)
            {
                AskAudienceButton.interactable = true;    
            }
            else
            {
                AskAudienceButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Refreshes the delete and get-all-answer indicators for Hangman, then enables delete and
    /// disables ask audience whatever the counts are. The ask-audience indicator is left as it was.
    /// </summary>
    public void CheckPowerUpHangmanStatus()
    {
        if(_deleteKeyUseCount <= 0)
        {
            DeleteKeyUseCountText.transform.parent.gameObject.SetActive(false);
            DeleteKeyUseCountText.gameObject.SetActive(false);
            AddDeleteKey.SetActive(true);
        }
        else
        {
            DeleteKeyUseCountText.transform.parent.gameObject.SetActive(true);
            DeleteKeyUseCountText.gameObject.SetActive(true);
            AddDeleteKey.SetActive(false);
        }

        if(_getAllAnswerUseCount <= 0)
        {
            GetAllAnswerUseCountText.gameObject.SetActive(false);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(false);
            AddGetAllAnswer.SetActive(true);
        }
        else
        {
            GetAllAnswerUseCountText.gameObject.SetActive(true);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(true);
            AddGetAllAnswer.SetActive(false);
        }

        DeleteKeyButton.interactable                            = true;
        AskAudienceButton.interactable                          = false;
    }

    /// <summary>
    /// Mirror of CheckPowerUpHangmanStatus for multiple choice: it refreshes the ask-audience and
    /// get-all-answer indicators, disables delete and enables ask audience.
    /// </summary>
    public void CheckPowerUpMulChoiceStatus()
    {
        if(_askAudienceUseCount <= 0)
        {
            AskAudienceCountText.gameObject.SetActive(false);
            AskAudienceCountText.transform.parent.gameObject.SetActive(false);
            AddAskAudience.SetActive(true);
        }
        else
        {
            AskAudienceCountText.gameObject.SetActive(true);
            AskAudienceCountText.transform.parent.gameObject.SetActive(true);
            AddAskAudience.SetActive(false);
        }

        if(_getAllAnswerUseCount <= 0)
        {
            GetAllAnswerUseCountText.gameObject.SetActive(false);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(false);
            AddGetAllAnswer.SetActive(true);
        }
        else
        {
            GetAllAnswerUseCountText.gameObject.SetActive(true);
            GetAllAnswerUseCountText.transform.parent.gameObject.SetActive(true);
            AddGetAllAnswer.SetActive(false);
        }

        DeleteKeyButton.interactable                            = false;
        AskAudienceButton.interactable                          = true;
    }

    /// <summary>
    /// Enables a power-up only when using it would change something. In Hangman nothing changes
    /// until the answer, fill list and pressed keys are all available. Delete then needs an
    /// unpressed key outside the unrevealed letters, and ask audience needs at least two unpressed
    /// keys.
    /// </summary>
    private void CheckPowerUpStatus()
    {
        if(QuizManager.Instance.CurrentGameplay == QuizManager.CurrentGameplayType.Hangman)
        {
            answer                  = QuizManager.Instance.GetCurentAnswer();
            filledAnswer            = QuizManager.Instance.GetFilledAnswer();
            pressedLetter           = QuizManager.Instance.GetPressedLetter();
            if(answer != null && filledAnswer.Count > 0 && pressedLetter != null)
            {
                answer              = answer.ToUpper();

                int count               = 0;
                for (int j=0;j<pressedLetter.Length;j++)
                {
                    if(pressedLetter[j] == false)
                    {
                        count++;
                    }
                }

                //find the count of only unfilled answer letters
                //get the none disabled keyboard button
                string unfilledLetters  = string.Empty;
                for (int i=0;i<answer.Length;i++)
                {
                    if(filledAnswer[i] == false && unfilledLetters.IndexOf(answer[i]) < 0)
                    {
                        unfilledLetters += answer[i];
                    }
                }

                // Same wrong-key count as in OnDeleteKeyButtonClicked; zero means every unpressed
                // key belongs to the answer.
                int realCount           = count - unfilledLetters.Length;

                if(realCount == 0)
                {
                    DeleteKeyButton.interactable = false;
                }
                else
                {
                    DeleteKeyButton.interactable = true;
                }

                if (CheckInteractableKeyboardButtonCount() <= 1) 
                {
                    AskAudienceButton.interactable = false;
                }
                else
                {
                    AskAudienceButton.interactable = true;   
                }
            }
        }
        else if(QuizManager.Instance.CurrentGameplay == QuizManager.CurrentGameplayType.MultipleChoice)
        {
            int count           = CheckInteractableButtonCount();
            // Same threshold as the guard in OnDeleteChoiceClicked, so the button is off exactly
            // when a use would remove nothing. Ask audience needs at least two interactable
            // choices.
            if (count <= MaxDeleteChoice) 
            {
                DeleteKeyButton.interactable = false;
            }
            else
            {
                DeleteKeyButton.interactable = true;
            }

            if (count <= 1) 
            {
                AskAudienceButton.interactable = false;
            }
            else
            {
                AskAudienceButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Adds value to each of the three counts, so value 2 turns 1, 0, 3 into 3, 2, 5. It then saves
    /// all three and refreshes the count UI.
    /// </summary>
    public void increaseAllPowerUp (int value) 
    {
        _deleteKeyUseCount                         += value;
        _askAudienceUseCount                       += value;
        _getAllAnswerUseCount                      += value;

        ObscuredPrefs.SetInt(PlayerData.DELETE_KEY_KEY, _deleteKeyUseCount);
        ObscuredPrefs.SetInt(PlayerData.ASK_AUDIENCE_KEY, _askAudienceUseCount);
        ObscuredPrefs.SetInt(PlayerData.GET_ALL_ANSWER_KEY, _getAllAnswerUseCount);

        RefreshUseCountText();
    }

    #region Monetize

    /// <summary>
    /// Each hook starts as an empty delegate, so Invoke works with no listeners. CheckAvailability
    /// raises OnDeleteUsed, OnAskAudienceUsed and OnGetAllAnswerUsed after a use is spent.
    /// </summary>
    public static UnityAction OnShieldUsed = delegate { };
    public static UnityAction OnDeleteUsed = delegate { };
    public static UnityAction OnAskAudienceUsed = delegate { };
    public static UnityAction OnGetAllAnswerUsed = delegate { };
    #endregion
}
