/*
 * Plays the game scene through the base class's host commands (Load, Start, Run with clicks, keys
 * and waits, Keys, Next) and checks what each panel and manager leaves behind: Spine animation
 * names, objects present or gone, screen and label text, saved prefs, log lines and engine flags.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using SellaVan;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>G16-G21, G23, G24.</summary>
    public class GamePanelTests : GameSceneTest
    {
        /// <summary>
        /// Throws if nothing exists at the path or it has no SkeletonGraphic, so every path passed
        /// here must exist at that moment.
        /// </summary>
        static string Spine(string path) { return Find(path).GetComponent<Spine.Unity.SkeletonGraphic>().CurrentAnimationName; }
        /// <summary>
        /// The tests look for a colour word inside this screen text rather than comparing it whole.
        /// </summary>
        string Bubbles() { return Screen("Canvas/Quiz/Bubbles"); }

        // G16: background, characters and bubbles follow curtain, wrong answers, lives, power-ups, wins.
        [Fact]
        public void G16_CharactersAndBubblesFollowTheQuiz()
        {
            Load("Game");
            Run("click Canvas/Title/Curtain");
            Assert.Equal("bg_open_curtain", Spine("Canvas/Background"));
            // The wait lets the curtain animation end before the quiz background and idle
            // animations are checked.
            Run("wait 5");
            Assert.Equal("bg_quiz", Spine("Canvas/Background"));
            Assert.Equal("middle_01_idle", Spine("Canvas/Characters/Middle"));

            Run("click " + Content + "Warm Up", "wait 1");
            Keys("Z");
            Assert.Equal("left_wrong", Spine("Canvas/Characters/Left"));
            Assert.Contains("Red", Bubbles());
            // None of Q, W, Y, R, T is in the answer LUNAVEX, so with Z these make six wrong
            // guesses before the idle check.
            Keys("QWYRT");
            Run("wait 1.1");
            Assert.Equal("right_02_idle", Spine("Canvas/Characters/Right"));
            Run("click Canvas/Quiz/PowerUps/DeleteKey");
            Assert.Contains("Blue", Bubbles());
            Keys("LUNAVEX");
            Assert.Equal("left_victory", Spine("Canvas/Characters/Left"));
            Assert.Contains("Green", Bubbles());
        }

        // G17: menus open and close; quit saves the countdown, deletes the previews and quits.
        [Fact]
        public void G17_MenusOpenCloseAndQuitSaves()
        {
            Start("Warm Up");
            Keys("Z");
            // Back leaves the quiz, then Option opens Settings, from which About is opened; each
            // wait gives the panel transition time to finish.
            Run("click Canvas/Quiz/Back", "wait 1", "click Canvas/Option", "wait 1", "click Canvas/Menus/Settings/Panel/About", "wait 1");
            Assert.NotNull(Find("Canvas/Menus/About/Panel"));
            Run("click Canvas/Menus/About/Panel/Close", "click Canvas/Menus/Settings/Panel/Help", "wait 1");
            Assert.Null(Find("Canvas/Menus/About"));
            Run("click Canvas/Menus/Help/Panel/Close", "click Canvas/Menus/Settings/Panel/Close", "wait 1");
            // With About, Help and Settings all closed, only the word Menus is left; Trim drops
            // the whitespace around it.
            Assert.Equal("Menus", Screen("Canvas/Menus").Trim());

            Run("key Escape", "wait 1", "click Canvas/Menus/Quit/Panel/Yes");
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Directory.GetFiles(DataPath, "*.m4a"));
            Assert.Equal(LiveManager.Instance.CurrentRecoveryCounter, ObscuredPrefs.GetInt("Xo1Rnej"));
        }

        // G18: Escape closes the top-most panel, then leaves the quiz, then toggles the quit panel.
        [Fact]
        public void G18_BackKeyClosesTopMostPanelFirst()
        {
            ObscuredPrefs.SetInt("jIncIXy", 0);
            Start("Warm Up");
            Run("click Canvas/Quiz/PowerUps/DeleteKey", "wait 1", "click Canvas/Shops/DeleteKey/Bar/Buy1", "wait 1",
                "click Canvas/LiveBar/HeartButton", "wait 1");
            // Ordered top-most first: each Escape must close exactly the next panel in this list
            // while leaving the rest open, ending with the quiz itself.
            var gone = new[] { "Popups/LiveShop", "Shops/DeleteKey/Confirm", "Shops/DeleteKey", "Quiz" };
            foreach (var panel in gone)
            {
                Assert.NotNull(Find("Canvas/" + panel));
                Run("key Escape", "wait 1");
                Assert.Null(Find("Canvas/" + panel));
            }
            // With the quiz gone, the first Escape closes Settings, and only the Escape after that
            // opens the quit panel.
            Run("click Canvas/Option", "wait 1", "key Escape", "wait 1");
            Assert.Null(Find("Canvas/Menus/Settings"));
            Run("key Escape", "wait 1");
            Assert.NotNull(Find("Canvas/Menus/Quit"));
        }

        // G19, G20: a held key shows its preview; after a question iTunes opens the track's URL and share
        // shares; a new question brings letters back (KeyboardManager.Start hides both switches, so
        // the wired onClick is called).
        [Fact]
        public void G19_G20_KeyboardAndSongInfo()
        {
            Start("Warm Up");
            var key = Find("Canvas/Quiz/Keyboard/Letters/K").GetComponent<AlphabetButton>();
            // The handlers are called directly with null data, so they run without any
            // PointerEventData.
            key.OnPointerDown(null);
            Assert.NotNull(Find("Canvas/Quiz/Keyboard/Previews/K"));
            key.OnPointerUp(null);
            Assert.Null(Find("Canvas/Quiz/Keyboard/Previews/K"));

            Keys("LUNAVEX");
            Run("wait 2", "click Canvas/Quiz/PerfectAnswer/ITunes/Info", "click Canvas/Quiz/PerfectAnswer/ITunes/Share");
            // The Info click is expected to log the opened address as a line beginning "[url] "
            // and ending in the track path of id 1001.
            Assert.Contains(Engine.Logs, l => l.StartsWith("[url] ") && l.EndsWith("/track/1001"));
            Assert.True(Logged("SocialPluginManager: share win"));

            var keyboard = Object.FindObjectOfType<KeyboardManager>();
            keyboard.ChangeKeyboardButtonNumber.onClick.Invoke();
            Assert.Equal((true, false), (keyboard.NumberKeyboard.activeSelf, keyboard.LetterKeyboard[0].activeSelf));
            // Moving to the next question is expected to bring the letter keyboard back and hide
            // the numbers.
            Next();
            Assert.Equal((false, true), (keyboard.NumberKeyboard.activeSelf, keyboard.LetterKeyboard[0].activeSelf));
        }

        // G21: the interstitial shows on the fourth return; the counter is saved, reset on close.
        [Fact]
        public void G21_InterstitialAfterThreeReturns()
        {
            Open();
            for (int i = 1; i <= 4; i++)
            {
                Assert.False(Logged("InterstitialAd: showing"));
                Run("click " + Content + "Warm Up", "wait 1", "click Canvas/Quiz/Back", "wait 1");
                // Trace: after returns 1, 2 and 3 the saved counter reads 1, 2 and 3; the fourth
                // return shows the interstitial, and its close resets the counter to 0.
                Assert.Equal(i < 4 ? i : 0, ObscuredPrefs.GetInt("wxbE6qY"));
            }
            Assert.True(Logged("HandleInterstitialClosed"));
        }

        // G23: cheats add stars, a heart and power-ups, unlock all and reset.
        [Fact]
        public void G23_CheatPanel()
        {
            Start("Warm Up");
            Keys("Z");
            // The wrong Z has left 9 lives, so the single AddHeart click brings the count back to
            // 10.
            Run("click Canvas/Cheat/AddStars", "click Canvas/Cheat/AddHeart", "click Canvas/Cheat/AddHints", "wait 1");
            Assert.Equal("100", Text("Canvas/Score/Stars"));
            Assert.Equal(10, LiveManager.Instance.CurrentLive);
            Assert.Equal("6", Text("Canvas/Quiz/PowerUps/AskAudience/Badge/Count"));
            Run("click Canvas/Cheat/UnlockAll");
            Assert.DoesNotContain('0', ObscuredPrefs.GetString("aEjd091"));
            Assert.Equal(5, SaveLoadHangman.GetCompletedCategoryStatus(26));
            Run("click Canvas/Cheat/ResetData", "wait 1");
            Assert.Equal("0", Text("Canvas/Score/Stars"));
            Assert.False(ObscuredPrefs.HasKey("aEjd091"));
        }

        // G24: signed in, the total is submitted; a speed-hack subscriber starts and stops the detector.
        [Fact]
        public void G24_ScoreSubmissionAndSpeedHackDetection()
        {
            // The total and the sign-in are set before Load, so the game finds both when it
            // starts. AllowSignIn must be set before Authenticate, because the stub's user signs
            // in only while it is true.
            ObscuredPrefs.SetLong("J0kC0rz", 700);
            Social.AllowSignIn = true;
            Social.localUser.Authenticate(null);
            Load("Game");
            bool? submitted = null;
            // Subscribed after Load. The 0.1 second wait lets the report go out, and the stub's
            // Local platform answers it with true while the user is signed in.
            GameManager.Instance.OnScoreSubmitted += ok => submitted = ok;
            Run("wait 0.1");
            Assert.True(Logged("Social: report score 700 to leaderboard_total_score"));
            Assert.True(submitted);

            System.Action onHack = () => { };
            // Adding this handler starts the detector, and removing it stops the detector again,
            // so IsRunning follows this subscription.
            GameManager.Instance.OnSpeedHackDetected += onHack;
            Assert.True(SpeedHackDetector.IsRunning);
            GameManager.Instance.OnSpeedHackDetected -= onHack;
            Assert.False(SpeedHackDetector.IsRunning);
        }
    }
}
