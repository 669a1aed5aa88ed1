using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameLivesTests : SceneTest
    {
        /// <summary>A LiveManager as the scene holds it (5 lives, 5 minutes each), woken on saved lives, counter and time.</summary>
        static LiveManager Lives(int live, int counter, DateTime saved)
        {
            ObscuredPrefs.SetInt("rB3Mmwm", live);
            ObscuredPrefs.SetInt("Xo1Rnej", counter);
            ObscuredPrefs.SetString("djCNO0H", saved.ToBinary().ToString());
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
            var now = DateTime.UtcNow;
            var lives = Lives(1, 120, now.AddSeconds(-800));
            Assert.Equal((4, 220), (lives.CurrentLive, lives.CurrentRecoveryCounter));

            lives = Lives(2, 200, now.AddSeconds(-50));
            Assert.Equal((2, 150), (lives.CurrentLive, lives.CurrentRecoveryCounter));

            lives = Lives(4, 10, now.AddMinutes(-20));
            Assert.Equal(5, lives.CurrentLive);

            lives = Lives(1, 120, now.AddMinutes(-26));
            Assert.Equal((5, 300), (lives.CurrentLive, lives.CurrentRecoveryCounter));
            Assert.Equal(5, ObscuredPrefs.GetInt("rB3Mmwm"));
        }

        // G12 rule: a clock set back empties the lives, whether full or not, wipes the power-ups and
        // makes the counter wait out the time wound back; the saved time stays.
        [Fact]
        public void ClockSetBackEmptiesLivesAndPowerUps()
        {
            foreach (var live in new[] { 3, 5 })
            {
                ObscuredPrefs.SetInt("jIncIXy", 4);
                var later = DateTime.UtcNow.AddSeconds(100);
                var lives = Lives(live, 300, later);
                Assert.Equal(0, lives.CurrentLive);
                Assert.InRange(lives.CurrentRecoveryCounter, 99, 100);
                Assert.Equal(0, ObscuredPrefs.GetInt("rB3Mmwm", -1));
                Assert.Equal(0, ObscuredPrefs.GetInt("jIncIXy", -1));
                Assert.Equal(later.ToBinary().ToString(), ObscuredPrefs.GetString("djCNO0H"));
            }
        }
    }
}
