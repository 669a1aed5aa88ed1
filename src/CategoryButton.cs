/*
 * Builds and refreshes one category row in the category list. CategoryManager sets CategoryIndex,
 * PointUnlockCount, UnlockPreviousIndex and the object name before calling SetupButton.
 * SetupButton wires the listeners, sets the initial chest state and runs CheckPoint, which reads
 * the category from the shared XML, decides whether it is locked and then applies CheckUnlocked.
 * CheckUnlocked maps the saved completion status (0 to 5) to stars, chest and row visibility, and
 * runs again after each finished quiz. Clicking starts a quiz, buys the unlock with score, or
 * opens the out-of-lives display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Xml;
using SellaVan;

public class CategoryButton : MonoBehaviour {

  #region Variables

  /// <summary>
  /// Each star's first child is the filled mark that CompletionStarSetActive toggles.
  /// </summary>
  public GameObject[] CompletionStar;

  public Text CategoryText;

  public GameObject NewNotificationIcon;

  public Button TreasureChest;

  public Animation TreasureOpenChest;
  private Animation _treasureAnimation;

  public RectTransform LockedBar;
  [HideInInspector]
  public Text LockedCategoryText;
  [HideInInspector]
  public Text PointToUnlock;

  /// <summary>
  /// Holds the category scroll area's width with a height delta of -20; it is applied to the locked
  /// bar.
  /// </summary>
  private Vector2 _sizeDelta;

  [HideInInspector]
  public string Category;
  [HideInInspector]
  public int SongCount;
  [HideInInspector]
  public int CategoryIndex;

  [HideInInspector]
  public int PointUnlockCount;
  /// <summary>
  /// A value of -2 or less hides the row. A value of 0 or more names a category that must reach
  /// status 2 before this row shows. A value of -1 always shows it.
  /// </summary>
  [HideInInspector]
  public int UnlockPreviousIndex;

  private Button ThisButton;

  private bool isUnlocked;

  #endregion

  #region Events

  /// <summary>
  /// Raised at the end of each CheckPoint; CategoryManager listens to save the unlock flags.
  /// </summary>
  public static UnityAction OnCategoryLoaded = delegate () { };

  #endregion

  #region Unity Lifecycle

  /// <summary>
  /// Must run after the manager has set the index, points and name, because CheckPoint reads them.
  /// Earlier click listeners on the row button are cleared before its own is added.
  /// </summary>
  public void SetupButton() {
    QuizManager.OnQuizFinished += CheckUnlocked;

    ThisButton = GetComponent<Button>();
    ThisButton.onClick.RemoveAllListeners();
    ThisButton.onClick.AddListener(OnButtonClicked);

    // The locked bar's children are used by position: child 1 is the category label and child 2
    // the points-to-unlock label.
    PointToUnlock = LockedBar.transform.GetChild(2).GetComponent<Text>();
    LockedCategoryText = LockedBar.transform.GetChild(1).GetComponent<Text>();

    TreasureChest.GetComponent<Button>().onClick.AddListener(OnTreasureClicked);
    _treasureAnimation = TreasureChest.GetComponent<Animation>();

    _sizeDelta = new Vector2(CategoryManager.Instance.CategryScroll.rect.width, -20); ;

    TreasureChest.gameObject.SetActive(true);
    var completionStatus = SaveLoadHangman.GetCompletedCategoryStatus(CategoryIndex);
    // Status 5 means the chest was already opened, so the open chest shows. Status 4 means it is
    // earned but still closed, shown at full colour. Below 4 the chest is greyed out.
    if (completionStatus >= 4) {
      if (completionStatus >= 5) {
        TreasureOpenChest.gameObject.SetActive(true);
        TreasureChest.gameObject.SetActive(false);
      }
      else {
        TreasureOpenChest.gameObject.SetActive(false);
        TreasureChest.gameObject.SetActive(true);
      }
      TreasureChest.GetComponent<Image>().color = Color.white;
    }
    else {
      if (completionStatus > 0) {
        NewNotificationIcon.SetActive(false);
      }
      TreasureChest.gameObject.SetActive(true);
      TreasureOpenChest.gameObject.SetActive(false);
      TreasureChest.GetComponent<Image>().color = CategoryManager.Instance.DisabledTreasureColor;
    }

    // The open chest's first child is a burst effect that DelayedEffect shows briefly.
    TreasureOpenChest.transform.GetChild(0).gameObject.SetActive(false);

    CheckPoint();
  }

  public void OnDestroy() {
    QuizManager.OnQuizFinished -= CheckUnlocked;
  }

  #endregion

  #region Core Methods

  /// <summary>
  /// Shows every star and fills the first limit of them with activeState and the rest with its
  /// opposite. For example, limit 2 and true on three stars fills stars 0 and 1 and empties star 2.
  /// </summary>
  void CompletionStarSetActive(int limit, bool activeState) {
    for (int i = 0; i < CompletionStar.Length; i++) {
      CompletionStar[i].SetActive(true);
      if (i < limit) {
        CompletionStar[i].transform.GetChild(0).gameObject.SetActive(activeState);
      }
      else {
        CompletionStar[i].transform.GetChild(0).gameObject.SetActive(!activeState);
      }
    }
  }

  /// <summary>
  /// Applies the highest matching tier of the saved status: 5 opens the chest, 4 animates the
  /// closed chest, both with three stars. Status 3 gives two stars and 2 gives one. Status 1 gives
  /// no stars but hides the new badge; 0 gives no stars and shows the badge.
  /// </summary>
  void CheckUnlocked() {
    var completionStatus = SaveLoadHangman.GetCompletedCategoryStatus(CategoryIndex);
    if (completionStatus >= 5) {
      if (_treasureAnimation == null) _treasureAnimation = TreasureChest.GetComponent<Animation>();
      AnimationManager.Instance.StopAnimateTreasure(_treasureAnimation);
      TreasureChest.gameObject.SetActive(false);
      TreasureOpenChest.gameObject.SetActive(true);
      NewNotificationIcon.SetActive(false);
      CompletionStarSetActive(3, true);
    }
    else if (completionStatus >= 4) {
      TreasureChest.GetComponent<Image>().color = Color.white;
      if (_treasureAnimation == null) _treasureAnimation = TreasureChest.GetComponent<Animation>();
      AnimationManager.Instance.AnimateTreasure(_treasureAnimation);
      NewNotificationIcon.SetActive(false);
      CompletionStarSetActive(3, true);
    }
    else if (completionStatus >= 3) {
      TreasureChest.gameObject.SetActive(true);
      TreasureChest.GetComponent<Image>().color = CategoryManager.Instance.DisabledTreasureColor;
      NewNotificationIcon.SetActive(false);
      CompletionStarSetActive(2, true);
    }
    else if (completionStatus >= 2) {
      TreasureChest.gameObject.SetActive(true);
      TreasureChest.GetComponent<Image>().color = CategoryManager.Instance.DisabledTreasureColor;
      NewNotificationIcon.SetActive(false);
      CompletionStarSetActive(1, true);
    }
    else if (completionStatus >= 1) {
      NewNotificationIcon.SetActive(false);
      TreasureChest.gameObject.SetActive(true);
      TreasureChest.GetComponent<Image>().color = CategoryManager.Instance.DisabledTreasureColor;
      CompletionStarSetActive(3, false);
    }
    else {
      NewNotificationIcon.SetActive(true);
      TreasureChest.gameObject.SetActive(true);
      TreasureChest.GetComponent<Image>().color = CategoryManager.Instance.DisabledTreasureColor;
      CompletionStarSetActive(3, false);
    }

    // Decides whether the row is visible and counts each shown row so CategoryManager can size the
    // scroll content. For example, with UnlockPreviousIndex 3, category 3 at status 1 hides this
    // row, while at status 2 it shows.
    if (UnlockPreviousIndex <= -2) {
      ThisButton.gameObject.SetActive(false);
    }
    else if (UnlockPreviousIndex >= 0) {
      if (SaveLoadHangman.GetCompletedCategoryStatus(UnlockPreviousIndex) <= 1) {
        ThisButton.gameObject.SetActive(false);
      }
      else {
        ThisButton.gameObject.SetActive(true);
        CategoryManager.Instance.AddTotalShown();
      }
    }
    else {
      ThisButton.gameObject.SetActive(true);
      CategoryManager.Instance.AddTotalShown();
    }

    CategoryManager.Instance.ChangeScrollSize();
  }

  void OnTreasureClicked() {
    // Only an earned, unopened chest (status exactly 4) responds. Opening it saves status 5, so
    // the next CheckUnlocked shows the open chest.
    if (SaveLoadHangman.GetCompletedCategoryStatus(CategoryIndex) != 4) return;
    if (_treasureAnimation == null) _treasureAnimation = TreasureChest.GetComponent<Animation>();
    AudioManager.Instance.PlayGetTreasure();
    AnimationManager.Instance.StopAnimateTreasure(_treasureAnimation);
    TreasureChest.gameObject.SetActive(false);
    TreasureOpenChest.gameObject.SetActive(true);
    AnimationManager.Instance.AnimateOpenTreasure(TreasureOpenChest);
    SaveLoadHangman.SaveCompletedCategory(CategoryIndex, 5);

    StartCoroutine(DelayedEffect());
  }

  /// <summary>
  /// Shows the burst, waits 0.3 s, hides the closed chest and shows the reward, then hides the
  /// burst 0.2 s later.
  /// </summary>
  IEnumerator DelayedEffect() {
    TreasureOpenChest.transform.GetChild(0).gameObject.SetActive(true);
    yield return new WaitForSeconds(0.3f);
    TreasureChest.gameObject.SetActive(false);
    QuizManager.Instance.ShowRewardTreasure();
    yield return new WaitForSeconds(0.2f);
    TreasureOpenChest.transform.GetChild(0).gameObject.SetActive(false);
  }

  /// <summary>
  /// Finds the category node whose name attribute equals this object's name, and its child count
  /// becomes SongCount. A PointUnlockCount of zero or less unlocks the category outright and
  /// records it in the shared list; otherwise the saved flag decides. With no matching node, labels
  /// and CheckUnlocked are skipped, but the scroll resize and OnCategoryLoaded still run.
  /// </summary>
  void CheckPoint() {
    Category = name;
    XmlNodeList RootList = CategoryManager.xmlDoc.SelectNodes("QuestionDB/Categories");
    foreach (XmlNode catNode in RootList) {
      if (catNode.Attributes["name"].Value == Category) {
        SongCount = catNode.ChildNodes.Count;
        if (PointUnlockCount <= 0) {
          isUnlocked = true;
          CategoryManager.UnlockedCategory[CategoryIndex] = true;
          LockedBar.gameObject.SetActive(false);
        }
        else {
          if (CategoryManager.UnlockedCategory[CategoryIndex]) {
            isUnlocked = true;
            LockedBar.gameObject.SetActive(false);
          }
          else {
            isUnlocked = false;
            LockedBar.gameObject.SetActive(true);
          }
        }
        CategoryText.text = Category;
        LockedCategoryText.text = Category;
        PointToUnlock.text = string.Empty + PointUnlockCount;
        LockedBar.sizeDelta = _sizeDelta;

        CheckUnlocked();
      }
    }

    CategoryManager.Instance.ChangeScrollSize();

    OnCategoryLoaded();
  }

  void OnButtonClicked() {
    // A locked category can be bought even with no lives; only playing an unlocked one needs a
    // life.
    if (LiveManager.Instance.CurrentLive > 0 || !isUnlocked) {
      if (isUnlocked) {
        AudioManager.Instance.PlayButtonClick();
        NewNotificationIcon.SetActive(false);
        QuizManager.Instance.StartQuiz(CategoryIndex, Category, SongCount);
      }
      else {
        // A purchase subtracts the cost, passes the pre-purchase score to RefreshScoreText, then
        // persists the score and all unlock flags. For example, score 120 and cost 50 leaves 70
        // and passes 120.
        if (GameData.Score >= PointUnlockCount) {
          AudioManager.Instance.PlayGetCategory();
          isUnlocked = true;
          AnimationManager.Instance.AnimateUnlockedCategory(LockedBar.GetComponent<Animation>());
          GameData.Score -= PointUnlockCount;
          QuizManager.Instance.RefreshScoreText(GameData.Score + PointUnlockCount);
          CategoryManager.UnlockedCategory[CategoryIndex] = true;

          ObscuredPrefs.SetLong(PlayerData.POINT_COUNT_KEY, GameData.Score);
          CategoryManager.Instance.SaveUnlockedCategory();
        }
        else {
          AudioManager.Instance.PlayLockedButtonClick();
        }
      }
    }
    else {
      LiveShopManager.Instance.DisplayOutOfLove(false);
    }
  }

  #endregion

  #region Validate Questions In Category
  /// <summary>
  /// Counts finished lookups across the concurrent coroutines started by TestJSON.
  /// </summary>
  int _jsonCount = 0;
  /// <summary>
  /// Context-menu check: loads this category's questions and starts one lookup per song id. Each
  /// lookup counts into _jsonCount so the last to finish logs completion.
  /// </summary>
  [ContextMenu("Check JSON")]
  public void TestJSON() {
    _jsonCount = 0;
    QuizManager.LoadXMLQuestion(Category, SongCount);
    for (int i = 0; i < SongCount; i++) {
      StartCoroutine(LoadJSONFromUrl("https://itunes.apple.com/lookup?id=" + QuestionDB.SongUrl[i], i, SongCount));
    }
  }

  /// <summary>
  /// Polls the request each frame for up to 10 seconds of frame time; a request still unfinished
  /// then is reported as a failed download. A lookup passes when resultCount is above zero and the
  /// first result has a previewUrl. Every outcome, including failure, increments the counter.
  /// </summary>
  IEnumerator LoadJSONFromUrl(string url, int index, int total) {
    var www = new WWW(url);

    float _timeOutCount = 10;
    do
    {
      _timeOutCount -= Time.deltaTime;
      yield return null;
    } while (_timeOutCount > 0 && !www.isDone);

    if (www.isDone && www.error == null) {
      JSONObject json = new JSONObject(www.text);
      Debug.Log("JSON: " + url + "ResultCount: " + json["resultCount"].n);
      if (json["resultCount"].n > 0) {
        json = json["results"][0];
        if (json.HasField("previewUrl")) {
        }
        else {
          Debug.LogError("Preview Url doesn't exist - " + Category + " - Questions: " + (index + 1));
        }
      }
      else {
        Debug.LogError("ID doesn't exist! - " + Category + " - Questions: " + (index + 1));
      }
    }
    else {
      Debug.LogError("Download JSON failed with error: " + www.error);
    }
    www.Dispose();

    _jsonCount++;

    if (_jsonCount >= total) {
      Debug.LogWarning("Done with Checking: " + Category);
    }
  }

  #endregion

  void UnlockInfoSetActive(bool activeState) {
  }
}
