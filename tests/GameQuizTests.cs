using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using SellaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Drives the Game scene: opening the curtain, starting a category, keys and choices.</summary>
    public abstract class GameSceneTest : SceneTest
    {
        protected const string Content = "Canvas/Categories/Scroll/Content/";

        protected static QuizManager Quiz { get { return GameObject.Find("QuizManager").GetComponent<QuizManager>(); } }
        protected static GameObject Find(string path) { return GameObject.Find(path); }
        protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }

        /// <summary>Loads Game and opens the curtain; the category screen shows after the wait.</summary>
        protected void Open()
        {
            Load("Game");
            Run("click Canvas/Title/Curtain", "wait 5");
        }

        protected void Start(string category)
        {
            Open();
            Run("click " + Content + category, "wait 1");
        }

        protected void Keys(string letters)
        {
            foreach (var c in letters) Assert.Equal("", Run("click Canvas/Quiz/Keyboard/Letters/" + c));
        }

        /// <summary>Clicks a choice that is right or wrong and still clickable.</summary>
        protected void Choose(bool right)
        {
            var choice = Quiz.AnswerButtonUI.First(a => a.IsAnswerCorrect == right && a.thisButton.interactable);
            Assert.Equal("", Run("click Canvas/Quiz/Choices/" + choice.name));
        }

        /// <summary>Clicks Next on whichever panel the finished question opened.</summary>
        protected void Next()
        {
            var panel = Find("Canvas/Quiz/PerfectAnswer/Complete") != null ? "PerfectAnswer" : "GoodAnswer";
            Assert.Equal("", Run("click Canvas/Quiz/" + panel + "/Complete/Next", "wait 1"));
        }

        protected string[] Boxes()
        {
            return Enumerable.Range(1, 20).Select(i => Find("Canvas/Quiz/Answers/Box" + i.ToString("00") + "/Letter"))
                .Where(t => t != null).Select(t => t.GetComponent<Text>().text).ToArray();
        }
    }

    public class GameQuizTests : GameSceneTest
    {
        // G1: saved totals and the title music; the curtain opens onto the category screen after the wait.
        [Fact]
        public void G1_CurtainOpensOntoCategoryScreen()
        {
            ObscuredPrefs.SetLong("GmoUQSu", 120);
            ObscuredPrefs.SetLong("J0kC0rz", 500);
            Load("Game");
            Assert.Equal(500L, (long)GameData.TotalScore);
            Assert.Contains("sound:Title", Screen("AudioManager/Music"));

            Run("click Canvas/Title/Curtain", "wait 1");
            Assert.Null(Find("Canvas/Categories"));
            Run("wait 2");
            Assert.NotNull(Find("Canvas/Categories"));
            Assert.NotNull(Find("Canvas/LiveBar"));
            Assert.NotNull(Find("Canvas/Option"));
            Assert.Equal("120", Text("Canvas/Score/Stars"));
            Assert.Contains("sound:CategoryMenu", Screen("AudioManager/Music"));
            Assert.Empty(Errors());

            // The score is saved as a long and read back whole.
            Restart();
            ObscuredPrefs.SetLong("GmoUQSu", 3000000000L);
            Load("Game");
            Assert.Equal(3000000000L, (long)GameData.Score);
        }

        // G2: a button per category; locks from flags and points, shown by unlockPreviousIndex,
        // stars, chest and new-icon from the saved status, scroll size from the buttons shown.
        [Fact]
        public void G2_CategoryListFollowsSavedFlagsAndStatus()
        {
            ObscuredPrefs.SetString("aEjd091", "001");
            ObscuredPrefs.SetString("j8uKmAE", "4,1");
            Open();
            var content = Find("Canvas/Categories/Scroll/Content");
            Assert.Equal(27, content.transform.childCount);
            Assert.Null(Find(Content + "Warm Up/Locked"));
            Assert.Equal("10", Text(Content + "Pop Hits/Locked/Points"));
            Assert.Null(Find(Content + "Ballads/Locked"));
            Assert.NotNull(Find(Content + "Encore"));
            Assert.Null(Find(Content + "Secret Stage"));
            Assert.NotNull(Find(Content + "Warm Up/Stars/Star3/Fill"));
            Assert.Contains("anim:Shake", Screen(Content + "Warm Up/Chest"));
            Assert.Null(Find(Content + "Pop Hits/Stars/Star1/Fill"));
            Assert.Null(Find(Content + "Pop Hits/New"));
            Assert.NotNull(Find(Content + "Ballads/New"));
            Assert.Equal(150 * 25.5f, ((RectTransform)content.transform).sizeDelta.y);

            // A refresh redraws three filled stars for status 5, here from the cheat after a finished quiz.
            Run("click Canvas/Cheat/UnlockAll", "click " + Content + "Warm Up", "wait 1");
            Keys("LUNAVEX"); Next(); Keys("MIRASOLVEG"); Next(); Keys("ODAFERN"); Next();
            Run("click Canvas/Quiz/CategoryPerfect/Back", "wait 1");
            Assert.NotNull(Find(Content + "Pop Hits/Stars/Star3/Fill"));
        }

        // G3: enough points unlock (deducted, saved, flag saved, bar animates away); too few: locked sound only.
        [Fact]
        public void G3_UnlockCategoryWithPoints()
        {
            ObscuredPrefs.SetLong("GmoUQSu", 25);
            Open();
            Run("click " + Content + "Pop Hits");
            Assert.Contains("anim:Unlock", Screen(Content + "Pop Hits/Locked"));
            Run("wait 1");
            Assert.Null(Find(Content + "Pop Hits/Locked"));
            Assert.Equal(15L, ObscuredPrefs.GetLong("GmoUQSu"));
            Assert.Equal('1', ObscuredPrefs.GetString("aEjd091")[1]);

            Run("click " + Content + "Ballads");
            Assert.Contains("sound:LockedClick", Screen("AudioManager/QuizSFX"));
            Assert.NotNull(Find(Content + "Ballads/Locked"));
            Assert.Equal(15L, (long)GameData.Score);
            Assert.Equal('0', ObscuredPrefs.GetString("aEjd091")[2]);
        }

        // G4: the track is looked up, downloaded as NN.m4a and played; question, 1/N and boxes show; the next track is prefetched.
        [Fact]
        public void G4_QuizStartsOnDownloadedPreview()
        {
            Start("Warm Up");
            Assert.True(File.Exists(Path.Combine(DataPath, "00.m4a")));
            Assert.True(Logged("MediaPlayerCtrl: playing 00.m4a"));
            Assert.Equal("Who sings this song?", Text("Canvas/Quiz/Question"));
            Assert.Equal("1/3", Text("Canvas/Quiz/Progress"));
            Assert.Equal(7, Boxes().Length);
            Assert.True(File.Exists(Path.Combine(DataPath, "01.m4a")));
        }

        // G4: no connection shows the no-internet label (and stops the category music, here started
        // while it still fades in); Try Again starts the quiz once the lookup answers.
        [Fact]
        public void G4_NoConnectionThenTryAgain()
        {
            Load("Game");
            Run("click Canvas/Title/Curtain", "wait 2.5");
            var port = new Uri(Host.Web.Url).Port;
            Host.Web.Stop();
            try
            {
                Run("click " + Content + "Warm Up", "wait 1");
                Assert.NotNull(Find("Canvas/Popups/NoInternet/Panel"));
                Assert.DoesNotContain("sound:", Screen("AudioManager/Music"));
                Assert.All(Errors(), e => Assert.StartsWith("[error] Download JSON failed", e));
                Run("click Canvas/Popups/NoInternet/Panel/TryAgain", "wait 1");
                Assert.NotNull(Find("Canvas/Popups/NoInternet/Panel"));
                Assert.Null(Find("Canvas/Quiz"));
            }
            finally { Host.Web.Start(port); }
            Run("click Canvas/Popups/NoInternet/Panel/TryAgain", "wait 1");
            Assert.Null(Find("Canvas/Popups/NoInternet"));
            Assert.Equal("Who sings this song?", Text("Canvas/Quiz/Question"));
            Assert.Equal("1/3", Text("Canvas/Quiz/Progress"));
        }

        // G4: a later question whose track id is unknown is passed over with the track-lost label.
        [Fact]
        public void G4_UnknownTrackIsPassedOver()
        {
            ObscuredPrefs.SetString("aEjd091", "001");
            Start("Ballads");
            Keys("ROSALINDFY");
            Next();
            Assert.NotNull(Find("Canvas/Popups/TrackLost/Panel"));
            Assert.Equal(60L, (long)GameData.Score);
            Run("click Canvas/Popups/TrackLost/Panel/Next", "wait 1");
            Assert.Equal("Who recorded this slow song?", Text("Canvas/Quiz/Question"));
            Assert.Equal("3/3", Text("Canvas/Quiz/Progress"));
        }

        // G4, G10: a category resumed after a restart on a question whose track is lost passes it over.
        [Fact]
        public void ResumedLostTrackIsPassedOver()
        {
            ObscuredPrefs.SetString("aEjd091", "001");
            Start("Ballads");
            Keys("ROSALINDFY");
            Run("click Canvas/Quiz/Back", "wait 1");
            Restart();
            Start("Ballads");
            Assert.NotNull(Find("Canvas/Popups/TrackLost/Panel"));
            Assert.Equal("Name the voice behind this ballad.", Text("Canvas/Quiz/Question"));
            Assert.Empty(Errors());
        }

        // G4, G7: Next waits for the track prefetched when the quiz opened.
        [Fact]
        public void NextWaitsForTheFirstPrefetch()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            Open();
            Run("click " + Content + "Pop Hits");
            while (Find("Canvas/Quiz") == null) Engine.Step();
            Choose(true);
            Next();
            Assert.Equal("2/3", Text("Canvas/Quiz/Progress"));
            Assert.False(Logged("cannot open"));
            Assert.True(Logged("MediaPlayerCtrl: playing 01.m4a"));
        }

        // G4 rule: a lost last track ends the category; nothing is saved, so it starts again at 1/3.
        [Fact]
        public void LostLastTrackEndsTheCategory()
        {
            ObscuredPrefs.SetString("aEjd091", "0001");
            Start("Rock Anthems");
            Choose(true);
            Next();
            Choose(true);
            Next();
            Run("click Canvas/Popups/TrackLost/Panel/Next", "wait 1");
            Assert.False(File.Exists(Path.Combine(DataPath, "02.m4a")));
            Assert.NotNull(Find("Canvas/Quiz/CategoryComplete"));
            Assert.Equal(3, SaveLoadHangman.GetCompletedCategoryStatus(3));
            Run("click Canvas/Quiz/Back", "wait 1", "click " + Content + "Rock Anthems", "wait 1");
            Assert.Equal("1/3", Text("Canvas/Quiz/Progress"));
            Assert.Empty(Errors());
        }

        // G5: a wrong letter counts, costs a life, shows the label and a star less; the word scores by
        // wrong count and shows the song; a right letter opens its boxes on both lines.
        [Fact]
        public void G5_HangmanLettersAndScore()
        {
            Start("Warm Up");
            Keys("LZ");
            Assert.NotNull(Find("Canvas/Quiz/Wrong/Label"));
            Assert.Equal(9, LiveManager.Instance.CurrentLive);
            Assert.Null(Find("Canvas/Quiz/Stars/Star3"));
            Assert.Contains("button(off)", Screen("Canvas/Quiz/Keyboard/Letters/Z"));
            Keys("UNAVEX");
            Run("wait 1");
            Assert.Equal(20L, (long)GameData.Score);
            Assert.Equal("Luna Vex", Text("Canvas/Quiz/GoodAnswer/ITunes/Singer"));
            Assert.Equal("Paper Lanterns", Text("Canvas/Quiz/GoodAnswer/ITunes/Title"));
            Assert.NotNull(Find("Canvas/Quiz/GoodAnswer/ITunes/Artwork"));

            Next();
            Keys("I");
            Assert.Equal(new[] { "", "I", "", "", "", "", "", "", "", "I", "" }, Boxes());
        }

        // G6, G12: a wrong choice costs ChoiceDamage lives, all gone from the bar, and disables it; the
        // right one scores; too few lives opens the out-of-lives shop instead.
        [Fact]
        public void G6_MultipleChoice()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            ObscuredPrefs.SetInt("rB3Mmwm", 5);
            Start("Pop Hits");
            Choose(false);
            Assert.Equal(3, LiveManager.Instance.CurrentLive);
            Run("wait 1");
            Assert.Null(Find("Canvas/LiveBar/Slot3/Left"));
            Assert.NotNull(Find("Canvas/LiveBar/Slot2/Left"));
            Assert.Single(Quiz.AnswerButtonUI, a => !a.thisButton.interactable);
            Choose(true);
            Assert.Equal(10L, (long)GameData.Score);
            Next();
            Choose(false);
            Choose(true);
            Assert.NotNull(Find("Canvas/Popups/LiveShop/Panel"));
            Assert.Equal(10L, (long)GameData.Score);
            Assert.Equal(1, LiveManager.Instance.CurrentLive);
        }

        // G7: Next moves progress to k/N, shows the next question and prefetches the one after.
        [Fact]
        public void G7_NextQuestion()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            Start("Pop Hits");
            Choose(true);
            Next();
            Assert.Equal("2/3", Text("Canvas/Quiz/Progress"));
            Assert.Equal("Which singer recorded this hit?", Text("Canvas/Quiz/Question"));
            Assert.True(Logged("lookup?id=1006"));
            Assert.True(File.Exists(Path.Combine(DataPath, "02.m4a")));
        }

        // G8: all perfect: status 4, totals and achievements, Perfect label, the chest ready to open.
        [Fact]
        public void G8_CategoryFinishedPerfect()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            Start("Pop Hits");
            Choose(true);
            Next();
            Choose(true);
            Next();
            Assert.False(Quiz.CanSkip()); // G11 rule: the last question with nothing skipped
            Choose(true);
            Next();
            Assert.Equal("POP HITS", Text("Canvas/Quiz/CategoryPerfect/Category"));
            Assert.Equal(4, SaveLoadHangman.GetCompletedCategoryStatus(1));
            Assert.Equal(1, ObscuredPrefs.GetInt("JSdXUFF"));
            Assert.Equal(1, ObscuredPrefs.GetInt("lrhxUfS"));
            Assert.True(Logged("ACHIEVEMENT_ID_COMPLETE_1") && Logged("ACHIEVEMENT_ID_PERFECT_1"));
            Run("pause", "resume"); // G22 rule: a finished quiz is not saved again
            Assert.False(SaveLoadHangman.IsDataExist(1));
            Run("click Canvas/Quiz/CategoryPerfect/Back", "wait 1");
            Assert.Contains("anim:Shake", Screen(Content + "Pop Hits/Chest"));
        }

        // G8 rule: the status follows the perfect count and is never lowered; a finished category's save is cleared.
        [Fact]
        public void CompletionStatusIsNeverLowered()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            ObscuredPrefs.SetString("j8uKmAE", "0,4");
            ObscuredPrefs.SetInt("rB3Mmwm", 10);
            Start("Pop Hits");
            Choose(false);
            Run("click Canvas/Quiz/Back", "wait 1", "click " + Content + "Pop Hits", "wait 1");
            Assert.True(SaveLoadHangman.IsDataExist(1));
            for (int i = 0; i < 3; i++) { Choose(false); Choose(true); Next(); }
            Assert.NotNull(Find("Canvas/Quiz/CategoryComplete"));
            Assert.Equal(4, SaveLoadHangman.GetCompletedCategoryStatus(1));
            Assert.Equal(0, ObscuredPrefs.GetInt("JSdXUFF"));
            Assert.False(SaveLoadHangman.IsDataExist(1));
        }

        // G9: the chest at status 4 opens the reward label; score and total rise, status 5 is saved,
        // and closing the label counts the score up.
        [Fact]
        public void G9_TreasureChest()
        {
            ObscuredPrefs.SetString("j8uKmAE", "4");
            Open();
            Run("click " + Content + "Warm Up/Chest", "wait 1");
            Assert.Equal("100", Text("Canvas/Popups/Reward/Panel/Points"));
            Assert.Equal((100L, 100L), ((long)GameData.Score, (long)GameData.TotalScore));
            Assert.Equal(5, SaveLoadHangman.GetCompletedCategoryStatus(0));
            Assert.NotNull(Find(Content + "Warm Up/OpenChest"));
            Assert.Equal("0", Text("Canvas/Score/Stars"));
            Run("click Canvas/Popups/Reward/Panel/Close", "wait 2");
            Assert.Equal("100", Text("Canvas/Score/Stars"));
            Assert.Null(Find("Canvas/Popups/Reward/Panel"));
        }
    }
}
