using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

namespace Tests
{
    public class AnalyticsSenderTests : SceneTest
    {
        public AnalyticsSenderTests() { CategoryManager.CategoriesCount = 3; }

        // L2: the play order counts only categories never played; completion only below status 2.
        [Fact]
        public void L2_PlayOrderAndCompletionAreSentOncePerCategory()
        {
            AnalyticsSender.SendPlaySequence("Pop", 0);
            SaveLoadHangman.SavePlayedCategory(0);
            AnalyticsSender.SendPlaySequence("Pop", 0);
            AnalyticsSender.SendPlaySequence("Rock", 2);

            var orders = UnityAnalytics.RecordedEvents.Where(e => e.Name == "PlayOrder").ToList();
            Assert.Equal(2, orders.Count);
            Assert.Equal("1", orders[0].Data["CategoryName_Pop:Order"]);
            Assert.Equal("2", orders[1].Data["CategoryName_Rock:Order"]);
            Assert.Contains(GameAnalytics.RecordedEvents, e => e.EventName == "PlayOrder:Category_Rock:Order_2");

            AnalyticsSender.SendCompletionData("Pop", 0);
            SaveLoadHangman.SaveCompletedCategory(0, 2);
            AnalyticsSender.SendCompletionData("Pop", 0);
            Assert.Single(UnityAnalytics.RecordedEvents, e => e.Name == "CompletionData");
            Assert.Single(GameAnalytics.RecordedEvents, e => e.EventName == "CompletionData:Category_Pop");
        }

        // L2: power-up names by type, the question one-based, Google Analytics only with its tracker.
        [Fact]
        public void L2_PowerUpUsageNamesTheTypeAndTheOneBasedQuestion()
        {
            AnalyticsSender.SendPowerUpData(1, "Pop", 0);
            Assert.Empty(GoogleAnalyticsV4.LoggedEvents);

            new GameObject("GA").AddComponent<GoogleAnalyticsV4>();
            AnalyticsSender.SendPowerUpData(2, "Pop", 4);

            var usage = UnityAnalytics.RecordedEvents.Where(e => e.Name == "PowerUpUsage").ToList();
            Assert.Equal("Fift Fifty", usage[0].Data["PowerUpType"]);
            Assert.Equal("1", usage[0].Data["PowerUpType_Fift Fifty:Category_Pop:Question"]);
            Assert.Equal("Get Answer", usage[1].Data["PowerUpType"]);
            Assert.Equal(14, GameAnalytics.RecordedEvents.Count);
            Assert.Contains(GameAnalytics.RecordedEvents, e => e.EventName == "PowerUpUsage:Category_Pop:PowerUpType_Get Answer:Question_5");
            Assert.Equal(new[] { "PowerUp_Get Answer / UsedOn_Pop / Question_5 / 1", "Category_Pop / UsesPowerUp_Get Answer / Question_5 / 1" },
                GoogleAnalyticsV4.LoggedEvents.Select(e => e.ToString()));
        }
    }
}
