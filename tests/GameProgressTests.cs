using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SellaVan;
using Xunit;

namespace Tests
{
    /// <summary>Saved progress and the skip queue: G10, G11 and the rules they rest on.</summary>
    public class GameProgressTests : GameSceneTest
    {
        // G10: leaving mid-question saves the question, letters, pressed keys and counts; a restart resumes them.
        [Fact]
        public void G10_LeaveMidQuizAndResumeAfterRestart()
        {
            Start("Warm Up");
            Keys("LUNAVEX");
            Next();
            Keys("MQIO");
            Run("click Canvas/Quiz/Back", "wait 1");
            Restart();
            Start("Warm Up");
            Assert.Equal("Name the singer of this tune.", Text("Canvas/Quiz/Question"));
            Assert.Equal("2/3", Text("Canvas/Quiz/Progress"));
            Assert.Equal(new[] { "M", "I", "", "", "", "O", "", "", "", "I", "" }, Boxes());
            Assert.Contains("button(off)", Screen("Canvas/Quiz/Keyboard/Letters/Q"));
            Assert.DoesNotContain("button(off)", Screen("Canvas/Quiz/Keyboard/Letters/R"));
            Assert.Null(Find("Canvas/Quiz/Stars/Star3"));
            Keys("RASLVEG");
            Assert.Equal(50L, (long)GameData.Score);
        }

        // G10 rule: a multiple-choice question resumes with its wrong choice still disabled.
        [Fact]
        public void MultipleChoiceResumesWithPressedChoices()
        {
            ObscuredPrefs.SetString("aEjd091", "01");
            Start("Pop Hits");
            Choose(false);
            var wrong = Quiz.AnswerButtonUI.Single(a => !a.thisButton.interactable).AnswerText.text;
            Run("click Canvas/Quiz/Back", "wait 1");
            Restart();
            Start("Pop Hits");
            Assert.Equal(new[] { wrong }, Quiz.AnswerButtonUI.Where(a => !a.thisButton.interactable).Select(a => a.AnswerText.text));
            Assert.Null(Find("Canvas/Quiz/Stars/Star3"));
        }

        // G10 rule: coming back before the circle sweep ends leaves one sweep, so at most two circles pulse at once.
        [Fact]
        public void ComingBackMidSweepRunsOneCircleSweep()
        {
            Start("Warm Up");
            Run("click Canvas/Quiz/Back", "wait 0.2", "click " + Content + "Warm Up");
            var pulsing = Enumerable.Range(0, 60).Select(i => Run("wait 0.034") + Screen("Canvas/Quiz/Circles"))
                .Max(s => s.Split("anim:Pulse").Length - 1);
            Assert.Equal(2, pulsing);
        }

        // G11: the skipped question is queued and the next shows with no wrongs; after the last question
        // it comes back with its letters and keys, can be finished and ends the category; progress
        // leaves skipped ones out; Skip refuses to skip the only one left.
        [Fact]
        public void G11_SkippedQuestionComesBackAndEndsCategory()
        {
            Start("Warm Up");
            Assert.True(Quiz.CanSkip());
            Keys("LZ");
            Run("click Canvas/Quiz/Skip", "wait 1");
            Assert.Equal(1, SaveLoadHangman.GetSkippedQuestionDataCount(0));
            Assert.Equal("Name the singer of this tune.", Text("Canvas/Quiz/Question"));
            Assert.Equal("1/3", Text("Canvas/Quiz/Progress"));
            Assert.NotNull(Find("Canvas/Quiz/Stars/Star3"));
            Keys("MIRASOLVEG");
            Next();
            Assert.Equal("2/3", Text("Canvas/Quiz/Progress"));
            Keys("ODAFERN");
            Next();
            Assert.Equal("Who sings this song?", Text("Canvas/Quiz/Question"));
            Assert.Equal("3/3", Text("Canvas/Quiz/Progress"));
            Assert.Equal(new[] { "L", "", "", "", "", "", "" }, Boxes());
            Assert.Contains("button(off)", Screen("Canvas/Quiz/Keyboard/Letters/Z"));
            Run("click Canvas/Quiz/Skip", "wait 1");
            Assert.Equal("3/3", Text("Canvas/Quiz/Progress"));
            Assert.Equal(new[] { "L", "", "", "", "", "", "" }, Boxes());
            Keys("UNAVEX");
            Assert.Equal("Luna Vex", Text("Canvas/Quiz/PerfectAnswer/ITunes/Singer"));
            Next();
            Assert.NotNull(Find("Canvas/Quiz/CategoryPerfect"));
            Assert.Equal(4, SaveLoadHangman.GetCompletedCategoryStatus(0));
            Assert.False(SaveLoadHangman.IsSkippedQuestionExist(0));
            Assert.Empty(Errors());
        }

