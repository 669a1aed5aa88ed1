/*
 * Runs a standalone editor for a quiz question bank. It loads categories and questions from a
 * Resources text asset into the lists held by a QuestionsXML object and shows them as spawned
 * category buttons and question cards. Form windows let the user add, edit and delete entries, and
 * SaveXML writes everything back out as Questions.xml. Start finds the data holder, loads the XML
 * and wires the buttons, while Update maps Ctrl+S, Enter and Escape onto the same handlers
 * according to currentDisplay. The data lists in myTarget and the UI lists CategoryButtonList and
 * QuestionList are kept in the same order, and after a delete the refresh methods renumber each
 * object's index so later clicks still reach the right data entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StandaloneXMLManager : MonoBehaviour
{
    /// <summary>
    /// Which panel the user is working in. Update uses it to decide what Enter and Escape do, and
    /// the handlers that open or close the question list and the edit windows switch it; the delete
    /// confirmation windows leave it unchanged.
    /// </summary>
    private enum displayedInfo
    {
        displayCategories,
        displayQuestions,
        editCategory,
        editQuestion
    };
    private displayedInfo currentDisplay;

    /// <summary>
    /// Holds the category list and each category's questions; every add, edit and delete writes
    /// into it, the spawn methods read from it and SaveXML serializes it.
    /// </summary>
    private QuestionsXML myTarget;
    private QuitApplication quitApp;
    /// <summary>
    /// Parsed form of the Questions resource; LoadXML fills it and reads the categories from it,
    /// while saving writes from myTarget instead.
    /// </summary>
    public XmlDocument xmlDoc = new XmlDocument();
    public delegate void OnQuestionViewed();
    /// <summary>
    /// Callback raised after a category's question cards are built and after a question is added to
    /// the shown list.
    /// </summary>
    public OnQuestionViewed questionViewed;
    [Header("UI")]
    public GameObject CategoryCanvas;
    public GameObject QuestionCanvas;

    public GameObject WindowAlert;
    public Text AlertText;

    public GameObject CategoryHolder;
    public GameObject CategoryButton;

    public GameObject QuestionHolder;
    public GameObject QuestionInfoObject;

    public GameObject OtherAnswerHolder;
    public GameObject OtherAnswerHolderOnEdit;
    public GameObject AnswerInputField;
    public GameObject[] StarterAnswerInputField;
    public GameObject[] StarterAnswerInputFieldOnEdit;

    public Transform LastButtonLocation;
    public Transform LastQuestionLocationLeft;
    public Transform LastQuestionLocationRight;
    public Transform LastOtherAnswerLocation;
    public Transform LastOtherAnswerLocationOnEdit;

    public Text CategoryTitle;

    public GameObject EditWindow;

    public GameObject DeleteConfirmationWindow;
    public Text DeleteConfirmationText;

    public GameObject DeleteQuestionConfirmationWindow;
    public Text DeleteQuestionConfirmationText;

    public GameObject EditQuestionWindow;

    /// <summary>
    /// CategorySpawned is set false around a category add and true once its button exists, and true
    /// after the initial spawn coroutine; QuestionInfoSpawned becomes true after each question list
    /// build.
    /// </summary>
    [HideInInspector]public bool CategorySpawned;
    [HideInInspector]public bool QuestionInfoSpawned;

    /// <summary>
    /// Positions of the layout markers captured before the first spawn, so the refresh methods can
    /// lay objects out again from the top.
    /// </summary>
    private Vector3 _startButtonPosition;
    private Vector3 _startQuestionPositionLeft;
    private Vector3 _startQuestionPositionRight;
    /// <summary>
    /// Vertical step between spawned objects and the current height of each scroll holder; a holder
    /// grows by one step whenever its marker reaches that height.
    /// </summary>
    private float _heightDifference;
    private float _holderHeight;
    private float _categoryButtonHeight;
    private float _questionHeightDifference;
    private float _questionHolderHeight;
    private float _questionInfoHeight;
    private float _otherAnswerHeightDifference;
    private float _otherAnswerHolderHeight;
    private float _otherAnswerInputFieldHeight;

    [Header("List")]
    public List<GameObject> CategoryButtonList;
    public List<GameObject> QuestionList;
    public List<GameObject> OtherAnswerList;
    public List<GameObject> OtherAnswerListOnEdit;

    [Header("Button")]
    public Button SaveXMLButton;
    public Button AddNewCategoryButton;
    public Button ConfirmDeleteButton;
    public Button ConfirmEditButton;
    public Button BackToCategoryButton;
    public Button AddNewQuestionButton;
    public Button AddOtherAnswerButton;
    public Button RemoveOtherAnswerButton;
    public Button AddOtherAnswerButtonOnEdit;
    public Button RemoveOtherAnswerButtonOnEdit;
    public Button ConfirmDeleteQuestionButton;
    public Button ConfirmEditQuestionButton;

    [Header("Input Field")]
    public InputField NewCategoryNameInput;
    public InputField NewPointToUnlockInput;
    public InputField EditCategoryNameInput;
    public InputField EditPointToUnlockInput;
    public InputField NewSongTitleInput;
    public InputField NewCorrectAnswerInput;
    public InputField NewSongUrlInput;
    public InputField EditSongTitleInput;
    public InputField EditCorrectAnswerInput;
    public InputField EditSongUrlInput;
    public InputField EditOtherAnswerList;

    //New Data Variabel
    private string newCategoryName = string.Empty;
    private int newPointToUnlock;
    /// <summary>
    /// Category whose questions are currently shown; question add, edit and delete all act on it.
    /// LoadXML also uses it as a running counter while it loads.
    /// </summary>
    private int categoryIndex = -1;

    /// <summary>
    /// Every question added through the form gets this fixed text; only questions loaded from XML
    /// carry their own.
    /// </summary>
    private string newQuestionText = "Siapakah penyanyi lagu ini?";
    private string newCorrectAnswer = string.Empty;
    private string newSongTitle = string.Empty;
    private string newSongUrl = string.Empty;
    /// <summary>
    /// Number of wrong-answer fields in the add form, starting at the number of starter fields; it
    /// is used to name newly spawned fields.
    /// </summary>
    private int _otherAnswerCount;
    private int _otherAnswerCountOnEdit;

    /// <summary>
    /// Text of the wrong-answer fields, one entry per field in the matching field list. The checks
    /// and the add and edit code read newOtherAnswer only.
    /// </summary>
    private List<string> newOtherAnswer = new List<string>();
    private List<string> newOtherAnswerOnEdit = new List<string>();

    //Edit Data Variabel
    private int editCategoryIndex = -1;
    private int editQuestionIndex = -1;

    //Delete Data
    private int deleteCategoryIndex = -1;
    private int deleteQuestionIndex = -1;

    private EventSystem eventSystem;
    private int selectedInputField;

    /// <summary>
    /// Set-up order matters: the starter answer fields must be in OtherAnswerList before any
    /// add-field click links off its last entry, and myTarget must be found before LoadXML writes
    /// into it.
    /// </summary>
    private void Start()
    {
        selectedInputField = 0;
        eventSystem = FindObjectOfType<EventSystem>();
        quitApp = FindObjectOfType<QuitApplication>();
        currentDisplay = displayedInfo.displayCategories;

        // Blank names and a point value of 0 in both category forms.
        ClearCategoryInputField();

        CategorySpawned = false;
        QuestionInfoSpawned = false;

        _otherAnswerCount = 0;
        newOtherAnswer.Clear();
        // Each starter field counts as one wrong answer with an empty text entry, so with three
        // starters the first spawned field is named "Wrong Answer 4".
        for(int o= 0;o<StarterAnswerInputField.Length;o++)
        {
            _otherAnswerCount++;
            newOtherAnswer.Add(string.Empty);
            OtherAnswerList.Add(StarterAnswerInputField[o]);
        }

        // The step between answer fields equals a field's own height, so spawned fields stack with
        // no gap.
        _otherAnswerHolderHeight = OtherAnswerHolder.GetComponent<RectTransform>().rect.height;
        _otherAnswerInputFieldHeight = AnswerInputField.GetComponent<RectTransform>().rect.height;
        _otherAnswerHeightDifference = _otherAnswerInputFieldHeight;

        myTarget = FindObjectOfType<QuestionsXML>();
        LoadXML();

        if(CategoryCanvas != null)
        {
            CategoryCanvas.SetActive(true);
        }

        if(QuestionCanvas != null)
        {
            QuestionCanvas.SetActive(false);
        }

        if(WindowAlert != null)
        {
            WindowAlert.SetActive(false);
        }

        // Each listener is added only when its button reference is set, and each window starts
        // hidden.
        if(SaveXMLButton != null)
        {
            SaveXMLButton.gameObject.SetActive(true);
            SaveXMLButton.onClick.AddListener(SaveXML);
        }

        if(AddNewCategoryButton != null)
        {
            AddNewCategoryButton.onClick.AddListener(OnAddCategoryClicked);
        }

        if(DeleteConfirmationWindow != null)
        {
            DeleteConfirmationWindow.SetActive(false);
        }

        if(ConfirmDeleteButton != null)
        {
            ConfirmDeleteButton.onClick.AddListener(OnConfirmDelete);
        }

        if(EditWindow != null)
        {
            EditWindow.SetActive(false);
        }

        if(ConfirmEditButton != null)
        {
            ConfirmEditButton.onClick.AddListener(OnConfirmEdit);
        }

        if(BackToCategoryButton != null)
        {
            BackToCategoryButton.onClick.AddListener(OnBackToCategoriesClicked);
        }

        if(AddNewQuestionButton != null)
        {
            AddNewQuestionButton.onClick.AddListener(OnAddQuestionClicked);
        }

        if(AddOtherAnswerButton != null)
        {
            AddOtherAnswerButton.onClick.AddListener(OnAddOtherAnswerClicked);
        }

        if(RemoveOtherAnswerButton != null)
        {
            RemoveOtherAnswerButton.onClick.AddListener(OnRemoveOtherAnswerClicked);
        }

        if(AddOtherAnswerButtonOnEdit != null)
        {
            AddOtherAnswerButtonOnEdit.onClick.AddListener(OnAddOtherAnswerOnEditClicked);
        }

        if(RemoveOtherAnswerButtonOnEdit != null)
        {
            RemoveOtherAnswerButtonOnEdit.onClick.AddListener(OnRemoveOtherAnswerOnEditClicked);
        }

        if(DeleteQuestionConfirmationWindow != null)
        {
            DeleteQuestionConfirmationWindow.SetActive(false);
        }

        if(ConfirmDeleteQuestionButton != null)
        {
            ConfirmDeleteQuestionButton.onClick.AddListener(OnConfirmDeleteQuestion);
        }

        if(EditQuestionWindow != null)
        {
            EditQuestionWindow.SetActive(false);
        }

        if(ConfirmEditQuestionButton != null)
        {
            ConfirmEditQuestionButton.onClick.AddListener(OnConfirmEditQuestion);
        }
    }

    /// <summary>
    /// Ctrl+S saves, Enter runs the current panel's add or confirm action and Escape backs out one
    /// level. While the alert window is open, Enter and Escape only close it.
    /// </summary>
    private void Update()
    {
        if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if(Input.GetKeyDown(KeyCode.S))
            {
                SaveXML();
            }
        }

        // Enter acts as the submit button of the form tied to currentDisplay, so a failed check
        // opens the alert, which the next Enter closes.
        if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if(WindowAlert.activeInHierarchy)
            {
                WindowAlert.SetActive(false);
            }

            else
            {
                if(currentDisplay == displayedInfo.displayCategories)
                {
                    OnAddCategoryClicked();
                }

                else if(currentDisplay == displayedInfo.displayQuestions)
                {
                    OnAddQuestionClicked();
                }

                else if(currentDisplay == displayedInfo.editCategory)
                {
                    OnConfirmEdit();
                }

                else if(currentDisplay == displayedInfo.editQuestion)
                {
                    OnConfirmEditQuestion();
                }
            }
        }

        // On the category list Escape toggles the quit window; in an edit window it closes the
        // window without saving and returns to the list behind it.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(WindowAlert.activeInHierarchy)
            {
                WindowAlert.SetActive(false);
            }

            else
            {
                if(currentDisplay == displayedInfo.displayCategories)
                {
                    if(quitApp.IsQuitWindowShowing)
                    {
                        quitApp.HideQuitWindow();
                    }

                    else
                    {
                        quitApp.ShowQuitWindow();
                    }
                }

                else if(currentDisplay == displayedInfo.displayQuestions)
                {
                    OnBackToCategoriesClicked();
                }

                else if(currentDisplay == displayedInfo.editCategory)
                {
                    currentDisplay = displayedInfo.displayCategories;
                    EditWindow.SetActive(false);
                }

                else if(currentDisplay == displayedInfo.editQuestion)
                {
                    currentDisplay = displayedInfo.displayQuestions;
                    EditQuestionWindow.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds one button per loaded category. The step is the prefab height plus 20, so with a
    /// 60-high button the marker moves 80 down per button.
    /// </summary>
    private IEnumerator SpawnCategoryButton()
    {
        // The yield hands control back to Unity before any buttons are built, so the spawning
        // finishes on a later frame than Start.
        yield return xmlDoc;
        CategoryButtonList.Clear();

        // The marker's position here is saved as the top of the list for RefreshCategoryButton.
        _startButtonPosition = LastButtonLocation.localPosition;
        _holderHeight = CategoryHolder.GetComponent<RectTransform>().rect.height;

        _categoryButtonHeight = CategoryButton.GetComponent<RectTransform>().rect.height;
        _heightDifference = (_categoryButtonHeight) + 20;
        for(int i = 0;i<myTarget.CategoryList.Count;i++)
        {
            SpawnNewCategoryButton(i);
        }
        CategorySpawned = true;
    }

    /// <summary>
    /// Places one category button at the marker and moves the marker down one step, so the marker
    /// always sits where the next button goes. The button carries the category's name, points and
    /// its index into myTarget.CategoryList.
    /// </summary>
    private void SpawnNewCategoryButton(int index)
    {
        var newButton = GameObject.Instantiate(CategoryButton, LastButtonLocation.position, Quaternion.identity);
        LastButtonLocation.localPosition = new Vector3(LastButtonLocation.localPosition.x, LastButtonLocation.localPosition.y - _heightDifference, LastButtonLocation.localPosition.z);
        newButton.transform.SetParent(CategoryHolder.transform);
        newButton.transform.localScale = Vector3.one;
        newButton.GetComponent<StandaloneCategoryButton>().Category = myTarget.CategoryList[index].CategoryName;
        newButton.GetComponent<StandaloneCategoryButton>().PointToUnlock = myTarget.CategoryList[index].PointToUnlock;
        newButton.GetComponent<StandaloneCategoryButton>().CategoryIndex = index;
        newButton.name = myTarget.CategoryList[index].CategoryName;
        CategoryButtonList.Add(newButton);
        // With the marker starting at 0, a 400-high holder and an 80 step, the fifth button moves
        // the marker to -400, which meets the height, so the holder grows to 480.
        if(Mathf.Abs(LastButtonLocation.localPosition.y) >= _holderHeight)
        {
            _holderHeight += _heightDifference;
            CategoryHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0,_holderHeight);
        }
    }

    /// <summary>
    /// Rebuilds the question cards for categoryIndex. Old cards are destroyed and the list emptied
    /// first, so switching categories never mixes cards. Callers set categoryIndex and put the
    /// markers back at the top before calling.
    /// </summary>
    private void SpawnQuestionInfo()
    {
        for(int i=0;i<QuestionList.Count;i++)
        {
            QuestionList[i].GetComponent<StandaloneQuestionInfo>().DestroySelf();
        }
        QuestionList.Clear();
        // Saved as the column tops; OnViewCategoryClicked and RefreshQuestionInfo reset the
        // markers to these.
        _startQuestionPositionLeft = LastQuestionLocationLeft.localPosition;
        _startQuestionPositionRight = LastQuestionLocationRight.localPosition;
        _questionHolderHeight = QuestionHolder.GetComponent<RectTransform>().rect.height;

        _questionInfoHeight = QuestionInfoObject.GetComponent<RectTransform>().rect.height;
        // Cards step down by their height plus 10, so with a 90-high card the rows are 100 apart.
        _questionHeightDifference = (_questionInfoHeight) + 10;

        for(int i=0;i<myTarget.CategoryList[categoryIndex].Questions.Count;i++)
        {
            SpawnNewQuestionInfo(i);
        }
        QuestionInfoSpawned = true;

        if(questionViewed != null)
        {
            questionViewed();
        }
    }

    /// <summary>
    /// Lays questions out in two columns: even indexes go under the left marker and odd ones under
    /// the right, and only the used marker moves. Indexes 0 and 1 share the first row, 2 and 3 the
    /// second, and so on.
    /// </summary>
    private void SpawnNewQuestionInfo(int index)
    {
        bool isLeftSide = false;
        if(index % 2 == 0)
        {
            isLeftSide = true;
        }

        GameObject newQuestionInfo;
        if(!isLeftSide)
        {
            newQuestionInfo = GameObject.Instantiate(QuestionInfoObject, LastQuestionLocationRight.position, Quaternion.identity);
        }

        else
        {
            newQuestionInfo = GameObject.Instantiate(QuestionInfoObject, LastQuestionLocationLeft.position, Quaternion.identity);
        }

        if(isLeftSide)
        {
            LastQuestionLocationLeft.localPosition = new Vector3(LastQuestionLocationLeft.localPosition.x, LastQuestionLocationLeft.localPosition.y - _questionHeightDifference, LastQuestionLocationLeft.localPosition.z);
        }

        else
        {
            LastQuestionLocationRight.localPosition = new Vector3(LastQuestionLocationRight.localPosition.x, LastQuestionLocationRight.localPosition.y - _questionHeightDifference, LastQuestionLocationRight.localPosition.z);
        }

        newQuestionInfo.transform.SetParent(QuestionHolder.transform);
        newQuestionInfo.transform.localScale = Vector3.one;
        newQuestionInfo.GetComponent<StandaloneQuestionInfo>().SongTitle = myTarget.CategoryList[categoryIndex].Questions[index].SongTitle;
        newQuestionInfo.GetComponent<StandaloneQuestionInfo>().Singer = myTarget.CategoryList[categoryIndex].Questions[index].CorrectAnswer;
        newQuestionInfo.GetComponent<StandaloneQuestionInfo>().QuestionIndex = index;
        newQuestionInfo.name = myTarget.CategoryList[categoryIndex].Questions[index].CorrectAnswer + " - " + myTarget.CategoryList[categoryIndex].Questions[index].SongTitle;
        QuestionList.Add(newQuestionInfo);

        // Only the left column is checked, since it is always at least as long as the right; the
        // holder grows one step once the left marker comes within 20 of its height.
        if(Mathf.Abs(LastQuestionLocationLeft.localPosition.y) >= _questionHolderHeight-20)
        {
            _questionHolderHeight += _questionHeightDifference;
            QuestionHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0,_questionHolderHeight);
        }
    }

    /// <summary>
    /// Empty or non-numeric points are refused with the alert before the other checks run.
    /// </summary>
    private void OnAddCategoryClicked()
    {
        newCategoryName = NewCategoryNameInput.text;
        if (!int.TryParse(NewPointToUnlockInput.text, out newPointToUnlock))
        {
            ShowAlert("Point to unlock must be a number");
            return;
        }
        // On success the category is appended to myTarget first, so the new button gets the last
        // index, and the form is then cleared for the next entry.
        if (IsCategoryValid())
        {
            CategorySpawned = false;
            AddNewCategory();
            SpawnNewCategoryButton(myTarget.CategoryList.Count - 1);
            CategorySpawned = true;
            ClearCategoryInputField();
        }        
    }

    /// <summary>
    /// Copies the add-question form into the shared new-data fields and checks them. On success it
    /// appends the question to the shown category and spawns its card at the last index, continuing
    /// the two-column layout from the markers' current positions.
    /// </summary>
    private void OnAddQuestionClicked()
    {
        newSongTitle = NewSongTitleInput.text;
        newCorrectAnswer = NewCorrectAnswerInput.text;
        newSongUrl = NewSongUrlInput.text;

        // Refills the list from the fields, one entry per field, since a confirmed question edit
        // leaves the edit window's answers in it.
        newOtherAnswer.Clear();
        for(int i= 0;i<OtherAnswerList.Count;i++)
        {
            newOtherAnswer.Add(OtherAnswerList[i].GetComponent<InputField>().text);
        }
        if (IsQuestionValid()){
            AddNewQuestion();
            SpawnNewQuestionInfo(myTarget.CategoryList[categoryIndex].Questions.Count-1);
            questionViewed();
        }
    }

    private void OnBackToCategoriesClicked()
    {
        CategoryTitle.text = "Category List";
        CategoryCanvas.SetActive(true);
        QuestionCanvas.SetActive(false);
        currentDisplay = displayedInfo.displayCategories;
    }

    /// <summary>
    /// Switches to the question panel for one category. The markers are reset to the column tops
    /// captured by the first SpawnQuestionInfo; on the first visit nothing has been captured, the
    /// start vectors are still zero, and the markers are used where they are.
    /// </summary>
    public void OnViewCategoryClicked(int index)
    {
        CategoryTitle.text = myTarget.CategoryList[index].CategoryName + " Category";
        CategoryCanvas.SetActive(false);
        QuestionCanvas.SetActive(true);
        if(_startQuestionPositionLeft != Vector3.zero)
        {
            LastQuestionLocationLeft.localPosition = _startQuestionPositionLeft;
            LastQuestionLocationRight.localPosition = _startQuestionPositionRight;
        }
        // Set before SpawnQuestionInfo, which reads it.
        categoryIndex = index;
        SpawnQuestionInfo();
        currentDisplay = displayedInfo.displayQuestions;
    }

    /// <summary>
    /// Only records which category to delete and asks for confirmation; the data stays until
    /// OnConfirmDelete runs.
    /// </summary>
    public void OnDeleteCategoryClicked(int index)
    {
        deleteCategoryIndex = index;
        DeleteConfirmationWindow.SetActive(true);
        DeleteConfirmationText.text = "Are you sure you want to delete " + myTarget.CategoryList[index].CategoryName + "?";
    }

    /// <summary>
    /// Same as the category case, for a question of the shown category; the prompt names it as
    /// correct answer, dash, song title.
    /// </summary>
    public void OnDeleteQuestioClicked(int index)
    {
        deleteQuestionIndex = index;
        DeleteQuestionConfirmationWindow.SetActive(true);
        DeleteQuestionConfirmationText.text = "Are you sure you want to delete " + myTarget.CategoryList[categoryIndex].Questions[index].CorrectAnswer + " - " + myTarget.CategoryList[categoryIndex].Questions[index].SongTitle + "?";
    }

    /// <summary>
    /// Removes the category from the data, then destroys its button and drops it from
    /// CategoryButtonList at the same index, keeping both lists in the same order. The refresh
    /// closes the gap: deleting index 1 of three buttons moves the old third button up and
    /// renumbers it to 1.
    /// </summary>
    private void OnConfirmDelete()
    {
        DeleteCategory(deleteCategoryIndex);
        CategoryButtonList[deleteCategoryIndex].GetComponent<StandaloneCategoryButton>().DestroySelf();
        CategoryButtonList.RemoveAt(deleteCategoryIndex);
        RefreshCategoryButton();
    }

    /// <summary>
    /// Mirrors OnConfirmDelete for the shown category's questions. After the refresh the cards
    /// re-flow between the columns, so deleting card 0 moves the old card 1 from the right column
    /// to the left.
    /// </summary>
    private void OnConfirmDeleteQuestion()
    {
        DeleteQuestion(deleteQuestionIndex);
        QuestionList[deleteQuestionIndex].GetComponent<StandaloneQuestionInfo>().DestroySelf();
        QuestionList.RemoveAt(deleteQuestionIndex);
        RefreshQuestionInfo();
    }

    /// <summary>
    /// Fills the edit form from the button's stored name and points, which match myTarget because
    /// OnConfirmEdit updates both together.
    /// </summary>
    public void OnEditCategoryClicked(int index)
    {
        editCategoryIndex = index;
        EditCategoryNameInput.text = CategoryButtonList[editCategoryIndex].GetComponent<StandaloneCategoryButton>().Category;
        EditPointToUnlockInput.text = CategoryButtonList[editCategoryIndex].GetComponent<StandaloneCategoryButton>().PointToUnlock.ToString();
        EditWindow.SetActive(true);
        currentDisplay = displayedInfo.editCategory;
    }

    /// <summary>
    /// Opens the question edit window filled from the stored question. Extra answer fields spawned
    /// for an earlier edit are removed until three entries remain, then both edit lists are
    /// rebuilt: the first three wrong answers go into the starter fields and each later one gets a
    /// new field.
    /// </summary>
    public void OnEditQuestionClicked(int index)
    {
        editQuestionIndex = index;
        EditSongTitleInput.text = myTarget.CategoryList[categoryIndex].Questions[index].SongTitle;
        EditCorrectAnswerInput.text = myTarget.CategoryList[categoryIndex].Questions[index].CorrectAnswer;
        EditSongUrlInput.text = myTarget.CategoryList[categoryIndex].Questions[index].SongUrl;
        _otherAnswerCountOnEdit = 0;


        // The removal runs before the Clear below because it destroys the extra field objects and
        // moves the edit marker back up one step for each.
        while(OtherAnswerListOnEdit.Count > 3)
        {
            OnRemoveOtherAnswerOnEditClicked();
        }

        newOtherAnswerOnEdit.Clear();
        OtherAnswerListOnEdit.Clear();

        for(int i=0;i<myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer.Count;i++)
        {
            // The loop index is stored because the non-manual spawn reads the answer at that
            // index; for a question with five wrong answers, the calls at i = 3 and 4 fill new
            // fields with answers 3 and 4.
            _otherAnswerCountOnEdit = i;
            if(i<3)
            {
                newOtherAnswerOnEdit.Add(myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer[i]);
                OtherAnswerListOnEdit.Add(StarterAnswerInputFieldOnEdit[i]);

                OtherAnswerListOnEdit[i].GetComponent<InputField>().text = newOtherAnswerOnEdit[i];
            }
            else
            {
                OnAddOtherAnswerOnEditClicked(false);
            }
        }
        EditQuestionWindow.SetActive(true);
        currentDisplay = displayedInfo.editQuestion;
    }

    /// <summary>
    /// Parses and checks the edit form like the add form, then updates the button's shown name and
    /// points and the data entry; when a check fails the window stays open.
    /// </summary>
    private void OnConfirmEdit()
    {
        newCategoryName = EditCategoryNameInput.text;
        if (!int.TryParse(EditPointToUnlockInput.text, out newPointToUnlock))
        {
            ShowAlert("Point to unlock must be a number");
            return;
        }
        if (IsCategoryValid()){
            CategoryButtonList[editCategoryIndex].GetComponent<StandaloneCategoryButton>().EditProperty(newCategoryName, newPointToUnlock);
            EditCategory();
            EditWindow.SetActive(false);
            currentDisplay = displayedInfo.displayCategories;
        }
        
    }

    /// <summary>
    /// Validates the edit window with the same checks as the add form and on success updates the
    /// card and the stored question. The QuestionList index matches editQuestionIndex because
    /// RefreshQuestionInfo renumbers the cards after each delete.
    /// </summary>
    private void OnConfirmEditQuestion()
    {
        
        newSongTitle = EditSongTitleInput.text;
        newCorrectAnswer = EditCorrectAnswerInput.text;
        newSongUrl = EditSongUrlInput.text;
        // The edit window's wrong answers go through the same newOtherAnswer list the checks read.
        // That list is rebuilt from the edit fields here; adding a question rebuilds it from the
        // add-question fields in turn.
        newOtherAnswer.Clear();
        for(int i = 0;i<OtherAnswerListOnEdit.Count;i++)
        {
            newOtherAnswer.Add(OtherAnswerListOnEdit[i].GetComponent<InputField>().text);
        }
        if (IsQuestionValid()){
            QuestionList[editQuestionIndex].GetComponent<StandaloneQuestionInfo>().EditProperty(newSongTitle, newCorrectAnswer);
            EditQuestion();
            EditQuestionWindow.SetActive(false);
            currentDisplay = displayedInfo.displayQuestions;
        }
        
    }

    /// <summary>
    /// Adds a wrong-answer field below the add form's last one. The SwitchTab targets are rewired:
    /// the new field's previous target is the former last field and its next is the song title
    /// field, the song title's previous target becomes the new field, and the former last field's
    /// next target becomes the new field.
    /// </summary>
    private void OnAddOtherAnswerClicked()
    {
        _otherAnswerCount++;
        var newInputField = GameObject.Instantiate(AnswerInputField, LastOtherAnswerLocation.position, Quaternion.identity);
        LastOtherAnswerLocation.localPosition = new Vector3(LastOtherAnswerLocation.localPosition.x, LastOtherAnswerLocation.localPosition.y - _otherAnswerHeightDifference, LastOtherAnswerLocation.localPosition.z);
        newInputField.transform.SetParent(OtherAnswerHolder.transform);
        newInputField.transform.localScale = Vector3.one;
        newInputField.name = "Wrong Answer " + _otherAnswerCount;
        newInputField.GetComponent<SwitchTab>().ChangePrev(OtherAnswerList[OtherAnswerList.Count-1].GetComponent<InputField>());
        newInputField.GetComponent<SwitchTab>().ChangeNext(NewSongTitleInput);
        OtherAnswerList.Add(newInputField);
        NewSongTitleInput.GetComponent<SwitchTab>().ChangePrev(OtherAnswerList[OtherAnswerList.Count - 1].GetComponent<InputField>());
        OtherAnswerList[OtherAnswerList.Count - 2].GetComponent<SwitchTab>().ChangeNext(OtherAnswerList[OtherAnswerList.Count - 1].GetComponent<InputField>());
        // newOtherAnswer keeps one entry per field in OtherAnswerList, so the remove button can drop
        // the last entry with its field.
        newOtherAnswer.Add(string.Empty);
        // Same growth rule as the other holders, using the stored holder height.
        if (Mathf.Abs(LastOtherAnswerLocation.localPosition.y) >= _otherAnswerHolderHeight)
        {
            _otherAnswerHolderHeight += _otherAnswerHeightDifference;
            OtherAnswerHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _otherAnswerHolderHeight);
        }
    }

    /// <summary>
    /// Button handler; a manually added field starts empty.
    /// </summary>
    private void OnAddOtherAnswerOnEditClicked()
    {
        OnAddOtherAnswerOnEditClicked(true);
    }

    /// <summary>
    /// Adds a field to the edit window. When isSpawnedManually is false, the field is filled from
    /// the edited question's wrong answer at _otherAnswerCountOnEdit, which the caller sets first.
    /// SwitchTab targets are rewired as in the add form, with the edit song title field closing the
    /// loop.
    /// </summary>
    private void OnAddOtherAnswerOnEditClicked(bool isSpawnedManually)
    {
        var newInputField = GameObject.Instantiate(AnswerInputField, LastOtherAnswerLocationOnEdit.position, Quaternion.identity);
        LastOtherAnswerLocationOnEdit.localPosition = new Vector3(LastOtherAnswerLocationOnEdit.localPosition.x, LastOtherAnswerLocationOnEdit.localPosition.y - _otherAnswerHeightDifference, LastOtherAnswerLocationOnEdit.localPosition.z);
        newInputField.transform.SetParent(OtherAnswerHolderOnEdit.transform);
        newInputField.transform.localScale = Vector3.one;
        newInputField.name = "Wrong Answer " + _otherAnswerCountOnEdit;
        if(isSpawnedManually)
        {
            newInputField.GetComponent<InputField>().text = string.Empty;
            newOtherAnswerOnEdit.Add(string.Empty);
        }

        else
        {
            newInputField.GetComponent<InputField>().text = myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer[_otherAnswerCountOnEdit];
            newOtherAnswerOnEdit.Add(myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer[_otherAnswerCountOnEdit]);
        }
        
        newInputField.GetComponent<SwitchTab>().ChangePrev(OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<InputField>());
        newInputField.GetComponent<SwitchTab>().ChangeNext(EditSongTitleInput);
        OtherAnswerListOnEdit.Add(newInputField);
        EditSongTitleInput.GetComponent<SwitchTab>().ChangePrev(OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<InputField>());
        OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 2].GetComponent<SwitchTab>().ChangeNext(OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<InputField>());
        

        // Growth is measured against the holder's current rect height instead of a stored value,
        // adding one step to it.
        if (Mathf.Abs(LastOtherAnswerLocationOnEdit.localPosition.y) >= OtherAnswerHolderOnEdit.GetComponent<RectTransform>().rect.height)
        {
            OtherAnswerHolderOnEdit.GetComponent<RectTransform>().sizeDelta = new Vector2(0, OtherAnswerHolderOnEdit.GetComponent<RectTransform>().rect.height + _otherAnswerHeightDifference);
        }
    }

    /// <summary>
    /// Removes the add form's last wrong-answer field and its text entry together, keeping at least
    /// three fields. The marker moves back up one step so the next add reuses the freed slot, and
    /// the new last field is linked back to the song title field.
    /// </summary>
    private void OnRemoveOtherAnswerClicked()
    {
        if(OtherAnswerList.Count > 3)
        {
            newOtherAnswer.RemoveAt(newOtherAnswer.Count - 1);
            OtherAnswerList[OtherAnswerList.Count - 1].GetComponent<SelfDestroyer>().DestroySelf();
            OtherAnswerList.RemoveAt(OtherAnswerList.Count - 1);
            LastOtherAnswerLocation.localPosition = new Vector3(LastOtherAnswerLocation.localPosition.x, LastOtherAnswerLocation.localPosition.y + _otherAnswerHeightDifference, LastOtherAnswerLocation.localPosition.z);
            NewSongTitleInput.GetComponent<SwitchTab>().ChangePrev(OtherAnswerList[OtherAnswerList.Count - 1].GetComponent<InputField>());
            OtherAnswerList[OtherAnswerList.Count - 1].GetComponent<SwitchTab>().ChangeNext(NewSongTitleInput);
        }
    }

    /// <summary>
    /// Same as the add-form removal, for the edit window's own lists and marker.
    /// </summary>
    private void OnRemoveOtherAnswerOnEditClicked()
    {
        if(OtherAnswerListOnEdit.Count > 3)
        {
            newOtherAnswerOnEdit.RemoveAt(newOtherAnswerOnEdit.Count - 1);
            OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<SelfDestroyer>().DestroySelf();
            OtherAnswerListOnEdit.RemoveAt(OtherAnswerListOnEdit.Count - 1);
            LastOtherAnswerLocationOnEdit.localPosition = new Vector3(LastOtherAnswerLocationOnEdit.localPosition.x, LastOtherAnswerLocationOnEdit.localPosition.y + _otherAnswerHeightDifference, LastOtherAnswerLocationOnEdit.localPosition.z);
            EditSongTitleInput.GetComponent<SwitchTab>().ChangePrev(OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<InputField>());
            OtherAnswerListOnEdit[OtherAnswerListOnEdit.Count - 1].GetComponent<SwitchTab>().ChangeNext(EditSongTitleInput);
        }
    }

    /// <summary>
    /// Moves the remaining buttons back into a continuous column from the saved top and renumbers
    /// each one to its list position. The marker ends one step below the last button, where
    /// SpawnNewCategoryButton places the next one.
    /// </summary>
    private void RefreshCategoryButton()
    {
        LastButtonLocation.localPosition = _startButtonPosition;
        for (int i = 0; i < CategoryButtonList.Count; i++)
        {
            // The marker's local position is in the holder's space, so its world position is
            // copied onto the button.
            CategoryButtonList[i].transform.position = LastButtonLocation.position;
            CategoryButtonList[i].GetComponent<StandaloneCategoryButton>().CategoryIndex = i;
            LastButtonLocation.localPosition = new Vector3(LastButtonLocation.localPosition.x, LastButtonLocation.localPosition.y - _heightDifference, LastButtonLocation.localPosition.z);
        }
    }

        /// <summary>
        /// Re-lays the cards with the same even-left, odd-right rule SpawnNewQuestionInfo uses and
        /// renumbers each card to its list position, leaving both markers below their column's last
        /// card.
        /// </summary>
        private void RefreshQuestionInfo()
    {
        LastQuestionLocationLeft.localPosition = _startQuestionPositionLeft;
        LastQuestionLocationRight.localPosition = _startQuestionPositionRight;

        for (int i = 0; i < QuestionList.Count; i++)
        {
            bool isLeftSide = false;
            if(i % 2 == 0)
            {
                isLeftSide = true;
            }
            if(isLeftSide)
            {
                 QuestionList[i].transform.position= LastQuestionLocationLeft.position;
            }

            else
            {
                QuestionList[i].transform.position = LastQuestionLocationRight.position;
            }

            QuestionList[i].GetComponent<StandaloneQuestionInfo>().QuestionIndex = i;

            if(isLeftSide)
            {
                LastQuestionLocationLeft.localPosition = new Vector3(LastQuestionLocationLeft.localPosition.x, LastQuestionLocationLeft.localPosition.y - _questionHeightDifference, LastQuestionLocationLeft.localPosition.z);
            }

            else
            {
                LastQuestionLocationRight.localPosition = new Vector3(LastQuestionLocationRight.localPosition.x, LastQuestionLocationRight.localPosition.y - _questionHeightDifference, LastQuestionLocationRight.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Rebuilds myTarget from the Questions text asset in Resources. Expected layout: a QuestionDB
    /// root with Categories elements carrying name and points; their children are questions with
    /// questionText, correct, songUrl and an optional title, and each question's children carry
    /// answerText.
    /// </summary>
    private void LoadXML()
    {
        DeleteAllCategories();
        var questionsAsset = Resources.Load<TextAsset>("Questions");
        // With no resolver, the document does not fetch external resources such as DTDs while
        // parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(questionsAsset.text);
        // categoryIndex counts categories as they load, so AddNewQuestion appends to the category
        // just added; it ends equal to the category count.
        categoryIndex = 0;

        XmlNodeList cateogryList = xmlDoc.SelectNodes("QuestionDB/Categories");
        XmlNodeList questionList;
        // This local list hides the field of the same name; it is cleared and refilled for each
        // question.
        List<string> newOtherAnswer = new List<string>();
        foreach(XmlNode categoryInfo in cateogryList)
        {
            // points goes through int.Parse, so a value that is not an integer throws and ends the
            // load.
            AddNewCategory(new QuestionsXML.Category(categoryInfo.Attributes["name"].Value,int.Parse(categoryInfo.Attributes["points"].Value)));
            questionList = categoryInfo.ChildNodes;
            foreach(XmlNode questionInfo in questionList)
            {
                newOtherAnswer.Clear();
                XmlNodeList otherAnswerList = questionInfo.ChildNodes;
                foreach(XmlNode otherAnswer in otherAnswerList)
                {
                    newOtherAnswer.Add(otherAnswer.Attributes["answerText"].Value);
                }
                // A question without a title attribute gets an empty song title; the other
                // attributes are looked up without a null check.
                AddNewQuestion(new QuestionsXML.QuestionInfo(questionInfo.Attributes["questionText"].Value,questionInfo.Attributes["correct"].Value, questionInfo.Attributes["songUrl"].Value, newOtherAnswer) { SongTitle = questionInfo.Attributes["title"] != null ? questionInfo.Attributes["title"].Value : string.Empty });
            }
            categoryIndex++;
        }
        // The buttons are spawned by the coroutine once all the data is in place.
        StartCoroutine(SpawnCategoryButton());
    }

    /// <summary>
    /// Writes myTarget to Questions.xml, tab-indented, in the layout LoadXML reads, with Question
    /// and Answer as element names. The title attribute is always written, so a question with no
    /// title gets an empty one.
    /// </summary>
    private void SaveXML()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.IndentChars = ("\t");
        // The path is relative, so the file lands in the process's current working directory, and
        // any file already there is overwritten.
        XmlWriter writer = XmlWriter.Create("Questions.xml", settings);
        writer.WriteStartDocument();
        writer.WriteStartElement("QuestionDB");
        for (int i = 0;i<myTarget.CategoryList.Count;i++)
        {
            writer.WriteStartElement("Categories");
            writer.WriteAttributeString("name", myTarget.CategoryList[i].CategoryName);
            writer.WriteAttributeString("points", myTarget.CategoryList[i].PointToUnlock.ToString());
            for(int j=0;j<myTarget.CategoryList[i].Questions.Count;j++)
            {
                writer.WriteStartElement("Question");
                writer.WriteAttributeString("questionText", myTarget.CategoryList[i].Questions[j].QuestionText);
                writer.WriteAttributeString("correct", myTarget.CategoryList[i].Questions[j].CorrectAnswer);
                writer.WriteAttributeString("title", myTarget.CategoryList[i].Questions[j].SongTitle);
                writer.WriteAttributeString("songUrl", myTarget.CategoryList[i].Questions[j].SongUrl);

                for(int k =0;k<myTarget.CategoryList[i].Questions[j].OtherAnswer.Count;k++)
                {
                    writer.WriteStartElement("Answer");
                    writer.WriteAttributeString("answerText", myTarget.CategoryList[i].Questions[j].OtherAnswer[k]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Close();
        Debug.Log("XML Saved");
    }

    /// <summary>
    /// Point fields reset to "0" rather than empty so they read as a number.
    /// </summary>
    private void ClearCategoryInputField()
    {
        // Both the add and edit forms are cleared, so confirming a category edit also clears the
        // add form.
        NewCategoryNameInput.text = string.Empty;
        NewPointToUnlockInput.text = 0.ToString();
        EditCategoryNameInput.text = string.Empty;
        EditPointToUnlockInput.text = 0.ToString();
    }

    /// <summary>
    /// True when url is longer than tailLength and its last tailLength characters equal tailString,
    /// compared case-sensitively. With ".m4a", "song.m4a" passes, ".m4a" alone fails on length and
    /// "song.M4A" fails the comparison.
    /// </summary>
    private bool IsUrlAllowed(string url, int tailLength, string tailString)
    {
        if(tailLength >= url.Length)
        {
            return false;
        }
        return (url.Substring(url.Length-tailLength) == tailString);
    }

    /// <summary>
    /// Checks the shared name and points fields filled by the add or edit handler, and only the
    /// first failing rule shows an alert. The name is compared only with the empty string, so a
    /// name made of spaces passes.
    /// </summary>
    private bool IsCategoryValid()
    {
        if (newCategoryName == string.Empty)
        {
            ShowAlert("Category name cannot be empty");
            return false;
        }
        else if(newPointToUnlock < 0)
        {
            ShowAlert("Point to unlock cannot be negative");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks the shared question fields in a fixed order (title, correct answer, url present, url
    /// ending, then wrong answers) and shows the alert for the first that fails. With the url
    /// "a.mp3" and an empty title, only the title alert appears.
    /// </summary>
    private bool IsQuestionValid()
    {
        bool SongURLValid = IsUrlAllowed(newSongUrl, 4, ".m4a");
        bool otherAnswerValid = true;
        // Any empty entry fails the wrong-answer check; an empty list passes.
        for(int i=0;i<newOtherAnswer.Count;i++)
        {
            if(newOtherAnswer[i] == string.Empty)
            {
                otherAnswerValid = false;
                break;
            }
        }

        if (newSongTitle == string.Empty)
        {
            ShowAlert("Song title cannot be empty");
            return false;
        }

        else if (newCorrectAnswer == string.Empty)
        {
            ShowAlert("Correct Answer cannot be empty");
            return false;
        }

        else if (newSongUrl == string.Empty)
        {
            ShowAlert("Song Url cannot be empty");
            return false;
        }

        else if(SongURLValid == false)
        {
            ShowAlert("Song Url have to be ended with .m4a");
            return false;
        }

        else if(otherAnswerValid == false)
        {
            ShowAlert("Wrong answers cannot be empty");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called at the start of LoadXML so a load starts from an empty category list.
    /// </summary>
    private void DeleteAllCategories()
    {
        myTarget.CategoryList.Clear();
    }

    /// <summary>
    /// These remove by index from the data only; callers update the UI lists and refresh them.
    /// DeleteQuestion acts on the shown category.
    /// </summary>
    private void DeleteCategory(int index)
    {
        myTarget.CategoryList.RemoveAt(index);
    }

    

    private void DeleteQuestion(int index)
    {
        myTarget.CategoryList[categoryIndex].Questions.RemoveAt(index);
    }

    /// <summary>
    /// Writes the edit values into the category at editCategoryIndex, then clears the category
    /// forms.
    /// </summary>
    private void EditCategory()
    {
        myTarget.CategoryList[editCategoryIndex].CategoryName = newCategoryName;
        myTarget.CategoryList[editCategoryIndex].PointToUnlock = newPointToUnlock;
        ClearCategoryInputField();
    }

    /// <summary>
    /// Replaces the stored wrong answers with newOtherAnswer and updates the title, correct answer
    /// and url; the question text is left as it was.
    /// </summary>
    private void EditQuestion()
    {
        myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer.Clear();
        myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].SongTitle = newSongTitle;
        myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].CorrectAnswer = newCorrectAnswer;
        myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].SongUrl = newSongUrl;
        for(int i=0;i<newOtherAnswer.Count;i++)
        {
            myTarget.CategoryList[categoryIndex].Questions[editQuestionIndex].OtherAnswer.Add(newOtherAnswer[i]);
        }
    }

    /// <summary>
    /// Builds a category from the form values; the overload below appends a ready category and is
    /// used by LoadXML.
    /// </summary>
    private void AddNewCategory()
    {
        myTarget.CategoryList.Add(new QuestionsXML.Category(newCategoryName, newPointToUnlock));
    }

    private void AddNewCategory(QuestionsXML.Category newCategory)
    {
        myTarget.CategoryList.Add(newCategory);
    }

    private void AddNewQuestion()
    {
        // The new question is built from newQuestionText, the correct answer, the url, the shared
        // wrong-answer list and the entered song title.
        myTarget.CategoryList[categoryIndex].Questions.Add(new QuestionsXML.QuestionInfo(newQuestionText, newCorrectAnswer,newSongUrl,newOtherAnswer) { SongTitle = newSongTitle });
    }

    /// <summary>
    /// Appends to categoryIndex, so callers must set it first; LoadXML keeps it on the category
    /// just added.
    /// </summary>
    private void AddNewQuestion(QuestionsXML.QuestionInfo newQuestion)
    {
        myTarget.CategoryList[categoryIndex].Questions.Add(newQuestion);
    }

    /// <summary>
    /// Puts the message in the shared alert window, which Update closes on Enter or Escape.
    /// </summary>
    private void ShowAlert(string alert)
    {
        AlertText.text = alert;
        WindowAlert.SetActive(true);
    }
}
