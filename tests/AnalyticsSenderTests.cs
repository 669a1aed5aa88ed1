/*
 * Drives AnalyticsSender's play-order, completion and power-up senders against saved category
 * state, then checks what each analytics recorder collected.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

namespace Tests
{
    public class AnalyticsSenderTests : SceneTest
    {
        // L2: play order counts only unplayed categories, completion only below status 2; power-ups are
        // named by type with the question one-based, and go to Google Analytics only with its tracker.
        [Fact]
        public void L2_AnalyticsEventsAndTheirOnceOnlyRules()
        {
            CategoryManager.CategoriesCount = 3;
            AnalyticsSender.SendPlaySequence("Pop", 0);
            SaveLoadHangman.SavePlayedCategory(0);
            // Pop is now saved as played, so this second send records nothing and Rock's send
            // becomes events[1].
            AnalyticsSender.SendPlaySequence("Pop", 0);
            AnalyticsSender.SendPlaySequence("Rock", 2);
            AnalyticsSender.SendCompletionData("Pop", 0);
            SaveLoadHangman.SaveCompletedCategory(0, 2);
            // With status 2 now saved for Pop, this send adds nothing, leaving a single
            // CompletionData in the recorded names.
            AnalyticsSender.SendCompletionData("Pop", 0);
            AnalyticsSender.SendPowerUpData(1, "Pop", 0);
            // The Google tracker exists only from here on, so only the second power-up send
            // reaches it; its question index 4 appears as Question_5 in both logged lines.
            new GameObject("GA").AddComponent<GoogleAnalyticsV4>();
            AnalyticsSender.SendPowerUpData(2, "Pop", 4);

            var events = UnityAnalytics.RecordedEvents;
            Assert.Equal("PlayOrder PlayOrder CompletionData PowerUpUsage PowerUpUsage", string.Join(" ", events.Select(e => e.Name)));
            Assert.Equal("2", events[1].Data["CategoryName_Rock:Order"]);
            Assert.Equal("1", events[3].Data["PowerUpType_Fift Fifty:Category_Pop:Question"]);
            Assert.Equal("Get Answer", events[4].Data["PowerUpType"]);
            Assert.Contains(GameAnalytics.RecordedEvents, e => e.EventName == "PlayOrder:Category_Rock:Order_2");
            Assert.Equal(new[] { "PowerUp_Get Answer / UsedOn_Pop / Question_5 / 1", "Category_Pop / UsesPowerUp_Get Answer / Question_5 / 1" },
                GoogleAnalyticsV4.LoggedEvents.Select(e => e.ToString()));
        }
    }
}
