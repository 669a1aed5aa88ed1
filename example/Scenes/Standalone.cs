// Scene Standalone (4): the question editor. StandaloneXMLManager with QuestionsXML, QuitApplication
// with its window and button; the category list with its row prefab (view, edit, delete), the
// question screen with its tile prefab and the wrong-answer field prefab; the add and edit windows
// with three starter wrong-answer fields each, every input field linked for Tab and Shift+Tab; the
// delete confirmations, the alert and an EventSystem.
using System.Collections.Generic;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Fills the question editor scene: one object carries QuestionsXML and
        /// StandaloneXMLManager, and what is built under the canvas (screens, windows, prefabs,
        /// inputs) goes into the manager's fields, apart from the quit window, which goes to
        /// QuitApplication.
        /// </summary>
        static void BuildStandalone()
        {
            // Unity UI delivers clicks, focus and typing only through an EventSystem, so without
            // it none of the editor's buttons or input fields would respond.
            Build.Add<EventSystem>("EventSystem");
            var managerObject = Build.Obj("StandaloneXMLManager");
            managerObject.AddComponent<QuestionsXML>();
            var manager = managerObject.AddComponent<StandaloneXMLManager>();
            // The four lists are set to new empty lists here, so the manager starts with empty,
            // non-null lists for its rows, tiles and answer fields.
            manager.CategoryButtonList = new List<GameObject>();
            manager.QuestionList = new List<GameObject>();
            manager.OtherAnswerList = new List<GameObject>();
            manager.OtherAnswerListOnEdit = new List<GameObject>();
            var quit = Build.Add<QuitApplication>("QuitApplication");

            var canvas = Build.Obj("Canvas");
            manager.CategoryTitle = Build.Text("Title", canvas, "Category List");
            manager.SaveXMLButton = Build.Button("SaveButton", canvas, "Save");
            // Exit only shows the quit window; the actual quit button is the QuitButton built
            // inside that window further down.
            Build.Button("ExitButton", canvas, "Exit").onClick.AddListener(quit.ShowQuitWindow);

            // The category list: name and points to add, and the rows under the holder.
            var categories = Build.Obj("CategoryCanvas", canvas);
            manager.CategoryCanvas = categories;
            manager.NewCategoryNameInput = StandaloneField("NewCategoryName", categories, 0);
            // The second field sits at y -40, one 40-unit field height below the first.
            manager.NewPointToUnlockInput = StandaloneField("NewPoints", categories, -40);
            // Linking in both directions closes a two-field ring: Tab moves name → points → name,
            // and Shift+Tab runs the same loop backwards.
            StandaloneLink(manager.NewCategoryNameInput, manager.NewPointToUnlockInput);
            StandaloneLink(manager.NewPointToUnlockInput, manager.NewCategoryNameInput);
            manager.AddNewCategoryButton = Build.Button("AddCategoryButton", categories, "Add Category");
            manager.CategoryHolder = StandaloneHolder("CategoryHolder", categories, 400);
            // The marker is created inside the holder, so its transform lives in the holder's
            // local space before the manager receives it as LastButtonLocation.
            manager.LastButtonLocation = Build.Obj("LastButtonLocation", manager.CategoryHolder).transform;

            // The row is made a prefab before its parts are added, so View, Edit and Delete become
            // part of the prefab stored in CategoryButton.
            var row = Engine.MakePrefab(Build.Obj("CategoryRow"));
            var view = Build.Button("View", row);
            // View is built without a label, so this separate Text under it becomes ViewText, the
            // label handed to the row script.
            var viewText = Build.Text("Text", view.gameObject);
            var edit = Build.Button("Edit", row, "Edit");
            var delete = Build.Button("Delete", row, "Delete");
            ((RectTransform)row.transform).sizeDelta = new Vector2(400, 60);
            var rowScript = row.AddComponent<StandaloneCategoryButton>();
            rowScript.ViewButton = view;
            rowScript.ViewText = viewText;
            rowScript.EditButton = edit;
            rowScript.DeleteButton = delete;
            manager.CategoryButton = row;

            // The question screen: the add form with its wrong answers, and the tiles in two columns.
            var questions = Build.Obj("QuestionCanvas", canvas);
            manager.QuestionCanvas = questions;
            manager.BackToCategoryButton = Build.Button("BackButton", questions, "Back");
            manager.NewSongTitleInput = StandaloneField("NewSongTitle", questions, 0);
            manager.NewCorrectAnswerInput = StandaloneField("NewCorrectAnswer", questions, -40);
            manager.NewSongUrlInput = StandaloneField("NewSongUrl", questions, -80);
            manager.OtherAnswerHolder = StandaloneHolder("OtherAnswerHolder", questions, 120);
            // firstNumber 1 names the starters WrongAnswer1 to WrongAnswer3, and the out argument
            // writes them straight into StarterAnswerInputField. The correct-answer field fills
            // the singer slot, which gives the Tab ring title → correct answer → url → three
            // answers → title.
            manager.LastOtherAnswerLocation = StandaloneAnswers(manager.OtherAnswerHolder, 1, manager.NewSongTitleInput, manager.NewCorrectAnswerInput, manager.NewSongUrlInput, out manager.StarterAnswerInputField);
            manager.AddOtherAnswerButton = Build.Button("AddWrongAnswerButton", questions, "+ Wrong Answer");
            manager.RemoveOtherAnswerButton = Build.Button("RemoveWrongAnswerButton", questions, "- Wrong Answer");
            manager.AddNewQuestionButton = Build.Button("AddQuestionButton", questions, "Add Question");
            manager.QuestionHolder = StandaloneHolder("QuestionHolder", questions, 300);
            // The two column markers at x -160 and 160 put the column centres 320 apart; with
            // 300-wide tiles that leaves a 20-unit gap between the columns.
            manager.LastQuestionLocationLeft = Build.Obj("LastQuestionLocationLeft", manager.QuestionHolder).transform;
            manager.LastQuestionLocationLeft.localPosition = new Vector3(-160, 0, 0);
            manager.LastQuestionLocationRight = Build.Obj("LastQuestionLocationRight", manager.QuestionHolder).transform;
            manager.LastQuestionLocationRight.localPosition = new Vector3(160, 0, 0);

            var tile = Engine.MakePrefab(Build.Obj("QuestionTile"));
            var info = Build.Text("Info", tile);
            var editQuestion = Build.Button("Edit", tile, "Edit");
            var deleteQuestion = Build.Button("Delete", tile, "Delete");
            ((RectTransform)tile.transform).sizeDelta = new Vector2(300, 60);
            var tileScript = tile.AddComponent<StandaloneQuestionInfo>();
            tileScript.InfoText = info;
            tileScript.EditButton = editQuestion;
            tileScript.DeleteButton = deleteQuestion;
            manager.QuestionInfoObject = tile;

            // The wrong-answer prefab matches the starter fields, at 300 by 40 with SwitchTab and
            // SelfDestroyer, so fields made from it have the same size and components as the
            // starters.
            var answer = Engine.MakePrefab(Build.Obj("Wrong Answer"));
            var answerText = Build.Text("Text", answer);
            answer.AddComponent<Image>();
            answer.AddComponent<InputField>().textComponent = answerText;
            answer.AddComponent<SwitchTab>();
            answer.AddComponent<SelfDestroyer>();
            ((RectTransform)answer.transform).sizeDelta = new Vector2(300, 40);
            manager.AnswerInputField = answer;

            // The category edit window.
            var editWindow = Build.Obj("EditWindow", canvas);
            manager.EditWindow = editWindow;
            manager.EditCategoryNameInput = StandaloneField("EditCategoryName", editWindow, 0);
            manager.EditPointToUnlockInput = StandaloneField("EditPoints", editWindow, -40);
            // The edit window repeats the name/points two-field Tab ring of the category list.
            StandaloneLink(manager.EditCategoryNameInput, manager.EditPointToUnlockInput);
            StandaloneLink(manager.EditPointToUnlockInput, manager.EditCategoryNameInput);
            manager.ConfirmEditButton = Build.Button("ConfirmEditButton", editWindow, "Save Changes");

            // The question edit window; its starter wrong answers are numbered from 0, as the
            // fields the manager adds to it are.
            var editQuestionWindow = Build.Obj("EditQuestionWindow", canvas);
            manager.EditQuestionWindow = editQuestionWindow;
            manager.EditSongTitleInput = StandaloneField("EditSongTitle", editQuestionWindow, 0);
            manager.EditCorrectAnswerInput = StandaloneField("EditCorrectAnswer", editQuestionWindow, -40);
            manager.EditSongUrlInput = StandaloneField("EditSongUrl", editQuestionWindow, -80);
            manager.OtherAnswerHolderOnEdit = StandaloneHolder("OtherAnswerHolder", editQuestionWindow, 120);
            // The layout is the same as the add form: the holder is 120 high, the starters sit at
            // y 0, -40 and -80 with the next-field marker at -120, and the edit title, correct
            // answer and url lead into the ring.
            manager.LastOtherAnswerLocationOnEdit = StandaloneAnswers(manager.OtherAnswerHolderOnEdit, 0, manager.EditSongTitleInput, manager.EditCorrectAnswerInput, manager.EditSongUrlInput, out manager.StarterAnswerInputFieldOnEdit);
            manager.AddOtherAnswerButtonOnEdit = Build.Button("AddWrongAnswerButton", editQuestionWindow, "+ Wrong Answer");
            manager.RemoveOtherAnswerButtonOnEdit = Build.Button("RemoveWrongAnswerButton", editQuestionWindow, "- Wrong Answer");
            manager.ConfirmEditQuestionButton = Build.Button("ConfirmEditButton", editQuestionWindow, "Save Changes");

            // The delete confirmations: Yes deletes and closes, No closes.
            var deleteWindow = Build.Obj("DeleteConfirmationWindow", canvas);
            manager.DeleteConfirmationWindow = deleteWindow;
            manager.DeleteConfirmationText = Build.Text("Text", deleteWindow);
            // StandaloneClose returns the button it was given, so in one step the Yes button gets
            // its closing behaviour and is stored as ConfirmDeleteButton.
            manager.ConfirmDeleteButton = StandaloneClose(Build.Button("YesButton", deleteWindow, "Yes"), deleteWindow);
            // No needs no manager field because it only closes, so the returned button is dropped.
            StandaloneClose(Build.Button("NoButton", deleteWindow, "No"), deleteWindow);

            var deleteQuestionWindow = Build.Obj("DeleteQuestionConfirmationWindow", canvas);
            manager.DeleteQuestionConfirmationWindow = deleteQuestionWindow;
            manager.DeleteQuestionConfirmationText = Build.Text("Text", deleteQuestionWindow);
            manager.ConfirmDeleteQuestionButton = StandaloneClose(Build.Button("YesButton", deleteQuestionWindow, "Yes"), deleteQuestionWindow);
            StandaloneClose(Build.Button("NoButton", deleteQuestionWindow, "No"), deleteQuestionWindow);

            var quitWindow = Build.Obj("QuitWindow", canvas);
            Build.Text("Text", quitWindow, "Quit the editor?");
            quit.QuitConfirmationWindow = quitWindow;
            // QuitButton goes to QuitApplication with no listener added in this method, while
            // Cancel is wired directly to HideQuitWindow.
            quit.QuitButton = Build.Button("QuitButton", quitWindow, "Quit");
            Build.Button("CancelButton", quitWindow, "Cancel").onClick.AddListener(quit.HideQuitWindow);

            var alert = Build.Obj("WindowAlert", canvas);
            manager.WindowAlert = alert;
            manager.AlertText = Build.Text("AlertText", alert);
            // Like the No buttons, the alert's OK only closes its window, so the button is not
            // kept.
            StandaloneClose(Build.Button("OkButton", alert, "OK"), alert);
        }

        /// <summary>An input field with its SwitchTab, at a height within its parent.</summary>
        static InputField StandaloneField(string name, GameObject parent, float y)
        {
            // StandaloneLink looks up this SwitchTab with GetComponent, so any field passed to it
            // must come from here or carry a SwitchTab of its own.
            var field = Build.Input(name, parent);
            field.gameObject.AddComponent<SwitchTab>();
            // Only y is set; x and z stay 0, so every field shares its parent's x origin and the
            // fields differ only by height.
            field.transform.localPosition = new Vector3(0, y, 0);
            return field;
        }

        /// <summary>Tab on the first field moves to the second, Shift+Tab on the second back to the first.</summary>
        static void StandaloneLink(InputField from, InputField to)
        {
            // One call sets both ends of a single edge, the Tab target on from and the Shift+Tab
            // target on to, so a ring needs one call per edge.
            from.GetComponent<SwitchTab>().nextInput = to;
            to.GetComponent<SwitchTab>().prevInput = from;
        }

        /// <summary>
        /// Only the height is given; the sizeDelta width stays 0, and the height is 400 for
        /// categories, 120 for answers and 300 for questions.
        /// </summary>
        static GameObject StandaloneHolder(string name, GameObject parent, float height)
        {
            var holder = Build.Obj(name, parent);
            ((RectTransform)holder.transform).sizeDelta = new Vector2(0, height);
            return holder;
        }

        /// <summary>
        /// Three starter wrong-answer fields, one field height apart, in the tab ring title → singer →
        /// url → answers → title; returns the spot where the next field goes.
        /// </summary>
        static Transform StandaloneAnswers(GameObject holder, int firstNumber, InputField title, InputField singer, InputField url, out GameObject[] starters)
        {
            StandaloneLink(title, singer);
            StandaloneLink(singer, url);
            // previous walks the chain: it starts at url and each new field is linked after it, so
            // the three passes give url → first → second → third answer.
            var previous = url;
            starters = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                var field = Build.Input("WrongAnswer" + (firstNumber + i), holder);
                ((RectTransform)field.transform).sizeDelta = new Vector2(300, 40);
                field.transform.localPosition = new Vector3(0, -40 * i, 0);
                field.gameObject.AddComponent<SwitchTab>();
                field.gameObject.AddComponent<SelfDestroyer>();
                StandaloneLink(previous, field);
                previous = field;
                starters[i] = field.gameObject;
            }
            // Linking the last answer back to title closes the ring: Tab from the third answer
            // returns to title, and Shift+Tab from title reaches the third answer.
            StandaloneLink(previous, title);
            var last = Build.Obj("LastOtherAnswerLocation", holder).transform;
            // The marker at -120 is one 40-unit step past the third field at -80, the spot a
            // fourth field would take.
            last.localPosition = new Vector3(0, -120, 0);
            return last;
        }

        /// <summary>A CloseButton on the button that hides the window when clicked.</summary>
        static Button StandaloneClose(Button button, GameObject window)
        {
            // ObjectToClose is the window, not the button, so a click hides the whole window.
            button.gameObject.AddComponent<CloseButton>().ObjectToClose = window;
            return button;
        }
    }
}
