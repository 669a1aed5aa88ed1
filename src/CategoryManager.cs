/*
 * Loads the question XML and spawns one CategoryButton per category node. It keeps the static
 * state the buttons share: the parsed document, the unlock flags indexed by each category's
 * originalIndex, and the category count. Unlock flags persist through ObscuredPrefs as a string of
 * '0' and '1' characters, read before spawning and rewritten when a button finishes loading or a
 * purchase happens. Buttons report each visible row through AddTotalShown, and ChangeScrollSize
 * turns that count into the scroll content height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Xml;

public class CategoryManager : MonoBehaviour {

  #region Variables

  private static CategoryManager instance = null;
  /// <summary>
  /// Creates a new GameObject with this component if no instance is set; Start and OnDestroy keep
  /// the field pointing at the scene instance.
  /// </summary>
  public static CategoryManager Instance {
    get {
      if (instance == null) {
        Debug.Log("Generate new CategoryManager");
        instance = new GameObject("CategoryManager").AddComponent<CategoryManager>();
      }
      return instance;
    }
  }

  /// <summary>
  /// CategoryButton queries this shared document in CheckPoint.
  /// </summary>
  public static XmlDocument xmlDoc = new XmlDocument();

  public static int CategoriesCount;

  public Color DisabledTreasureColor;

  // --------- Categories Part ----------

  public RectTransform CategryScroll;

  public GameObject ScrollContent;

  public GameObject CategoryButtonObject;

  // --------- Select Category Part ----------

  public float HeightDifference;
  public float HeightSpace;

  /// <summary>
  /// Indexed by originalIndex rather than XML order, so indices with no category stay false.
  /// </summary>
  public static List<bool> UnlockedCategory = new List<bool>();

  private int _totalShown = 0;

  private float _contentHeight;

  private float _buttonHeight;

  #endregion

  #region Unity Lifecycle

  private void Awake() {
    LoadXMLQuestion();
  }

  /// <summary>
  /// Throws if the Questions resource is missing, because questionsAsset would be null.
  /// </summary>
  public static void LoadXMLQuestion() {
    TextAsset questionsAsset = (TextAsset)Resources.Load("Questions");
    xmlDoc.LoadXml(questionsAsset.text);
  }

  // Use this for initialization
  void Start() {
    instance = this;

    StartCoroutine(SpawnCategoryButton());
    QuizManager.OnQuizFinished += ResetTotalShown;
    CategoryButton.OnCategoryLoaded += SaveUnlockedCategory;
  }

  private void OnDestroy() {
    QuizManager.OnQuizFinished -= ResetTotalShown;
    CategoryButton.OnCategoryLoaded -= SaveUnlockedCategory;

    if (instance == this) instance = null;
  }

  #endregion

  #region Core Methods

  IEnumerator SpawnCategoryButton() {
    // Yielding an object that is not a wait instruction resumes on the next frame, so spawning
    // begins one frame after Start.
    yield return xmlDoc;

    CategoriesCount = 0;
    _totalShown = 0;

    _contentHeight = ScrollContent.GetComponent<RectTransform>().rect.height;
    _buttonHeight = CategoryButtonObject.GetComponent<RectTransform>().rect.height;

    XmlNodeList categoriesList = xmlDoc.SelectNodes("QuestionDB/Categories");

    string unlockedCategoryTemp = string.Empty;
    if (ObscuredPrefs.HasKey(PlayerData.UNLOCKED_CATEGORY)) {
      unlockedCategoryTemp = ObscuredPrefs.GetString(PlayerData.UNLOCKED_CATEGORY);
    }

    UnlockedCategory.Clear();

    foreach (XmlNode node in categoriesList) {

      // Grows the list with false entries up to this index, e.g. count 2 and index 4 adds entries
      // 2, 3 and 4. An existing entry is reset to false before the saved flag is applied.
      var originalIndexTemp = int.Parse(node.Attributes["originalIndex"].Value);
      if (UnlockedCategory.Count <= originalIndexTemp) {
        while (UnlockedCategory.Count <= originalIndexTemp) {
          UnlockedCategory.Add(false);
        }
      }
      else {
        UnlockedCategory[originalIndexTemp] = false;
      }

      // An index beyond the saved string's length leaves the category locked. Any character other
      // than '0' counts as unlocked.
      if (unlockedCategoryTemp.Length > originalIndexTemp) {
        if (unlockedCategoryTemp[originalIndexTemp] == '0') {
          UnlockedCategory[originalIndexTemp] = false;
        }
        else {
          UnlockedCategory[originalIndexTemp] = true;
        }
      }

      var categoryObject = Instantiate(CategoryButtonObject, Vector2.zero, Quaternion.identity);
      categoryObject.transform.SetParent(ScrollContent.transform);
      categoryObject.GetComponent<RectTransform>().localScale = Vector3.one;
      categoryObject.GetComponent<CategoryButton>().CategoryIndex = originalIndexTemp;
      // These fields must be set before SetupButton, which reads them.
      categoryObject.GetComponent<CategoryButton>().PointUnlockCount = int.Parse(node.Attributes["points"].Value);
      categoryObject.GetComponent<CategoryButton>().UnlockPreviousIndex = int.Parse(node.Attributes["unlockPreviousIndex"].Value);
      categoryObject.name = node.Attributes["name"].Value;
      categoryObject.GetComponent<CategoryButton>().SetupButton();

      // CategoriesCount ends as the highest originalIndex plus one, e.g. indices 0, 1 and 5 give
      // 6.
      if (CategoriesCount < originalIndexTemp + 1) {
        CategoriesCount = originalIndexTemp + 1;
      }
    }
  }

  /// <summary>
  /// Writes one character per list entry, e.g. [true, false, true] saves "101".
  /// </summary>
  public void SaveUnlockedCategory() {
    string unlockedFlags = string.Empty;
    for (int i = 0; i < UnlockedCategory.Count; i++) {
      if (UnlockedCategory[i]) {
        unlockedFlags += "1";
      }
      else {
        unlockedFlags += "0";
      }
    }
    ObscuredPrefs.SetString(PlayerData.UNLOCKED_CATEGORY, unlockedFlags);
  }

  /// <summary>
  /// Runs when a quiz finishes. Because it was subscribed before the buttons subscribed their own
  /// handlers, the buttons' CheckUnlocked calls recount from zero.
  /// </summary>
  public void ResetTotalShown() {
    _totalShown = 0;
  }

  public void AddTotalShown() {
    _totalShown += 1;
  }

  /// <summary>
  /// Content height is HeightDifference per shown row, less half a row once five or more are shown.
  /// For example, HeightDifference 100 gives 400 for 4 rows and 550 for 6.
  /// </summary>
  public void ChangeScrollSize() {
    if (_totalShown < 5) {
      ScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (int)(HeightDifference * _totalShown));
    }
    else {
      ScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (int)(HeightDifference * (_totalShown - 0.5)));
    }
  }

  #endregion
}
