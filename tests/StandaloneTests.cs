// The question editor (Standalone scene): E1–E6 of JOBS.md and the checks they rest on.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh instance, so the constructor loads the Standalone editor inside a new
    /// temporary directory and Dispose removes it. Tests drive the editor with type, click and key
    /// commands and compare the visible rows and tiles with the QuestionsXML data behind them.
    /// </summary>
    public class StandaloneTests : SceneTest
    {
        /// <summary>
        /// Path prefixes for the category list, the question view and the question edit window.
        /// List ends in a slash so a row's name can be appended, as in List + "Pop Hits/View".
        /// </summary>
        const string List = "Canvas/CategoryCanvas/CategoryHolder/";
        const string Form = "Canvas/QuestionCanvas/";
        const string Edit = "Canvas/EditQuestionWindow/";
        /// <summary>
        /// The working directory is shared by the whole process, so the one in force before the
        /// test is kept for Dispose to restore.
        /// </summary>
        readonly string cwd = Directory.GetCurrentDirectory();
        /// <summary>
        /// A new GUID in "N" form gives each instance its own folder, so one test's Questions.xml
        /// never meets another's.
        /// </summary>
        readonly string work = Path.Combine(Path.GetTempPath(), "standalone-tests", Guid.NewGuid().ToString("N"));

        public StandaloneTests()
        {
            // E6 writes Questions.xml in the working directory.
            Directory.CreateDirectory(work);
            // The directory changes before Load so that anything the scene writes by relative path
            // lands in work.
            Directory.SetCurrentDirectory(work);
            Load("Standalone");
            // The wait lets the scene build its category rows before any test reads them.
            Run("wait 0.2");
        }

        public override void Dispose()
        {
            // The scene is torn down first, then the directory is restored; a failed delete is
            // ignored so cleanup cannot fail the test.
            base.Dispose();
            Directory.SetCurrentDirectory(cwd);
            try { Directory.Delete(work, true); } catch (Exception) { }
        }

        /// <summary>
        /// Looked up again on each access; tests read CategoryList from it to check the editor's
        /// data against what the screen shows.
        /// </summary>
        static QuestionsXML Data { get { return UnityEngine.Object.FindObjectOfType<QuestionsXML>(); } }

        /// <summary>
        /// Returns the Text at path; GameObject.Find gives null for a path it cannot find, so this
        /// throws rather than returning an empty string.
        /// </summary>
        static string Label(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

        /// <summary>
        /// Tile texts in hierarchy order, each in the form singer - title.
        /// </summary>
        static string[] Tiles() { return GameObject.Find(Form + "QuestionHolder").GetComponentsInChildren<StandaloneQuestionInfo>().Select(t => t.InfoText.text).ToArray(); }

        /// <summary>
        /// Name of the focused object. The first three wrong-answer fields are WrongAnswer1 to
        /// WrongAnswer3, and fields added later are Wrong Answer 4 and up.
        /// </summary>
        static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }

        /// <summary>Types into a field whose name has spaces (the wrong-answer fields the editor adds).</summary>
        static void Fill(string path, string text) { GameObject.Find(path).GetComponent<InputField>().text = text; }

        /// <summary>
        /// Fills the title, correct answer, url and three wrong answers in the add form, then
        /// clicks Add, all in one Run. An empty argument leaves that field empty so a test can
        /// trigger its alert.
        /// </summary>
        string Question(string title, string singer, string url, string a1 = "Remy Dusk", string a2 = "Juno Reef", string a3 = "Nell Ashby")
        {
            return Run("type " + Form + "NewSongTitle " + title, "type " + Form + "NewCorrectAnswer " + singer, "type " + Form + "NewSongUrl " + url,
                "type " + Form + "OtherAnswerHolder/WrongAnswer1 " + a1, "type " + Form + "OtherAnswerHolder/WrongAnswer2 " + a2,
                "type " + Form + "OtherAnswerHolder/WrongAnswer3 " + a3, "click " + Form + "AddQuestionButton");
        }

        [Fact]
        public void E1_StartsWithEveryCategoryOfQuestionsXmlAsNameAndPoints()
        {
            // TrimEnd drops List's slash for Find. Each row is named after its category and shows
            // name - points.
            var rows = GameObject.Find(List.TrimEnd('/')).GetComponentsInChildren<StandaloneCategoryButton>();
            Assert.Equal(27, rows.Length);
            Assert.Equal("Warm Up - 0 points", rows[0].ViewText.text);
            Assert.Equal("Pop Hits - 10 points", Label(List + "Pop Hits/View/Text"));
            Assert.Empty(Errors());
        }

        [Fact]
        public void E2_CategoryIsAddedEditedAndDeletedAfterTheConfirmation()
        {
            // The new category is the 28th, at index 27 in CategoryList.
            Run("type Canvas/CategoryCanvas/NewCategoryName Film Scores", "type Canvas/CategoryCanvas/NewPoints 15", "click Canvas/CategoryCanvas/AddCategoryButton");
            Assert.Equal("Film Scores - 15 points", Label(List + "Film Scores/View/Text"));

            Run("click " + List + "Film Scores/Edit", "type Canvas/EditWindow/EditCategoryName Movie Themes", "type Canvas/EditWindow/EditPoints 25", "click Canvas/EditWindow/ConfirmEditButton");
            // The row keeps its first name as its object name while its text shows the edit, so it
            // is still found as Film Scores.
            Assert.Equal("Movie Themes - 25 points", Label(List + "Film Scores/View/Text"));
            Assert.Equal("Movie Themes", Data.CategoryList[27].CategoryName);

            Run("click " + List + "Warm Up/Delete", "click Canvas/DeleteConfirmationWindow/NoButton");
            // No closes the confirmation without deleting, so the 27 loaded categories plus 1
            // added still make 28.
            Assert.Equal(28, Data.CategoryList.Count);
            Run("click " + List + "Warm Up/Delete");
            Assert.Equal("Are you sure you want to delete Warm Up?", Label("Canvas/DeleteConfirmationWindow/Text"));
            Run("click Canvas/DeleteConfirmationWindow/YesButton");
            // Screen reports a hidden object with a "not shown" prefix.
            Assert.StartsWith("not shown", Screen(List + "Warm Up"));
            Assert.StartsWith("not shown", Screen("Canvas/DeleteConfirmationWindow"));
            // The rows after it are renumbered, so each still opens its own category.
            Run("click " + List + "Pop Hits/View");
            Assert.Equal("Pop Hits Category", Label("Canvas/Title"));
        }

        [Fact]
        public void E2_EmptyNameOrNegativePointsAreRefusedWithTheAlertAndPointsMustBeANumber()
        {
            Run("type Canvas/CategoryCanvas/NewPoints 5", "click Canvas/CategoryCanvas/AddCategoryButton");
            Assert.Equal("Category name cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            // The first Return dismisses the empty-name alert; the second submits the form again
            // with -1 points.
            Run("key Return", "type Canvas/CategoryCanvas/NewCategoryName Bad", "type Canvas/CategoryCanvas/NewPoints -1", "key Return");
            Assert.Equal("Point to unlock cannot be negative", Label("Canvas/WindowAlert/AlertText"));
            // Escape closes only the alert. The quit window, which Escape opens when nothing else
            // is open, stays hidden.
            Run("key Escape");
            Assert.StartsWith("not shown", Screen("Canvas/WindowAlert"));
            Assert.StartsWith("not shown", Screen("Canvas/QuitWindow"));

            // A type command with no text clears the name field.
            Run("click " + List + "Pop Hits/Edit", "type Canvas/EditWindow/EditCategoryName", "click Canvas/EditWindow/ConfirmEditButton");
            Assert.Equal("Category name cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            Assert.Equal("Pop Hits - 10 points", Label(List + "Pop Hits/View/Text"));
            // After the alert, Escape closes the edit window, and the row keeps its 10 points.
            Run("click Canvas/WindowAlert/OkButton", "key Escape");
            Assert.StartsWith("not shown", Screen("Canvas/EditWindow"));

            // Points that are not a number are refused with the alert and add nothing.
            Run("type Canvas/CategoryCanvas/NewCategoryName Odd", "type Canvas/CategoryCanvas/NewPoints ten", "click Canvas/CategoryCanvas/AddCategoryButton");
            Assert.Equal("Point to unlock must be a number", Label("Canvas/WindowAlert/AlertText"));
            // Parsing "ten" logs no error, and the count stays at the 27 loaded.
            Assert.Empty(Errors());
            Assert.Equal(27, Data.CategoryList.Count);
        }

        [Fact]
        public void E3_ViewShowsTheQuestionTilesInTwoColumnsAndBackReturns()
        {
            Run("click " + List + "Pop Hits/View");
            Assert.Equal("Pop Hits Category", Label("Canvas/Title"));
            // Pop Hits holds three questions, shown in their stored order.
            Assert.Equal(new[] { "Kit Marlow - Sugar Static", "Penny Lark - Confetti Heart", "Zola Brightwater - Bubblegum Satellite" }, Tiles());
            var tiles = GameObject.Find(Form + "QuestionHolder").GetComponentsInChildren<StandaloneQuestionInfo>().Select(t => t.transform.localPosition).ToArray();
            // The first two tiles share a row, with the second to the right; the third starts the
            // next row under the first.
            Assert.True(tiles[0].x < tiles[1].x && tiles[0].y == tiles[1].y);
            Assert.True(tiles[2].x == tiles[0].x && tiles[2].y < tiles[0].y);

            Run("click " + Form + "BackButton");
            Assert.Equal("Category List", Label("Canvas/Title"));
            Assert.StartsWith("not shown", Screen(Form));
            Run("click " + List + "Rock Anthems/View");
            Assert.Equal(new[] { "Rex Cinder - Thunder Under Glass", "Dane Ironside - Gravel Crown", "Vera Stomp - Amplifier Moon" }, Tiles());
            // After Back, another category's first tile takes the same position, so the layout
            // restarts rather than continuing after the old tiles.
            Assert.Equal(tiles[0], GameObject.Find(Form + "QuestionHolder/Rex Cinder - Thunder Under Glass").transform.localPosition);
        }

        [Fact]
        public void E4_QuestionIsAddedEditedWithItsExtraWrongAnswersRebuiltAndDeleted()
        {
            Run("click " + List + "Pop Hits/View");
            // The added question goes to the end: tile 3 on screen and Questions[3] of Pop Hits,
            // which is CategoryList[1].
            Question("Neon Rain", "Ivy Castell", "neon.m4a");
            Assert.Equal("Ivy Castell - Neon Rain", Tiles()[3]);
            Assert.Equal("Neon Rain", Data.CategoryList[1].Questions[3].SongTitle);

            // The edit window opens with three wrong-answer fields. The field the button adds is
            // found as Wrong Answer 2 and is set with Fill because its name has spaces.
            Run("click " + Form + "QuestionHolder/Ivy Castell - Neon Rain/Edit", "type " + Edit + "EditSongTitle Neon Rain Live", "click " + Edit + "AddWrongAnswerButton");
            Fill(Edit + "OtherAnswerHolder/Wrong Answer 2", "Tam Quill");
            Run("click " + Edit + "ConfirmEditButton");
            Assert.Equal("Ivy Castell - Neon Rain Live", Tiles()[3]);
            // The extra answer is stored after the three the question was added with.
            Assert.Equal(new[] { "Remy Dusk", "Juno Reef", "Nell Ashby", "Tam Quill" }, Data.CategoryList[1].Questions[3].OtherAnswer);

            // Opening another question's edit window first shows that reopening rebuilds the
            // fields from the chosen question: the stored fourth answer comes back, listed as
            // Wrong Answer 3.
            Run("click " + Form + "QuestionHolder/Kit Marlow - Sugar Static/Edit", "key Escape", "click " + Form + "QuestionHolder/Ivy Castell - Neon Rain/Edit");
            Assert.Contains("Wrong Answer 3 input:\"Tam Quill\"", Screen(Edit + "OtherAnswerHolder"));
            Assert.Equal("Neon Rain Live", GameObject.Find(Edit + "EditSongTitle").GetComponent<InputField>().text);
            // The tile object keeps its first name, but the confirmation text uses the edited
            // title.
            Run("key Escape", "click " + Form + "QuestionHolder/Ivy Castell - Neon Rain/Delete");
            Assert.Equal("Are you sure you want to delete Ivy Castell - Neon Rain Live?", Label("Canvas/DeleteQuestionConfirmationWindow/Text"));
            Run("click Canvas/DeleteQuestionConfirmationWindow/YesButton");
            // Yes removes both the tile and the stored question, leaving three.
            Assert.Equal(3, Tiles().Length);
            Assert.Equal(3, Data.CategoryList[1].Questions.Count);
        }

        [Fact]
        public void E4_EachMissingOrBadFieldIsRefusedWithItsAlertInOrder()
        {
            Run("click " + List + "Pop Hits/View", "click " + Form + "AddQuestionButton");
            // Clicking Add on an empty form stops at the first check, the title. Each later call
            // fills one more field to reach the next alert in order.
            Assert.Equal("Song title cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            Question("Neon Rain", "", "");
            Assert.Equal("Correct Answer cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            Question("Neon Rain", "Ivy Castell", "");
            Assert.Equal("Song Url cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            // A bare .m4a and an upper-case .M4A are both refused.
            foreach (var url in new[] { ".m4a", "neon.M4A" })
            {
                Question("Neon Rain", "Ivy Castell", url);
                Assert.Equal("Song Url have to be ended with .m4a", Label("Canvas/WindowAlert/AlertText"));
            }
            Question("Neon Rain", "Ivy Castell", "neon.m4a", a2: "");
            Assert.Equal("Wrong answers cannot be empty", Label("Canvas/WindowAlert/AlertText"));
            // None of the refused questions was added.
            Assert.Equal(3, Tiles().Length);

            // An edit is checked the same way: the data's track ids are not .m4a urls.
            Run("click Canvas/WindowAlert/OkButton", "click " + Form + "QuestionHolder/Kit Marlow - Sugar Static/Edit", "click " + Edit + "ConfirmEditButton");
            Assert.Equal("Song Url have to be ended with .m4a", Label("Canvas/WindowAlert/AlertText"));
            // A refused edit leaves the edit window open.
            Assert.DoesNotContain("not shown", Screen("Canvas/EditQuestionWindow"));
        }

        [Fact]
        public void E5_WrongAnswerFieldsComeAndGoNeverBelowThreeAndTabMovesBetweenFields()
        {
            // Typing into the title focuses it. Tab then moves through the correct answer and url
            // to WrongAnswer1, and Shift+Tab goes back.
            Run("click " + List + "Pop Hits/View", "type " + Form + "NewSongTitle x", "key Tab");
            Assert.Equal("NewCorrectAnswer", Selected());
            Run("key Tab", "key Tab");
            Assert.Equal("WrongAnswer1", Selected());
            Run("key LeftShift+Tab");
            Assert.Equal("NewSongUrl", Selected());

            // Two clicks add Wrong Answer 4 and Wrong Answer 5 after the three fixed fields.
            Run("click " + Form + "AddWrongAnswerButton", "click " + Form + "AddWrongAnswerButton");
            Assert.Contains("Wrong Answer 5", Screen(Form + "OtherAnswerHolder"));
            Run("type " + Form + "OtherAnswerHolder/WrongAnswer3 x", "key Tab");
            // Tab goes from the last fixed field to the first added one and wraps from the last
            // field to the title; Shift+Tab from the title wraps to the last field.
            Assert.Equal("Wrong Answer 4", Selected());
            Run("key Tab", "key Tab");
            Assert.Equal("NewSongTitle", Selected());
            Run("key LeftShift+Tab");
            Assert.Equal("Wrong Answer 5", Selected());

            // Three removals with only two extra fields still leave three, because the fixed
            // fields are never removed.
            Run("click " + Form + "RemoveWrongAnswerButton", "click " + Form + "RemoveWrongAnswerButton", "click " + Form + "RemoveWrongAnswerButton");
            Assert.Equal(3, GameObject.Find(Form + "OtherAnswerHolder").GetComponentsInChildren<InputField>().Length);
            Run("type " + Form + "NewSongTitle x", "key LeftShift+Tab");
            // Shift+Tab from the title now lands on WrongAnswer3, so removed fields are gone from
            // the Tab cycle.
            Assert.Equal("WrongAnswer3", Selected());
        }

        [Fact]
        public void E6_SaveWritesQuestionsXmlHoldingWhatTheEditorShows()
        {
            // Return submits the new category as the Add button does.
            Run("type Canvas/CategoryCanvas/NewCategoryName Film Scores", "type Canvas/CategoryCanvas/NewPoints 15", "key Return", "click " + List + "Film Scores/View");
            Question("Neon Rain", "Ivy Castell", "neon.m4a");
            // Ctrl+S saves and logs XML Saved; the file lands in work because of the constructor's
            // directory change.
            Run("key LeftControl+S");
            Assert.True(Logged("XML Saved"));

            var saved = new XmlDocument();
            saved.Load(Path.Combine(work, "Questions.xml"));
            // Each Categories element under QuestionDB carries name and points, and these must
            // match CategoryList in count and order.
            var categories = saved.SelectNodes("QuestionDB/Categories").Cast<XmlNode>().ToList();
            Assert.Equal(Data.CategoryList.Select(c => c.CategoryName + "|" + c.PointToUnlock), categories.Select(c => c.Attributes["name"].Value + "|" + c.Attributes["points"].Value));
            var questions = categories.SelectMany(c => c.ChildNodes.Cast<XmlNode>()).ToList();
            var held = Data.CategoryList.SelectMany(c => c.Questions).ToList();
            // Each question element carries correct, title and songUrl, with one child per wrong
            // answer holding answerText. The joined strings must match the held questions one for
            // one.
            Assert.Equal(held.Select(q => q.CorrectAnswer + " - " + q.SongTitle + " " + q.SongUrl + " " + string.Join(",", q.OtherAnswer)),
                questions.Select(q => q.Attributes["correct"].Value + " - " + q.Attributes["title"].Value + " " + q.Attributes["songUrl"].Value + " " + string.Join(",", q.ChildNodes.Cast<XmlNode>().Select(a => a.Attributes["answerText"].Value))));
            Assert.Contains(questions, q => q.Attributes["title"].Value == "Neon Rain" && q.ParentNode.Attributes["name"].Value == "Film Scores");

            // With the file deleted, the Save button alone must write it again.
            File.Delete(Path.Combine(work, "Questions.xml"));
            Run("click Canvas/SaveButton");
            Assert.True(File.Exists(Path.Combine(work, "Questions.xml")));
        }

        [Fact]
        public void E6_EscapeClosesTheWindowOnTopOrTogglesTheQuitWindowWhoseButtonQuits()
        {
            // With the question view open, Escape goes back to the category list.
            Run("click " + List + "Pop Hits/View", "key Escape");
            Assert.Equal("Category List", Label("Canvas/Title"));
            // With nothing else open, Escape opens the quit window, and a second Escape closes it.
            Run("key Escape");
            Assert.DoesNotContain("not shown", Screen("Canvas/QuitWindow"));
            Run("key Escape");
            Assert.StartsWith("not shown", Screen("Canvas/QuitWindow"));
            // The exit button opens the quit window, whose Quit button ends the app, as seen
            // through Host.Quit.
            Run("click Canvas/ExitButton", "click Canvas/QuitWindow/QuitButton");
            Assert.True(Host.Quit);
        }

        [Fact]
        public void AfterAnEditEnterAndEscapeActOnTheScreenShownAgain()
        {
            // Return confirms the category edit and closes its window. The next Return must then
            // add the new category rather than act on the closed edit window.
            Run("click " + List + "Pop Hits/Edit", "type Canvas/EditWindow/EditPoints 12", "key Return");
            Run("type Canvas/CategoryCanvas/NewCategoryName Jazz Club", "type Canvas/CategoryCanvas/NewPoints 5", "key Return", "wait 0.1");
            Assert.Equal("Jazz Club - 5 points", Label(List + "Jazz Club/View/Text"));
            // Return confirms the question edit and hides its window; Escape then acts on the
            // question view beneath it.
            Run("click " + List + "Pop Hits/View", "click " + Form + "QuestionHolder/Kit Marlow - Sugar Static/Edit", "type " + Edit + "EditSongUrl kit.m4a", "key Return");
            Assert.StartsWith("not shown", Screen("Canvas/EditQuestionWindow"));
            Run("key Escape");
            Assert.Equal("Category List", Label("Canvas/Title"));
        }

        [Fact]
        public void AQuestionAddedAfterAnEditKeepsItsOwnWrongAnswers()
        {
            // Gives the first question a fourth wrong answer before a new question is added.
            Run("click " + List + "Pop Hits/View", "click " + Form + "QuestionHolder/Kit Marlow - Sugar Static/Edit", "type " + Edit + "EditSongUrl kit.m4a", "click " + Edit + "AddWrongAnswerButton");
            Fill(Edit + "OtherAnswerHolder/Wrong Answer 2", "Tam Quill");
            Run("click " + Edit + "ConfirmEditButton");
            Question("Neon Rain", "Ivy Castell", "neon.m4a", "Oda Fern", "Ivo Strand", "Luna Vex");
            // The new question keeps just the three answers typed for it, without the extra field
            // from the edit.
            Assert.Equal(new[] { "Oda Fern", "Ivo Strand", "Luna Vex" }, Data.CategoryList[1].Questions[3].OtherAnswer);
        }
    }
}
