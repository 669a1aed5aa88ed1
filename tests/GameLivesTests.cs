using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Lives (G12), pause and resume (G22) and the time-credit rules they rest on.</summary>
    public class GameLivesTests : GameSceneTest
    {
        static LiveManager Hearts { get { return LiveManager.Instance; } }

        /// <summary>Saves a time away (seconds from now) under the game's own key.</summary>
        internal static void SaveTime(double seconds) { ObscuredPrefs.SetString("djCNO0H", DateTime.UtcNow.AddSeconds(seconds).ToBinary().ToString()); }

        /// <summary>A LiveManager with 5 lives of 5 minutes, woken on saved lives, counter and time.</summary>
        static LiveManager Lives(int live, int counter, double seconds)
        {
            ObscuredPrefs.SetInt("rB3Mmwm", live);
            ObscuredPrefs.SetInt("Xo1Rnej", counter);
            SaveTime(seconds);
            var go = new GameObject("LiveManager");
            go.SetActive(false);
            var lives = go.AddComponent<LiveManager>();
            lives.MaxLive = 5;
            lives.MinutePerLive = 5;
            go.SetActive(true);
            return lives;
        }

        // G12 rule: time away pays the running counter first, then a life per interval; the rest is the new counter.
        [Fact]
        public void TimeAwayIsCreditedAsLivesAndCounter()
        {
            var lives = Lives(1, 120, -800);
            Assert.Equal((4, 220), (lives.CurrentLive, lives.CurrentRecoveryCounter));

            lives = Lives(2, 200, -50);
            Assert.Equal((2, 150), (lives.CurrentLive, lives.CurrentRecoveryCounter));

            lives = Lives(4, 10, -1200);
            Assert.Equal(5, lives.CurrentLive);

            lives = Lives(1, 120, -1560);
            Assert.Equal((5, 300), (lives.CurrentLive, lives.CurrentRecoveryCounter));
            Assert.Equal(5, ObscuredPrefs.GetInt("rB3Mmwm"));
        }

        // G12 rule: a clock set back, full or not, empties lives and power-ups; the counter waits it out.
        [Fact]
        public void ClockSetBackEmptiesLivesAndPowerUps()
        {
            foreach (var live in new[] { 3, 5 })
            {
                ObscuredPrefs.SetInt("jIncIXy", 4);
                var lives = Lives(live, 300, 100);
                var saved = ObscuredPrefs.GetString("djCNO0H");
                Assert.Equal((0, 0, 0), (lives.CurrentLive, ObscuredPrefs.GetInt("rB3Mmwm", -1), ObscuredPrefs.GetInt("jIncIXy", -1)));
                Assert.InRange(lives.CurrentRecoveryCounter, 99, 100);
                Assert.Equal(saved, ObscuredPrefs.GetString("djCNO0H"));
            }
        }

        // G12: wrong letters take lives; each MinutePerLive minutes of play returns one, until full.
        [Fact]
        public void G12_WrongAnswersTakeLivesThatTheCountdownReturns()
        {
            Start("Warm Up");
            Keys("ZQ");
            Run("wait 1");
            Assert.Equal(8, Hearts.CurrentLive);
            Assert.Null(Find("Canvas/LiveBar/Slot5/Left"));
            Assert.Equal("Recovery 04:59", Text("Canvas/LiveBar/Recovery"));

            Run("wait 300.5");
            Assert.Equal(9, Hearts.CurrentLive);
            Assert.NotNull(Find("Canvas/LiveBar/Slot5/Left"));
            Assert.Equal("Recovery 04:59", Text("Canvas/LiveBar/Recovery"));
            Run("wait 301");
            Assert.Equal(10, ObscuredPrefs.GetInt("rB3Mmwm"));
            Assert.Null(Find("Canvas/LiveBar/Recovery"));
        }

        // G12: at zero lives the out-of-lives shop opens; a restart credits the time away.
        [Fact]
        public void G12_ZeroLivesOpenTheShopAndARestartCreditsTheTimeAway()
        {
            ObscuredPrefs.SetInt("rB3Mmwm", 1);
            Start("Warm Up");
            Keys("Z");
            Run("wait 1.5");
            Assert.NotNull(Find("Canvas/Popups/LiveShop/Panel"));

            Run("pause");
            Restart();
            SaveTime(-720);
            Load("Game");
            Assert.Equal(2, Hearts.CurrentLive);
        }

        // G22: pause saves lives, time and the quiz; resume credits the time away.
        [Fact]
        public void G22_PauseSavesAndResumeCreditsTheTimeAway()
        {
            Start("Warm Up");
            Keys("LZ");
            Run("pause");
            Assert.Equal(9, ObscuredPrefs.GetInt("rB3Mmwm"));
            Assert.True(SaveLoadHangman.IsDataExist(0));
            var counter = Hearts.CurrentRecoveryCounter;
            SaveTime(-100);
            Run("resume");
            Assert.InRange(Hearts.CurrentRecoveryCounter, counter - 101, counter - 99);
        }
    }
}
