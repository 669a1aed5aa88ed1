// Scene MainMenu (2): MainMenuManager (Play, the Google Play button and its menu), a Canvas holding
// GeneralPopup with its popup prefab, a notice panel with a CloseButton, a MoreGameIcon, and
// PushNotifController with a test panel whose buttons call its public methods.
using SellaVan;
using SellaVan.MoreGames;
using SellaVan.UI;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Fills the main menu scene: the canvas and MainMenuManager come first, the manager gets
        /// its target scene name and its buttons, and then the popup host, notice, more-games icon
        /// and push test panel are added under the same canvas.
        /// </summary>
        static void BuildMainMenu()
        {
            var canvas = Build.Obj("Canvas");
            var manager = Build.Add<MainMenuManager>("MainMenuManager");
            // "Game" has to match a name passed to Engine.RegisterScene; in Register it is the
            // scene with build index 1.
            manager.GameSceneName = "Game";
            manager.PlayButton = Build.Button("Play", canvas, "Play");
            manager.GooglePlayButton = Build.Button("GooglePlay", canvas, "Google Play");
            // The leaderboard, achievement and logout buttons are made children of this menu
            // object rather than of the canvas, so the single GooglePlayMenu reference covers all
            // three.
            var menu = Build.Obj("GooglePlayMenu", canvas);
            manager.GooglePlayMenu = menu;
            manager.LeaderboardButton = Build.Button("Leaderboard", menu, "Leaderboard");
            manager.AchievementButton = Build.Button("Achievements", menu, "Achievements");
            manager.LogoutButton = Build.Button("Logout", menu, "Logout");

            Build.Add<GeneralPopup>("GeneralPopup", canvas).PopupPrefab = MainMenuPopupPrefab();

            var notice = Build.Obj("Notice", canvas);
            Build.Text("Text", notice, "Welcome!");
            // ObjectToClose is the notice itself, so X closes the whole panel with its text, not
            // just the button.
            Build.Button("Close", notice, "X").gameObject.AddComponent<CloseButton>().ObjectToClose = notice;

            var icon = Build.Obj("MoreGameIcon", canvas);
            var more = icon.AddComponent<MoreGameIcon>();
            more.Icon = icon.AddComponent<RawImage>();
            more.IconButton = icon.AddComponent<Button>();

            var push = Build.Add<PushNotifController>("PushNotifController");
            push.OneSignalId = "onesignal-app-id";
            push.GoogleProjectNumber = "000000000000";
            var pushTest = Build.Obj("PushTest", canvas);
            Build.Button("GetId", pushTest, "Get Id").onClick.AddListener(push.GetInstanceID);
            // SendTagVIP needs an argument and onClick listeners take none, so a lambda fixes the
            // argument to true.
            Build.Button("TagVIP", pushTest, "Tag VIP").onClick.AddListener(() => push.SendTagVIP(true));
            Build.Button("PostTest", pushTest, "Post Test").onClick.AddListener(push.TestPostNotif);
        }

        /// <summary>The general popup prefab: title, content, OK and close buttons.</summary>
        static GameObject MainMenuPopupPrefab()
        {
            // The popup object becomes a prefab first, and its parts are then built beneath it and
            // handed to UIGeneralPopup.
            var popup = Engine.MakePrefab(Build.Obj("Popup"));
            var title = Build.Text("Title", popup);
            var content = Build.Text("Content", popup);
            var ok = Build.Button("OKButton", popup, "OK");
            var close = Build.Button("CloseButton", popup, "X");
            var ui = popup.AddComponent<UIGeneralPopup>();
            ui.Title = title;
            ui.Content = content;
            ui.OKButton = ok;
            ui.CloseButton = close;
            // Passing true lets the label lookup also find inactive children; the close button's X
            // label becomes the cancel text.
            ui.OKButtonText = ok.GetComponentInChildren<Text>(true);
            ui.CancelButtonText = close.GetComponentInChildren<Text>(true);
            return popup;
        }
    }
}
