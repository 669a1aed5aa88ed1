// Scene Game (1), continued: the title, the characters, the category list with its button prefab
// and the quiz screen. Animation clips are listed in the order AnimationManager reads them:
// [0] idle or follow-up, [1] enter, [2] exit.
using System.Linq;
using Spine.Unity;
using SellaVan;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the Game scene's upper screens: the title with its curtain button, the three
        /// character buttons, the category list with a button prefab, and the quiz screen. The quiz
        /// screen has answer boxes, choice buttons, a keyboard, power-ups, bubbles and end panels.
        /// Each builder sizes its arrays first, fills them by index in loops and stores the objects
        /// straight into manager fields. GameQuiz starts BackToCategoryButton, which
        /// GameCategoryEnd here and GamePopups later extend. It also allocates the two-entry arrays
        /// that GameAnswerPanel fills.
        /// </summary>
        static void GameTitle(GameObject canvas, GameManager game, QuizManager quiz, AnimationManager anim)
        {
            var title = Build.Obj("Title", canvas);
            game.MainMenu = title;
            anim.Spotlight = new[] { Build.Add<Image>("Spotlight1", title).gameObject, Build.Add<Image>("Spotlight2", title).gameObject };
            // Logo and TapToStart have two clips each, the second being Exit.
            anim.TitleAnimation = Build.Animation(Build.Text("Logo", title, "MUSIC QUIZ").gameObject, "Idle", "Exit");
            anim.TapTitleAnimation = Build.Animation(Build.Text("TapToStart", title, "Tap the curtain to start").gameObject, "Blink", "Exit");
            // The curtain button is both GameManager.OpenCurtainButton and, as a GameObject,
            // QuizManager.Curtain.
            game.OpenCurtainButton = Build.Button("Curtain", title, "Curtain");
            quiz.Curtain = game.OpenCurtainButton.gameObject;
        }

        static void GameCharacters(GameObject canvas, QuizManager quiz, SpineManager spine)
        {
            var characters = Build.Obj("Characters", canvas);
            // The holder is stored on QuizManager; the buttons and skeletons are stored on
            // SpineManager.
            quiz.CanvasLanraTo = characters;
            var names = new[] { "Left", "Middle", "Right" };
            // Both arrays are sized from names, so adding a name adds a character. Three matches
            // the three CharacterSpecific prefixes set in Game.cs.
            spine.TrioLestari = new SkeletonGraphic[names.Length];
            spine.HitTrioLestariButton = new Button[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Without a label the button has no Text child. The SkeletonGraphic shares the
                // button's GameObject, along with its Image.
                spine.HitTrioLestariButton[i] = Build.Button(names[i], characters);
                spine.TrioLestari[i] = spine.HitTrioLestariButton[i].gameObject.AddComponent<SkeletonGraphic>();
            }
        }

        static void GameCategories(GameObject canvas, QuizManager quiz, CategoryManager categories, SpeechBubbleManager bubbles)
        {
            var root = Build.Obj("Categories", canvas);
            quiz.CanvasCategory = root;
            Build.Text("Heading", root, "CATEGORIES");
            var scroll = Build.Obj("Scroll", root);
            categories.CategryScroll = (RectTransform)scroll.transform;
            // The scroll is 600 wide, the same width as the 600x140 button prefab.
            categories.CategryScroll.sizeDelta = new Vector2(600, 900);
            categories.ScrollContent = Build.Obj("Content", scroll);
            // The prefab is built once here, and the CategoryManager field holds it.
            categories.CategoryButtonObject = GameCategoryButton();

            var talk = Build.Obj("Bubbles", root);
            // There are three category bubbles, each with its Text stored at the same index.
            bubbles.CategoryBubbles = new GameObject[3];
            bubbles.CategoryText = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                bubbles.CategoryBubbles[i] = Build.Add<Image>("Bubble" + (i + 1), talk).gameObject;
                bubbles.CategoryText[i] = Build.Text("Text", bubbles.CategoryBubbles[i]);
            }
        }

        /// <summary>The category button prefab: name, stars (each with its fill as child 0), new-icon,
        /// chest, open chest (burst as child 0) and the locked bar (lock, name, cost as children 0-2).</summary>
        static GameObject GameCategoryButton()
        {
            // The object is built at the root and passed to Engine.MakePrefab, then filled. Its
            // child order is Name, Stars, New, Chest, OpenChest, Locked.
            var prefab = Engine.MakePrefab(Build.Obj("CategoryButton"));
            ((RectTransform)prefab.transform).sizeDelta = new Vector2(600, 140);
            var name = Build.Text("Name", prefab);
            var stars = Build.Obj("Stars", prefab);
            var star = new GameObject[3];
            for (int i = 0; i < star.Length; i++)
            {
                star[i] = Build.Add<Image>("Star" + (i + 1), stars).gameObject;
                // Fill is created right after each Star, which makes it child 0 of that star.
                Build.Add<Image>("Fill", star[i]);
            }
            var isNew = Build.Text("New", prefab, "NEW");
            var chest = Build.Button("Chest", prefab);
            // Shake loops; Idle keeps the default wrap mode.
            Build.Animation(chest.gameObject, "Idle", "Shake").GetClip("Shake").wrapMode = WrapMode.Loop;
            var open = Build.Add<Image>("OpenChest", prefab).gameObject;
            // Burst is the only child of OpenChest, so it is child 0.
            Build.Text("Burst", open, "*");
            var openAnimation = Build.Animation(open, "Idle", "Open");
            var locked = Build.Add<Image>("Locked", prefab).gameObject;
            Build.Add<Image>("Lock", locked);
            // Lock, Name and Points are children 0-2 of Locked, in that order. Only LockedBar, the
            // Locked transform, is stored; none of these children is.
            Build.Text("Name", locked);
            Build.Text("Points", locked);
            // Unlock is the only clip here, and it does not autoplay.
            Build.Animation(locked, "Unlock").playAutomatically = false;

            // Image, Button and then CategoryButton are added to the root. The component's fields
            // are set only after all children exist.
            prefab.AddComponent<Image>();
            prefab.AddComponent<Button>();
            var button = prefab.AddComponent<CategoryButton>();
            button.CompletionStar = star;
            button.CategoryText = name;
            button.NewNotificationIcon = isNew.gameObject;
            button.TreasureChest = chest;
            button.TreasureOpenChest = openAnimation;
            button.LockedBar = (RectTransform)locked.transform;
            return prefab;
        }

        static void GameQuiz(GameObject canvas, QuizManager quiz, AnimationManager anim, PowerUpManager powerUps, ITunesInfoManager itunes, KeyboardManager keyboard, SpeechBubbleManager bubbles)
        {
            var root = Build.Obj("Quiz", canvas);
            quiz.CanvasQuiz = root;
            // This starts the back-button array with the quiz's own Back at index 0. Later
            // builders append to it, so nothing before this line may Concat onto it.
            quiz.BackToCategoryButton = new[] { Build.Button("Back", root, "Back") };
            // Skip is not stored; its click only calls QuizManager.SaveSkipData.
            Build.Button("Skip", root, "Skip").onClick.AddListener(quiz.SaveSkipData);
            quiz.QuestionText = Build.Text("Question", root);
            // QuestionLabel is QuestionText's own GameObject.
            quiz.QuestionLabel = quiz.QuestionText.gameObject;
            quiz.ProgressText = Build.Text("Progress", root);
            var stars = Build.Obj("Stars", root);
            quiz.CompletionStar = Enumerable.Range(1, 3).Select(i => Build.Add<Image>("Star" + i, stars).gameObject).ToArray();

            // The board behind the boxes; the boxes are not under it, since QuizManager.Start hides
            // the board before it looks up each box's text.
            quiz.AnswersLineParent = Build.Add<Image>("AnswerBoard", root).gameObject;
            var answers = Build.Obj("Answers", root);
            quiz.CenterAnswerLine = Build.Obj("Center", answers).transform;
            quiz.AnswersLine = new RectTransform[20];
            anim.AnswersLineAnimation = new Animation[20];
            for (int i = 0; i < 20; i++)
            {
                // ToString("00") pads the number to two digits: i=8 gives Box09 and i=19 gives
                // Box20, so the names sort in order.
                var box = Build.Add<Image>("Box" + (i + 1).ToString("00"), answers).gameObject;
                quiz.AnswersLine[i] = (RectTransform)box.transform;
                // All 20 boxes are 47x47 and sit under Answers beside Center, not under Center.
                quiz.AnswersLine[i].sizeDelta = new Vector2(47, 47);
                Build.Text("Letter", box);
                // Flip is each box's only clip, and it does not autoplay.
                anim.AnswersLineAnimation[i] = Build.Animation(box, "Flip");
                anim.AnswersLineAnimation[i].playAutomatically = false;
            }
            quiz.AnswerText = Build.Text("AnswerText", root);

            var choices = Build.Obj("Choices", root);
            quiz.AnswerButtonUI = new AnswerButton[4];
            for (int i = 0; i < quiz.AnswerButtonUI.Length; i++)
            {
                // i=0..3 gives buttons A to D, each labelled with its letter.
                var letter = ((char)('A' + i)).ToString();
                var button = Build.Button(letter, choices, letter);
                // This second Text, named Answer, becomes the AnswerButton's AnswerText. The
                // letter label from Build.Button stays a separate child named Text.
                var text = Build.Text("Answer", button.gameObject);
                Build.Obj("Strips", button.gameObject);
                quiz.AnswerButtonUI[i] = button.gameObject.AddComponent<AnswerButton>();
                quiz.AnswerButtonUI[i].AnswerText = text;
                quiz.AnswerButtonUI[i].thisButton = button;
            }

            GameKeyboard(root, quiz, anim, keyboard);
            GamePowerUps(root, powerUps, anim);
            GameQuizBubbles(root, anim, bubbles);

            var wrong = Build.Obj("Wrong", root);
            anim.WrongAnimation = Build.Animation(Build.Text("Label", wrong, "WRONG!").gameObject, "Shake");

            // These two-entry arrays are filled by GameAnswerPanel: index 0 for the good panel and
            // 1 for the perfect one. They must exist before those calls.
            quiz.NextQuestionButton = new Button[2];
            quiz.ShareButton = new Button[2];
            quiz.iTunesInfoButton = new Button[2];
            quiz.iTunesLabel = new GameObject[2];
            itunes.SingerInfo = new Text[2];
            itunes.TitleInfo = new Text[2];
            itunes.Thumbnail = new RawImage[2];
            anim.GoodLightAnimation = GameAnswerPanel(root, "GoodAnswer", "GOOD!", 0, quiz, itunes, out anim.GoodCompleteAnimation, out anim.GoodITunesAnimation);
            anim.PerfectLightAnimation = GameAnswerPanel(root, "PerfectAnswer", "PERFECT!", 1, quiz, itunes, out anim.PerfectCompleteAnimation, out anim.PerfectITunesAnimation);

            // Each end label appends one CompletedCategoryText and one back button, Complete
            // first. Complete's back is therefore index 1 and Perfect's is index 2.
            quiz.CompleteLabel = GameCategoryEnd(root, "CategoryComplete", "CATEGORY COMPLETE!", quiz);
            quiz.PerfectLabel = GameCategoryEnd(root, "CategoryPerfect", "PERFECT CATEGORY!", quiz);
            quiz.NextQuestionLabel = Build.Text("NextHint", root, "Tap Next to go on").gameObject;
        }

        static void GameKeyboard(GameObject root, QuizManager quiz, AnimationManager anim, KeyboardManager keyboard)
        {
            var board = Build.Obj("Keyboard", root);
            quiz.Keyboard = board;
            anim.KeyboardAnimation = Build.Animation(board, "Idle", "Enter", "Exit");
            var letters = Build.Obj("Letters", board);
            var numbers = Build.Obj("Numbers", board);
            var previews = Build.Obj("Previews", board);
            quiz.KeyboardKey = new AlphabetButton[26];
            quiz.PreviewKeyboardKey = new GameObject[36];
            for (int i = 0; i < 36; i++)
            {
                // Keys 0-25 are the letters A-Z under Letters, and 26-35 are the digits 0-9 under
                // Numbers: i=30 gives '4'.
                var name = i < 26 ? ((char)('A' + i)).ToString() : (i - 26).ToString();
                var key = Build.Button(name, i < 26 ? letters : numbers, name);
                Build.Obj("Strips", key.gameObject);
                var alphabet = key.gameObject.AddComponent<AlphabetButton>();
                // Only the 26 letter keys are stored in KeyboardKey. Number keys get an
                // AlphabetButton too, but no field holds them.
                if (i < 26) quiz.KeyboardKey[i] = alphabet;
                // Previews has a Text for all 36 keys, each named like its key, so
                // PreviewKeyboardKey[i] matches key i.
                quiz.PreviewKeyboardKey[i] = Build.Text(name, previews, name).gameObject;
            }
            // The letter and preview holders are wrapped in one-element arrays; the number holder
            // is a single object.
            keyboard.LetterKeyboard = new[] { letters };
            keyboard.NumberKeyboard = numbers;
            keyboard.PreviewKeyboard = new[] { previews };
            keyboard.ChangeKeyboardButtonNumber = Build.Button("ToNumbers", board, "123");
            keyboard.ChangeKeyboardButtonLetter = Build.Button("ToLetters", board, "ABC");
        }

        static void GamePowerUps(GameObject root, PowerUpManager powerUps, AnimationManager anim)
        {
            var buttons = Build.Obj("PowerUps", root);
            // Each call returns the button and hands its count text and add sign straight into
            // PowerUpManager fields.
            powerUps.DeleteKeyButton = GamePowerUpButton(buttons, "DeleteKey", "Strike keys", out powerUps.DeleteKeyUseCountText, out powerUps.AddDeleteKey);
            powerUps.AskAudienceButton = GamePowerUpButton(buttons, "AskAudience", "Ask the audience", out powerUps.AskAudienceCountText, out powerUps.AddAskAudience);
            powerUps.GetAllAnswerButton = GamePowerUpButton(buttons, "GetAllAnswer", "Reveal", out powerUps.GetAllAnswerUseCountText, out powerUps.AddGetAllAnswer);

            // Hint prompts in the order RandomizeUsePowerUp reads them: delete key, get-all-answer,
            // ask audience.
            var hints = Build.Obj("Hints", root);
            powerUps.UsePowerUpLabel = new[]
            {
                Build.Text("DeleteKey", hints, "Stuck? Strike some keys!").gameObject,
                Build.Text("GetAllAnswer", hints, "Stuck? Reveal the answer!").gameObject,
                Build.Text("AskAudience", hints, "Stuck? Ask the audience!").gameObject,
            };

            var effects = Build.Obj("Effects", root);
            // Effects use the order DeleteKey, AskAudience, GetAllAnswer. This is the same as the
            // shops but differs from the hint prompts above.
            var names = new[] { "DeleteKey", "AskAudience", "GetAllAnswer" };
            anim.PowerUpEffect = new GameObject[3];
            anim.PowerUpRotate = new Animation[3];
            for (int i = 0; i < 3; i++)
            {
                anim.PowerUpEffect[i] = Build.Obj(names[i], effects);
                // The animation is on a Rotate child, not on the effect holder.
                anim.PowerUpRotate[i] = Build.Animation(Build.Add<Image>("Rotate", anim.PowerUpEffect[i]).gameObject, "Rotate", "Glow");
            }

            var audience = Build.Obj("Audience", root);
            powerUps.SpeechBubbles = new GameObject[3];
            powerUps.AudienceTexts = new Text[3];
            anim.SpeechBubblesAnimation = new Animation[3];
            for (int i = 0; i < 3; i++)
            {
                powerUps.SpeechBubbles[i] = Build.Add<Image>("Bubble" + (i + 1), audience).gameObject;
                powerUps.AudienceTexts[i] = Build.Text("Text", powerUps.SpeechBubbles[i]);
                // Each audience bubble has one Pop clip. Bubble i, its text and its animation
                // share index i.
                anim.SpeechBubblesAnimation[i] = Build.Animation(powerUps.SpeechBubbles[i], "Pop");
            }
        }

        /// <summary>A power-up button with its stock badge (the count's parent) and the add sign.</summary>
        static Button GamePowerUpButton(GameObject parent, string name, string label, out Text count, out GameObject add)
        {
            var button = Build.Button(name, parent, label);
            count = Build.Text("Count", Build.Obj("Badge", button.gameObject));
            // Add is a '+' Text beside the label, and its GameObject goes to the caller.
            add = Build.Text("Add", button.gameObject, "+").gameObject;
            return button;
        }

        static void GameQuizBubbles(GameObject root, AnimationManager anim, SpeechBubbleManager bubbles)
        {
            var circles = Build.Obj("Circles", root);
            // Four pulsing circles, Circle1 to Circle4.
            anim.CirclesAnimation = Enumerable.Range(1, 4).Select(i => Build.Animation(Build.Add<Image>("Circle" + i, circles).gameObject, "Pulse")).ToArray();

            var talk = Build.Obj("Bubbles", root);
            Text[] texts;
            // texts is reused, but each GameBubbles call makes a new array, so the Green, Red and
            // Blue text arrays stay separate.
            bubbles.GreenBubbles = GameBubbles(talk, "Green", out texts);
            bubbles.GreenText = texts;
            bubbles.RedBubbles = GameBubbles(talk, "Red", out texts);
            bubbles.RedText = texts;
            bubbles.BlueBubbles = GameBubbles(talk, "Blue", out texts);
            bubbles.BlueText = texts;
            // Three AddLive texts share the same message.
            bubbles.AddLiveBubble = Enumerable.Range(1, 3).Select(i => Build.Text("AddLive" + i, talk, "Tap the heart for more love!").gameObject).ToArray();
        }

        static GameObject[] GameBubbles(GameObject parent, string colour, out Text[] texts)
        {
            var bubbles = new GameObject[3];
            texts = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                // Names are the colour plus 1-3, for example Red2. texts[i] is the child of
                // bubbles[i].
                bubbles[i] = Build.Add<Image>(colour + (i + 1), parent).gameObject;
                texts[i] = Build.Text("Text", bubbles[i]);
            }
            return bubbles;
        }

        /// <summary>The panel after a finished question: light, the complete label with Next, and the
        /// song's info with the iTunes and share buttons. Returns the light's animation.</summary>
        static Animation GameAnswerPanel(GameObject root, string name, string label, int index, QuizManager quiz, ITunesInfoManager itunes, out Animation complete, out Animation song)
        {
            var panel = Build.Obj(name, root);
            var light = Build.Animation(Build.Add<Image>("Light", panel).gameObject, "Loop", "Enter", "Exit");
            // Only the light's Loop clip repeats; its Enter and Exit keep the default wrap.
            light.GetClip("Loop").wrapMode = WrapMode.Loop;
            var text = Build.Text("Complete", panel, label);
            complete = Build.Animation(text.gameObject, "Enter", "Exit");
            // Next sits under the Complete text, so deactivating that label takes Next with it.
            quiz.NextQuestionButton[index] = Build.Button("Next", text.gameObject, "Next");
            var info = Build.Obj("ITunes", panel);
            // The song info holder is also iTunesLabel[index], and its Info and Share buttons use
            // the same index.
            song = Build.Animation(info, "Idle", "Enter", "Exit");
            quiz.iTunesLabel[index] = info;
            itunes.SingerInfo[index] = Build.Text("Singer", info);
            itunes.TitleInfo[index] = Build.Text("Title", info);
            itunes.Thumbnail[index] = Build.Add<RawImage>("Artwork", info);
            quiz.iTunesInfoButton[index] = Build.Button("Info", info, "iTunes");
            quiz.ShareButton[index] = Build.Button("Share", info, "Share");
            return light;
        }

        /// <summary>The label at the end of a category, with the category's name and a back button.</summary>
        static GameObject GameCategoryEnd(GameObject root, string name, string label, QuizManager quiz)
        {
            var end = Build.Text(name, root, label).gameObject;
            var category = Build.Text("Category", end);
            // The ?? lets the first call start this array. The BackToCategoryButton line below has
            // no such check and uses the array GameQuiz set.
            quiz.CompletedCategoryText = (quiz.CompletedCategoryText ?? new Text[0]).Concat(new[] { category }).ToArray();
            quiz.BackToCategoryButton = quiz.BackToCategoryButton.Concat(new[] { Build.Button("Back", end, "Back to categories") }).ToArray();
            return end;
        }
    }
}