        // G10/G11 rule: leaving on the last question back from the skip queue saves it under its own
        // index; after a restart it resumes there and finishing it still ends the category.
        [Fact]
        public void LastSkippedQuestionResumesUnderItsOwnIndex()
        {
            Start("Warm Up");
            Run("click Canvas/Quiz/Skip", "wait 1");
            Keys("MIRASOLVEG");
            Next();
            Keys("ODAFERN");
            Next();
            Keys("L");
            Run("click Canvas/Quiz/Back", "wait 1");
            Assert.Equal(0, SaveLoadHangman.GetQuestionIndex(0));
            Assert.True(SaveLoadHangman.GetSavedSkipStatus(0));
            Restart();
            Start("Warm Up");
            Assert.Equal("Who sings this song?", Text("Canvas/Quiz/Question"));
            Assert.Equal("3/3", Text("Canvas/Quiz/Progress"));
            Keys("UNAVEX");
            Next();
            Assert.NotNull(Find("Canvas/Quiz/CategoryPerfect"));
            Assert.False(SaveLoadHangman.IsDataExist(0));
        }

        // G11 rule: the queue counts its entries and gives them back first in, first out, each with its own fields.
        [Fact]
        public void SkipQueueIsCountedAndFirstInFirstOut()
        {
            CategoryManager.CategoriesCount = 3;
            Assert.Equal(0, SaveLoadHangman.GetSkippedQuestionDataCount(1));
            var pressed = new bool[26];
            pressed[1] = true;
            SaveLoadHangman.SaveData(1, 0, "AB", new List<bool> { false, true }, pressed, true);
            SaveLoadHangman.SaveData(1, 2, new[] { true, false, false }, true);
            Assert.Equal(2, SaveLoadHangman.GetSkippedQuestionDataCount(1));
            Assert.False(SaveLoadHangman.IsDataExist(1));

            SaveLoadHangman.AssignSkippedQuestionData(1);
            Assert.Equal((0, "hangman", "AB"), (SaveLoadHangman.SkippedQuestionIndex, SaveLoadHangman.SkippedGameplayType, new string(SaveLoadHangman.SkippedQuestionAnswer.ToArray())));
            Assert.Equal(new[] { false, true }, SaveLoadHangman.SkippedQuestionFilledAnswer);
            Assert.True(SaveLoadHangman.SkippedPressedAlphabet[1]);
            Assert.Equal(1, SaveLoadHangman.GetSkippedQuestionDataCount(1));

            SaveLoadHangman.AssignSkippedQuestionData(1);
            Assert.Equal((2, "multipleChoice"), (SaveLoadHangman.SkippedQuestionIndex, SaveLoadHangman.SkippedGameplayType));
            Assert.Equal(new[] { true, false, false }, SaveLoadHangman.SkippedAnswerPressed);
            Assert.Equal(0, SaveLoadHangman.GetSkippedQuestionDataCount(1));
            Assert.False(SaveLoadHangman.IsSkippedQuestionExist(1));
            Assert.Equal(-1, SaveLoadHangman.NextSkippedQuestionIndex);

            // Progress saved on a skipped question goes in front of the queue, ending in its gameplay type.
            SaveLoadHangman.SaveData(1, 11, new[] { true, false, false }, true);
            SaveLoadHangman.SaveData(1, 0, "AB", new List<bool> { true, true }, pressed, 0, 0, false, true);
            SaveLoadHangman.AssignSkippedQuestionData(1);
            Assert.Equal((0, "hangman", 11), (SaveLoadHangman.SkippedQuestionIndex, SaveLoadHangman.SkippedGameplayType, SaveLoadHangman.NextSkippedQuestionIndex));
            Assert.Equal(new[] { true, true }, SaveLoadHangman.SkippedQuestionFilledAnswer);
        }
    }
}
