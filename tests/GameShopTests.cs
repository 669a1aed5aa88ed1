using System.Linq;
using System.Threading.Tasks;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The live shop (G13), the power-ups in both gameplays (G14) and their shop (G15, G25).</summary>
    public class GameShopTests : GameSceneTest
    {
        const string Shop = "Canvas/Popups/LiveShop/Panel/";
        const string PowerUps = "Canvas/Quiz/PowerUps/";
        const string Heart = "click Canvas/LiveBar/HeartButton";
        const string Del = "Canvas/Shops/DeleteKey/";

        static bool On(string path) { return Find(path).GetComponent<Button>().interactable; }
        static int Stock(string key, int unsaved = -1) { return ObscuredPrefs.GetInt(key, unsaved); }
        static string[] Audience() { return new[] { 1, 2, 3 }.Select(i => Text("Canvas/Quiz/Audience/Bubble" + i + "/Text")).ToArray(); }

        // G13: full: both offers off; an unpaid refill grants nothing; an ad gives two lives, one of the day's.
        [Fact]
        public void G13_LiveShopAtOrAboveMinFreeScore()
        {
            ObscuredPrefs.SetLong("J0kC0rz", 1500);
            Start("Warm Up");
            Run(Heart, "wait 1");
            Assert.Equal("LOVE KAMU MASIH PENUH", Text(Shop + "Message"));
            Assert.Equal((false, false), (On(Shop + "Refill"), On(Shop + "WatchAd")));

            // Reopened while it closes, the shop stays open and its Back turns the heart button on again.
            Run("click " + Shop + "Back", Heart, "wait 1");
            Assert.NotNull(Find(Shop + "Back"));
            Run("click " + Shop + "Back", "wait 1");
            Assert.True(On("Canvas/LiveBar/HeartButton"));
            Keys("ZQ");
            Run(Heart, "wait 1", "click " + Shop + "Refill", "wait 1");
            Assert.Equal(new[] { "consumable_0" }, BillingStore.Requests);
            Assert.Equal(8, LiveManager.Instance.CurrentLive);

            Run(Heart, "wait 1", "click " + Shop + "WatchAd", "wait 1");
            Assert.Equal(10, LiveManager.Instance.CurrentLive);
            Assert.Equal(2, Stock("xqkwIne"));
        }

        // G13: below MinFreeScore the refill is free and fills the lives; no ad is offered.
        [Fact]
        public void G13_FreeRefillBelowMinFreeScore()
        {
            ObscuredPrefs.SetInt("rB3Mmwm", 3);
            Open();
            Run(Heart, "wait 1");
            Assert.Equal("FREE", Text(Shop + "Refill/Free"));
            Assert.False(On(Shop + "WatchAd"));
            Run("click " + Shop + "Refill", "wait 2");
            Assert.Equal(10, Stock("rB3Mmwm"));
            Assert.Empty(BillingStore.Requests);
        }

        // G13: no ad past the day's limit, nor once the next video loads after the day's last ad;
        // a new day resets it once, not at every opening.
        [Fact]
        public void G13_DailyAdLimit()
        {
            ObscuredPrefs.SetLong("J0kC0rz", 1500);
            ObscuredPrefs.SetInt("rB3Mmwm", 8);
            ObscuredPrefs.SetInt("xqkwIne", 0);
            Open();
            Run(Heart, "wait 1");
            Assert.False(On(Shop + "WatchAd"));

            Restart();
            GameLivesTests.SaveTime(-86400);
            Start("Warm Up");
            Assert.Equal(3, Stock("xqkwIne"));
            Keys("Z");
            Run(Heart, "wait 1", "click " + Shop + "WatchAd", "wait 1");
            Keys("Q");
            Run(Heart, "wait 1");
            Assert.Equal(2, Stock("xqkwIne"));
            Assert.True(On(Shop + "WatchAd"));

            Run("pause");
            Restart();
            ObscuredPrefs.SetInt("rB3Mmwm", 8);
            ObscuredPrefs.SetInt("xqkwIne", 1);
            Open();
            Run(Heart, "wait 1", "click " + Shop + "WatchAd", Heart, "wait 0.2");
            Assert.Equal(0, Stock("xqkwIne"));
            Assert.False(On(Shop + "WatchAd"));
        }

        // G14: hangman: delete strikes wrong keys for free, the audience speaks after 3 s, the missing
        // letters' keys blink; each use is taken from stock, saved and reported.
        [Fact]
        public void G14_PowerUpsInHangman()
        {
            Start("Warm Up");
            Run("click " + PowerUps + "DeleteKey");
            var struck = Quiz.KeyboardKey.Where(k => !k.GetComponent<Button>().interactable).Select(k => k.Alphabet).ToArray();
            Assert.Equal((3, 10), (struck.Length, LiveManager.Instance.CurrentLive));
            Assert.DoesNotContain(struck, "LUNAVEX".Contains);

            Run("click " + PowerUps + "AskAudience", "wait 2.5");
            Assert.Null(Find("Canvas/Quiz/Audience/Bubble1"));
            Run("wait 1");
            Assert.All(Audience(), s => Assert.Single(s));
            Assert.Contains(Audience(), s => "LUNAVEX".Contains(s));

            Keys("LUNAVE");
            Run("click " + PowerUps + "GetAllAnswer");
            Assert.Equal(Quiz.CorrectColor, Quiz.KeyboardKey['X' - 'A'].GetComponent<Image>().color);
            Assert.Equal(Color.white, Quiz.KeyboardKey.First(k => k.GetComponent<Button>().interactable && k.Alphabet != 'X').GetComponent<Image>().color);
            Assert.Equal(new[] { 2, 2, 2 }, new[] { Stock("jIncIXy"), Stock("ZnXaGDl"), Stock("1wgdIdq") });
            Assert.Equal(3, UnityEngine.Analytics.Analytics.RecordedEvents.Count(e => e.Name == "PowerUpUsage"));
        }

        // G14: choices: delete strikes wrong ones for free, down to MaxDeleteChoice; the right one blinks.
        [Fact]
        public void G14_PowerUpsInMultipleChoice()
        {
            ObscuredPrefs.SetString("aEjd091", "11");
            Start("Pop Hits");
            Run("click " + PowerUps + "DeleteKey", "click " + PowerUps + "DeleteKey", "click " + PowerUps + "DeleteKey");
            var open = Quiz.AnswerButtonUI.Where(a => a.thisButton.interactable).ToArray();
            Assert.Equal((2, 10, 0), (open.Length, LiveManager.Instance.CurrentLive, Stock("jIncIXy")));
            Assert.Contains(open, a => a.IsAnswerCorrect);

            Run("click " + PowerUps + "AskAudience", "wait 3.5");
            Assert.All(Audience(), s => Assert.Contains(s, open.Select(a => a.name)));
            Run("click " + PowerUps + "GetAllAnswer");
            Assert.Equal(Quiz.CorrectColor, open.Single(a => a.IsAnswerCorrect).GetComponent<Image>().color);
        }

        // G14 rule: under five wrong keys, delete strikes them all; then the audience agrees (it hung).
        [Fact]
        public void DeleteKeyStrikesTheLastWrongKeysThenAskAudienceAgrees()
        {
            Start("Warm Up");
            Run("click Canvas/Cheat/AddHints");
            for (int i = 0; i < 6; i++) Run("click " + PowerUps + "DeleteKey");
            Assert.Equal("AELNUVX", string.Concat(Quiz.KeyboardKey.Where(k => k.GetComponent<Button>().interactable).Select(k => k.Alphabet)));
            Run("click " + PowerUps + "AskAudience", "wait 3.5");
            Assert.Single(Audience().Distinct());
            Assert.Contains(Audience()[0], "LUNAVEX");
        }

        // G14 rule: the audience still answers once the last word is complete (the draw hung).
        [Fact]
        public void AskAudienceAfterTheLastWordIsComplete()
        {
            Start("Warm Up");
            Keys("LUNAVEX");
            Next();
            Keys("MIRASOLVEG");
            Next();
            Keys("ODAFERN");
            Assert.True(Task.Run(() => Run("click " + PowerUps + "AskAudience", "wait 3.5")).Wait(10000));
            Assert.Contains(Audience(), s => "ODA FERN".Contains(s));
            Next();
            Assert.NotNull(Find("Canvas/Quiz/CategoryPerfect"));
        }

        // G15, G14: no stock opens the shop; a tier asks to confirm; only a test's payment adds stock,
        // closes the shop and turns off tiers over MaxUseCount.
        [Fact]
        public void G15_PowerUpShopGrantsOnlyWhenPaid()
        {
            ObscuredPrefs.SetInt("jIncIXy", 0);
            Start("Warm Up");
            Run("click " + PowerUps + "DeleteKey", "wait 1", "click " + Del + "Bar/Buy5", "wait 1");
            Assert.Equal("KAMU AKAN MEMBELI 8 CORET SEHARGA $5.99", Text(Del + "Confirm/Text"));
            Run("click " + Del + "Confirm/Buy", "wait 1");
            Assert.Equal(0, Stock("jIncIXy"));

            BillingStore.PayRequests = true;
            Run("click " + Del + "Confirm/Buy", "wait 1");
            Assert.Equal(new[] { "consumable_5", "consumable_5" }, BillingStore.Requests);
            Assert.Equal((8, "8"), (Stock("jIncIXy"), Text(PowerUps + "DeleteKey/Badge/Count")));
            Assert.Null(Find(Del));
            Assert.Equal(new[] { true, true, false, false, false }, PowerUpManager.Instance.BuyDeleteKeyShop.Select(b => b.interactable));
        }

        // G15: a hint prompt shows UsePowerUpDelay[0] s after the quiz's 2 s start wait.
        [Fact]
        public void G15_HintPromptAfterDelay()
        {
            Start("Warm Up");
            Run("wait 20");
            Assert.Equal(1, Screen("Canvas/Quiz/Hints").Trim().Split('\n').Length);
            Run("wait 2");
            Assert.Equal(2, Screen("Canvas/Quiz/Hints").Trim().Split('\n').Length);
        }

        // G15: a new day's curtain grants and announces one power-up; later that day, none.
        [Fact]
        public void G15_DailyFreePowerUp()
        {
            GameLivesTests.SaveTime(-86400);
            Open();
            Assert.StartsWith("Selamat kamu mendapatkan Power Up [", Text("Canvas/Popups/DailyReward/Text"));
            Assert.Equal(10, Stock("jIncIXy", 3) + Stock("ZnXaGDl", 3) + Stock("1wgdIdq", 3));

            Run("pause");
            Restart();
            Open();
            Assert.Null(Find("Canvas/Popups/DailyReward"));
            Assert.Equal(10, Stock("jIncIXy", 3) + Stock("ZnXaGDl", 3) + Stock("1wgdIdq", 3));
        }

        // G25: the shop bar's buy buttons log their tier; its back button closes the bar.
        [Fact]
        public void G25_PowerUpShopPanel()
        {
            ObscuredPrefs.SetInt("ZnXaGDl", 0);
            Start("Warm Up");
            Run("click " + PowerUps + "AskAudience", "wait 1", "click Canvas/Shops/AskAudience/Bar/Buy2");
            Assert.Contains("[log] 1", UnityEngine.Engine.Logs);
            Run("click Canvas/Shops/AskAudience/Bar/Back", "wait 1");
            Assert.Null(Find("Canvas/Shops/AskAudience"));
        }
    }
}
