// Scene Game (1), continued: the live bar, score and option button, the power-up shops, the menus,
// the popups and the cheat panel. A panel that AnimationManager animates sits under a holder that
// the scripts show and test (GetParent), e.g. Popups/LiveShop (LiveShopManager.LiveShop,
// LiveManager.LiveShop and QuizManager.OutOfLiveLabel) holds Popups/LiveShop/Panel.
using System.Linq;
using SellaVan;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the Game scene's lower layers: the live bar with its heart halves, the score and
        /// loading screen, three power-up shops, the menus, the popups and a cheat panel. Manager
        /// fields are filled as each object is made. GamePanel gives menus and popups a common
        /// shape: it returns a holder and hands out the animated Panel through an out parameter,
        /// which callers pass straight into AnimationManager fields. Several objects are stored in
        /// more than one manager, so a structural change here reaches all of them.
        /// </summary>
        static void GameLiveBar(GameObject canvas, QuizManager quiz, LiveManager lives, LiveShopManager liveShop, AnimationManager anim)
        {
            // Its '+' button is the only entry of LiveShopManager.LiveShopButton.
            var bar = Build.Obj("LiveBar", canvas);
            quiz.LiveBar = bar;
            liveShop.LiveShopButton = new[] { Build.Button("HeartButton", bar, "+") };
            // Five heart slots; each holds its left half (even index) and right half (odd index).
            anim.EmptyLivesAnimation = new Animation[5];
            // The index is slot*2+half. Slot3's Right half (i=2, half=1) is index 5 in both
            // LivesAnimation and LiveHeart, so the two arrays stay parallel.
            anim.LivesAnimation = new Animation[10];
            lives.LiveHeart = new GameObject[10];
            for (int i = 0; i < 5; i++)
            {
                var slot = Build.Add<Image>("Slot" + (i + 1), bar).gameObject;
                // The empty slot has only an Idle clip; each half gets Idle, Grow and Shrink.
                anim.EmptyLivesAnimation[i] = Build.Animation(slot, "Idle");
                for (int half = 0; half < 2; half++)
                {
                    var heart = Build.Add<Image>(half == 0 ? "Left" : "Right", slot).gameObject;
                    anim.LivesAnimation[i * 2 + half] = Build.Animation(heart, "Idle", "Grow", "Shrink");
                    lives.LiveHeart[i * 2 + half] = heart;
                }
            }
            // RecoveryText and RecoveryLabel are the same object, stored once as the component and
            // once as its GameObject.
            var recovery = Build.Text("Recovery", bar, "Recovery 00:00");
            lives.RecoveryLabel = recovery.gameObject;
            lives.RecoveryText = recovery;
            lives.ShieldLabel = Build.Text("Shield", bar, "SHIELD").gameObject;

            var score = Build.Obj("Score", canvas);
            // StarLabel is the holder and ScoreText is its child, so deactivating the holder takes
            // the score with it.
            quiz.StarLabel = score;
            quiz.ScoreText = Build.Text("Stars", score);
            var sparkles = Build.Obj("Sparkles", score);
            // Three sparkles, Sparkle1 to Sparkle3, sit under one Sparkles holder.
            anim.ScoreStars = Enumerable.Range(1, 3).Select(i => Build.Add<Image>("Sparkle" + i, sparkles).gameObject).ToArray();

            var loading = Build.Obj("Loading", canvas);
            quiz.LoadingScreen = loading;
            Build.Text("Text", loading, "Loading...");
            // Only the bar goes to QuizManager; the 'Loading...' text is not stored in a field
            // here.
            quiz.LoadingBar = Build.Add<Image>("Bar", loading);
        }

        static void GameShops(GameObject canvas, PowerUpManager powerUps, AnimationManager anim)
        {
            var shops = Build.Obj("Shops", canvas);
            // names and titles are indexed by shop s, and prices and counts by tier t. The tiers
            // are paired, so Buy3 shows $2.69 and x3.
            var names = new[] { "DeleteKey", "AskAudience", "GetAllAnswer" };
            var titles = new[] { "STRIKE KEYS", "ASK THE AUDIENCE", "REVEAL" };
            var prices = new[] { "$0.99", "$1.89", "$2.69", "$3.99", "$5.99" };
            var counts = new[] { 1, 2, 3, 5, 8 };
            anim.ShopLabel = new GameObject[3];
            var buy = new Button[3][];
            var priceTexts = new Text[3][];
            // Back buttons 0-2 belong to the bars and 3-5 to the confirmations, so AskAudience's
            // confirmation Back is backs[4].
            var backs = new Button[6];
            powerUps.BuyConfirmationButton = new Button[3];
            powerUps.ConfirmationText = new Text[3];
            var confirmations = new GameObject[3];
            for (int s = 0; s < 3; s++)
            {
                // The shop root is stored twice: in ShopLabel[s] and, after the loop, in the named
                // shop field.
                var label = anim.ShopLabel[s] = Build.Obj(names[s], shops);
                // Child 0: the bar, whose first button is its back button (PowerUpShop reads it so).
                var bar = Build.Obj("Bar", label);
                Build.Animation(bar, "Idle", "Enter", "Exit");
                Build.Text("Title", bar, titles[s]);
                backs[s] = Build.Button("Back", bar, "Back");
                buy[s] = new Button[5];
                priceTexts[s] = new Text[5];
                for (int t = 0; t < 5; t++)
                {
                    buy[s][t] = Build.Button("Buy" + (t + 1), bar, prices[t]);
                    // The lookup runs before Count is added, so the only Text under the button is
                    // its label, and that label is the price text.
                    priceTexts[s][t] = buy[s][t].GetComponentInChildren<Text>(true);
                    Build.Text("Count", buy[s][t].gameObject, "x" + counts[t]);
                }
                // The component is added after Back and the five Buy buttons exist, so Back is
                // already the first Button under the bar.
                bar.AddComponent<PowerUpShop>();
                // Child 1: the confirmation.
                var confirm = confirmations[s] = Build.Obj("Confirm", label);
                Build.Animation(confirm, "Idle", "Enter", "Exit");
                powerUps.ConfirmationText[s] = Build.Text("Text", confirm);
                // There is one confirmation per shop, with its own text and Buy button, indexed
                // like the shops: 0 DeleteKey, 1 AskAudience, 2 GetAllAnswer.
                powerUps.BuyConfirmationButton[s] = Build.Button("Buy", confirm, "Buy");
                backs[3 + s] = Build.Button("Back", confirm, "Back");
            }
            powerUps.DeleteKeyShop = anim.ShopLabel[0];
            powerUps.AskAudienceShop = anim.ShopLabel[1];
            powerUps.GetAllAnswerShop = anim.ShopLabel[2];
            powerUps.DeleteKeyConfirmation = confirmations[0];
            powerUps.AskAudienceConfirmation = confirmations[1];
            powerUps.GetAllAnswerConfirmation = confirmations[2];
            powerUps.BuyDeleteKeyShop = buy[0];
            powerUps.BuyAskAudienceShop = buy[1];
            powerUps.BuyGetAllAnswerShop = buy[2];
            powerUps.DeleteKeyPriceText = priceTexts[0];
            powerUps.AskAudiencePriceText = priceTexts[1];
            powerUps.GetAllAnswerPriceText = priceTexts[2];
            // All three fields refer to one array, so changing a price through one field changes
            // it for every shop.
            powerUps.DeleteKeyPrice = powerUps.AskAudiencePrice = powerUps.GetAllAnswerPrice = prices;
            powerUps.BackButtonShop = backs;
        }

        static void GameMenus(GameObject canvas, GameManager game, QuizManager quiz, AnimationManager anim)
        {
            // One button is stored twice: as a GameObject for QuizManager and as a Button for
            // GameManager.
            var option = Build.Button("Option", canvas, "Options");
            quiz.OptionButtonLabel = option.gameObject;
            game.OptionButton = option;

            var menus = Build.Obj("Menus", canvas);
            // The holder goes to both GameManager.OptionMenu and QuizManager.OptionLabel. The
            // buttons are placed on the animated Panel, not the holder.
            var settings = GamePanel(menus, "Settings", out anim.SettingAnimation, "SETTINGS");
            game.OptionMenu = quiz.OptionLabel = settings;
            var panel = anim.SettingAnimation.gameObject;
            game.ExitOptionButton = Build.Button("Close", panel, "Close");
            game.AboutUsButton = Build.Button("About", panel, "About us");
            game.HelpButton = Build.Button("Help", panel, "How to play");
            game.VoucherButton = Build.Button("Voucher", panel, "Voucher");
            game.LeaderboardButton = Build.Button("Leaderboard", panel, "Leaderboard");
            game.AchievementButton = Build.Button("Achievements", panel, "Achievements");

            game.AboutUsLabel = GamePanel(menus, "About", out anim.AboutUsAnimation, "A music quiz: listen to the preview and name the singer.");
            game.ExitAboutUs = Build.Button("Close", anim.AboutUsAnimation.gameObject, "Close");
            game.HelpLabel = GamePanel(menus, "Help", out anim.HelpAnimation, "Guess the letters of the answer, or pick the right choice. Wrong guesses cost love.");
            game.ExitHelpButton = Build.Button("Close", anim.HelpAnimation.gameObject, "Close");
            game.QuitMenu = GamePanel(menus, "Quit", out anim.QuitAnimation, "Quit the game?");
            // Yes is not stored in a field; it only gets a QuitButton component.
            Build.Button("Yes", anim.QuitAnimation.gameObject, "Yes").gameObject.AddComponent<QuitButton>();
            game.ExitQuitButton = Build.Button("No", anim.QuitAnimation.gameObject, "No");
        }

        static void GamePopups(GameObject canvas, QuizManager quiz, LiveShopManager liveShop, LiveManager lives, PowerUpManager powerUps, AnimationManager anim)
        {
            var popups = Build.Obj("Popups", canvas);
            quiz.NoInternetLabel = GamePanel(popups, "NoInternet", out anim.NoInternetAnimation, "No internet connection.");
            quiz.TryAgainButton = Build.Button("TryAgain", anim.NoInternetAnimation.gameObject, "Try Again");
            // This Back is appended to BackToCategoryButton, which GameQuiz must already have
            // created, and becomes its fourth entry.
            quiz.BackToCategoryButton = quiz.BackToCategoryButton.Concat(new[] { Build.Button("Back", anim.NoInternetAnimation.gameObject, "Back") }).ToArray();

            quiz.NoTrackIDLabel = GamePanel(popups, "TrackLost", out anim.TrackLostAnimation, "This song got lost. Have the points anyway!");
            quiz.NextOnTrackLostButton = Build.Button("Next", anim.TrackLostAnimation.gameObject, "Next");

            // Passing null skips the Text child, so the Panel's only text is the Message label
            // added below.
            var shop = GamePanel(popups, "LiveShop", out anim.OutOfLivesAnimation, null);
            liveShop.LiveShop = lives.LiveShop = quiz.OutOfLiveLabel = shop;
            var panel = anim.OutOfLivesAnimation.gameObject;
            liveShop.LiveShopText = Build.Text("Message", panel);
            liveShop.BuyMaxLiveButton = Build.Button("Refill", panel, "Refill love");
            // Price, Free and Cover are placed on the Refill button itself, after its label. The
            // button therefore has three Text children: label, Price and Free.
            liveShop.LiveRefillPriceText = Build.Text("Price", liveShop.BuyMaxLiveButton.gameObject, "$0.99");
            liveShop.FreeText = Build.Text("Free", liveShop.BuyMaxLiveButton.gameObject, "FREE");
            liveShop.MaxLiveCover = Build.Add<Image>("Cover", liveShop.BuyMaxLiveButton.gameObject).gameObject;
            // The ad button gets a Cover too, but no price or free text.
            liveShop.WatchAdsButton = Build.Button("WatchAd", panel, "Watch an ad: +2");
            liveShop.WatchAdsCover = Build.Add<Image>("Cover", liveShop.WatchAdsButton.gameObject).gameObject;
            liveShop.BackButton = Build.Button("Back", panel, "Back");

            // The Points text and Close button go on the Panel, beside the heading text GamePanel
            // adds.
            quiz.LiveRestoredLabel = GamePanel(popups, "Reward", out anim.LiveRestoredAnimation, "TREASURE! Stars:");
            quiz.CompleteRewardText = Build.Text("Points", anim.LiveRestoredAnimation.gameObject);
            quiz.CloseRewardLabel = Build.Button("Close", anim.LiveRestoredAnimation.gameObject, "Close");

            // DailyReward and Notification are plain holders, not GamePanels, so they have no
            // animation. Each OK button's CloseButton targets its own holder.
            powerUps.NotificationLabel = Build.Obj("DailyReward", popups);
            powerUps.NotificationText = Build.Text("Text", powerUps.NotificationLabel);
            Build.Button("Close", powerUps.NotificationLabel, "OK").gameObject.AddComponent<CloseButton>().ObjectToClose = powerUps.NotificationLabel;
            quiz.NotificationScreen = Build.Obj("Notification", popups);
            quiz.NotificationText = Build.Text("Text", quiz.NotificationScreen);
            Build.Button("Close", quiz.NotificationScreen, "OK").gameObject.AddComponent<CloseButton>().ObjectToClose = quiz.NotificationScreen;
        }

        static void GameCheat(GameObject canvas, QuizManager quiz, CheatManager cheat)
        {
            var panel = Build.Obj("Cheat", canvas);
            // Each button calls a CheatManager method directly. The panel sits on the canvas, and
            // no field refers to it.
            Build.Button("AddStars", panel, "+100 stars").onClick.AddListener(cheat.addStar);
            Build.Button("AddHeart", panel, "+1 love").onClick.AddListener(cheat.addHeart);
            Build.Button("AddHints", panel, "+3 power-ups").onClick.AddListener(cheat.addHint);
            Build.Button("ResetData", panel, "Reset data").onClick.AddListener(cheat.resetData);
            Build.Button("UnlockAll", panel, "Unlock all").onClick.AddListener(cheat.unlockCategory);
        }

        /// <summary>A holder with its animated Panel ([0] idle, [1] enter, [2] exit) and an optional text.</summary>
        static GameObject GamePanel(GameObject parent, string name, out Animation panel, string text)
        {
            // The holder and the Panel are separate objects. The caller gets the holder, but the
            // animation lives on the Panel child, so content meant for the panel must be parented
            // to the animation's gameObject, as the callers do.
            var holder = Build.Obj(name, parent);
            var go = Build.Add<Image>("Panel", holder).gameObject;
            panel = Build.Animation(go, "Idle", "Enter", "Exit");
            if (text != null) Build.Text("Text", go, text);
            return holder;
        }
    }
}
