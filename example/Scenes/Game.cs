// Scene Game (1): the title with its curtain, the category list, the quiz (hangman boxes, keyboard,
// answer buttons), lives, shops, power-ups, menus, popups and the cheat panel. The managers come
// first, in the order their Awake and Start reach one another through Instance: AudioManager before
// GameManager (which plays the title music in Start), LiveShopManager and PowerUpManager before
// LiveManager (whose Awake credits the time away through them). The other parts are in
// GameScreens.cs and GamePanels.cs.
using SellaVan;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the Game scene. It creates the managers, each as its own root object, and applies
        /// a few settings. It then passes one Canvas and the managers to builders that create each
        /// screen and store its parts in manager fields. The remaining settings and name tables are
        /// applied after the builders run. The builders depend on one another through shared
        /// fields, so their order matters.
        /// </summary>
        static void BuildGame()
        {
            Build.Add<EventSystem>("EventSystem");
            var audio = GameAudio();
            var quiz = Build.Add<QuizManager>("QuizManager");
            var liveShop = Build.Add<LiveShopManager>("LiveShopManager");
            var powerUps = Build.Add<PowerUpManager>("PowerUpManager");
            var lives = Build.Add<LiveManager>("LiveManager");
            Build.Add<InAppPurchaseManager>("InAppPurchaseManager");
            var game = Build.Add<GameManager>("GameManager");
            var categories = Build.Add<CategoryManager>("CategoryManager");
            var json = Build.Add<JSONDecoder>("JSONDecoder");
            var itunes = Build.Add<ITunesInfoManager>("ITunesInfoManager");
            var anim = Build.Add<AnimationManager>("AnimationManager");
            var spine = Build.Add<SpineManager>("SpineManager");
            var bubbles = Build.Add<SpeechBubbleManager>("SpeechBubbleManager");
            var keyboard = Build.Add<KeyboardManager>("KeyboardManager");
            var ads = Build.Add<AdsManager>("AdsManager");
            var cheat = Build.Add<CheatManager>("CheatManager");
            Build.Add<GoogleAnalyticsV4>("GoogleAnalytics");

            json.LoadTimeOut = 10f;
            audio.LoadTimeOut = 10f;
            // Android and iOS share one ID for each ad kind.
            ads.AndroidIntersID = ads.IOSIntersID = "test-interstitial";
            ads.AndroidRewardID = ads.IOSRewardID = "test-rewarded-video";
            // These amounts match the cheat button labels built in GameCheat, '+100 stars' and '+3
            // power-ups', so change both together.
            cheat.starAddition = 100;
            cheat.hintAddition = 3;

            // This is the only canvas. Each builder below parents its screen to it, so sibling
            // order follows the call order.
            var canvas = Build.Obj("Canvas");
            // The background is added before any screen, so it is the canvas's first child.
            spine.Background = Build.Add<SkeletonGraphic>("Background", canvas);
            GameTitle(canvas, game, quiz, anim);
            GameCharacters(canvas, quiz, spine);
            GameCategories(canvas, quiz, categories, bubbles);
            // GameQuiz must run before GamePopups. It creates quiz.BackToCategoryButton, which
            // GameCategoryEnd and GamePopups extend with Concat. The result is four back buttons:
            // Quiz/Back, then CategoryComplete's, CategoryPerfect's and NoInternet's.
            GameQuiz(canvas, quiz, anim, powerUps, itunes, keyboard, bubbles);
            GameLiveBar(canvas, quiz, lives, liveShop, anim);
            GameShops(canvas, powerUps, anim);
            GameMenus(canvas, game, quiz, anim);
            GamePopups(canvas, quiz, liveShop, lives, powerUps, anim);
            GameCheat(canvas, quiz, cheat);

            quiz.CompleteRewardPoint = 100;
            // Both tables have three entries, highest first: Hangman 30, 20, 10 and Choice 20, 10,
            // 5.
            quiz.HangmanCompletePoint = new[] { 30, 20, 10 };
            quiz.ChoiceCompletePoint = new[] { 20, 10, 5 };
            // The letters are lowercase only, 26 of them, the same count as the 26 letter keys
            // built in GameKeyboard.
            quiz.AllowedLetter = "abcdefghijklmnopqrstuvwxyz";
            // RGBA values in the 0-1 range give a green and a red at full opacity.
            quiz.CorrectColor = new Color(0.3f, 0.8f, 0.3f, 1f);
            quiz.WrongColor = new Color(0.9f, 0.3f, 0.3f, 1f);

            // Ten equals the length of LiveHeart: five slots times two halves.
            lives.MaxLive = 10;
            lives.MinutePerLive = 5;
            lives.ChoiceDamage = 2;

            // This is the same string as the price label built on the Refill button in GamePopups.
            liveShop.LiveRefillPrice = "$0.99";
            liveShop.MinFreeScore = 1000;
            liveShop.WatchAdsLimit = 3;

            powerUps.GetAllAnswerColor = new Color(1f, 0.9f, 0.2f, 1f);
            powerUps.MaxDeletedKey = 3;
            powerUps.MaxDeleteChoice = 2;
            // This value has two entries. DefaultUseCount 3 lies within MaxUseCount 10.
            powerUps.UsePowerUpDelay = new[] { 20, 30 };
            powerUps.DefaultUseCount = 3;
            powerUps.MaxUseCount = 10;

            anim.FirstDelay = 0.25f;
            anim.SecondDelay = 1f;

            // This is the same name as this scene.
            game.GameSceneName = "Game";
            game.DefaultLeaderboard = "leaderboard_total_score";

            categories.DisabledTreasureColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            // 150 equals the category button prefab's 140 height plus HeightSpace 10.
            categories.HeightDifference = 150f;
            categories.HeightSpace = 10f;

            // The name tables come last because they only fill fields and depend on no other
            // builder.
            GameSpineNames(spine);
            GameSpeech(bubbles);
        }

        /// <summary>AudioManager with the preview player, its four sources and placeholder clips.</summary>
        static AudioManager GameAudio()
        {
            // Each source is a child of the AudioManager object, so Show lists them indented under
            // it, each with its own sound: part.
            var audio = Build.Add<AudioManager>("AudioManager");
            audio.mediaPlayer = Build.Add<MediaPlayerCtrl>("Preview", audio.gameObject);
            // Music and Ambience loop; the three effect sources keep the default.
            audio.MenuBGM = Build.Add<AudioSource>("Music", audio.gameObject);
            audio.MenuBGM.loop = true;
            audio.QuizSFX = Build.Add<AudioSource>("QuizSFX", audio.gameObject);
            audio.GeneralSFX = Build.Add<AudioSource>("GeneralSFX", audio.gameObject);
            audio.AmbienceSFX = Build.Add<AudioSource>("Ambience", audio.gameObject);
            audio.AmbienceSFX.loop = true;

            // Build.Sound makes mono clips at 44100 Hz, length seconds long: 60 seconds is 2646000
            // samples and 0.2 seconds is 8820.
            audio.Title = Build.Sound("Title", 60f);
            audio.CategoryMenu = Build.Sound("CategoryMenu", 60f);
            audio.ButtonClick = Build.Sound("ButtonClick", 0.2f);
            audio.Purchase = Build.Sound("Purchase", 1f);
            audio.MenuEnter = Build.Sound("MenuEnter", 0.3f);
            audio.MenuExit = Build.Sound("MenuExit", 0.3f);
            audio.LockButtonClick = Build.Sound("LockedClick", 0.3f);
            audio.CorrectAudio = Build.Sound("Correct", 0.5f);
            audio.WrongAudio = Build.Sound("Wrong", 0.5f);
            audio.GoodAudio = Build.Sound("Good", 1.5f);
            audio.PerfectAudio = Build.Sound("Perfect", 1.5f);
            audio.CategoryComplete = Build.Sound("CategoryComplete", 2f);
            audio.PerfectCategoryComplete = Build.Sound("PerfectCategoryComplete", 2f);
            audio.Celebration = Build.Sound("Celebration", 1.5f);
            audio.BooAudio = Build.Sound("Boo", 1f);
            audio.PowerUpDeleteKey = Build.Sound("PowerUpDeleteKey", 0.5f);
            audio.PowerUpAskAudience = Build.Sound("PowerUpAskAudience", 0.5f);
            audio.PowerUpGetAllAnswer = Build.Sound("PowerUpGetAllAnswer", 0.5f);
            audio.OpenCurtainAudio = Build.Sound("OpenCurtain", 2f);
            audio.CriticalLive = Build.Sound("CriticalLive", 4f);
            audio.OutOfLive = Build.Sound("OutOfLive", 1f);
            audio.GetOneLive = Build.Sound("GetOneLive", 0.5f);
            audio.GetFullLive = Build.Sound("GetFullLive", 1f);
            audio.GetTreasure = Build.Sound("GetTreasure", 1f);
            // Here the field name and clip name differ: GetTreasure2 gets the GetStarTreasure
            // clip.
            audio.GetTreasure2 = Build.Sound("GetStarTreasure", 1f);
            audio.GetCategory = Build.Sound("GetCategory", 0.5f);
            audio.GetCategory2 = Build.Sound("GetCategory2", 0.5f);
            audio.LoginReward = Build.Sound("LoginReward", 1f);
            return audio;
        }

        static void GameSpineNames(SpineManager spine)
        {
            spine.IdleBG = "bg_idle";
            spine.OpenCurtainBG = "bg_open_curtain";
            spine.QuizPlayingBG = "bg_quiz";
            spine.CorrectAnswerBG = "bg_correct";
            // There are three prefixes, one for each of the three characters built in
            // GameCharacters. Each timing table below also has three entries.
            spine.CharacterSpecific = new[] { "left_", "middle_", "right_" };
            spine.Idle = "_idle";
            spine.Alternative = new[] { "_happy", "_cheer", "_sad", "_angry" };
            spine.Taunt = "taunt";
            spine.Think = "think";
            spine.Victory = "victory";
            spine.Wrong = "wrong";
            spine.Hit = "hit";
            // Timings are in seconds. Think, Wrong and Hit repeat the same value three times.
            spine.Happy01Timing = new[] { 1.5f, 1.6f, 1.7f };
            spine.Happy02Timing = new[] { 1.5f, 1.6f, 1.7f };
            spine.Sad03Timing = new[] { 2f, 2.1f, 2.2f };
            spine.Angry04Timing = new[] { 2f, 2.1f, 2.2f };
            spine.TauntTiming = new[] { 1.2f, 1.3f, 1.4f };
            spine.ThinkTiming = new[] { 1.8f, 1.8f, 1.8f };
            spine.WrongTiming = new[] { 1f, 1f, 1f };
            spine.HitTiming = new[] { 0.8f, 0.8f, 0.8f };
        }

        static void GameSpeech(SpeechBubbleManager bubbles)
        {
            // Each table holds three or four lines; only CategorySpeech has four.
            bubbles.CategorySpeech = new[] { "Pick a category!", "Which one today?", "Try a new one!", "Locked ones need stars." };
            bubbles.PerfectSpeech = new[] { "Perfect!", "Flawless!", "Not a single miss!" };
            bubbles.CorrectSpeech = new[] { "Well done!", "You got it!", "Nice one!" };
            bubbles.WrongSpeech = new[] { "Oops!", "Not that one.", "Try another!" };
            bubbles.FiftyFiftySpeech = new[] { "Let us help you.", "Ask the crowd!", "Here is a hint." };
            bubbles.DeleteKeySpeech = new[] { "Keys gone!", "Fewer choices now.", "Struck out!" };
            bubbles.GetAllAnswerSpeech = new[] { "Look at the keys!", "Follow the glow!", "Almost given away!" };
            bubbles.HiLiveSpeech = new[] { "Listen closely.", "You know this one!", "Take your time." };
            bubbles.LowLiveSpeech = new[] { "Careful now.", "Running low on love!", "One more miss..." };
        }
    }
}
