/*
 * Runs the main menu scene through click and wait commands and checks each of its features:
 * loading Game, the Google Play sign-in menu with its leaderboard, achievements and logout, the
 * prefab popup, close buttons, the more-games icon and push set-up. Assertions read the current
 * scene, found objects, PlayerPrefs, log lines and the recorded OneSignal state.
 */
using System.Collections.Generic;
using Example;
using GooglePlayGames;
using SellaVan;
using SellaVan.MoreGames;
using SellaVan.Util;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainMenuTests : SceneTest
    {
        /// <summary>Records the logout hook, which MainMenuManager leaves empty.</summary>
        class LogoutProbe : MainMenuManager
        {
            /// <summary>
            /// Set by the override below, so the test can tell that the logout reached this
            /// component.
            /// </summary>
            public bool Completed;
            public override void OnLogoutComplete() { Completed = true; }
        }

        [Fact] // M1
        public void M1_PlayLoadsGame()
        {
            Load("MainMenu");
            Run("click Canvas/Play");
            Assert.Equal("Game", Engine.CurrentScene);
        }

        [Fact] // M2
        public void M2_GooglePlaySignInMenuAndLogout()
        {
            Load("MainMenu");
            PlayGamesPlatform.Activate(); // as Splash leaves it
            // With sign-in refused, the button only logs the refusal; no menu appears and no
            // autologin key is stored.
            Run("click Canvas/GooglePlay", "wait 0.1");
            Assert.True(Logged("Social: sign-in refused"));
            Assert.Null(GameObject.Find("Canvas/GooglePlayMenu"));
            Assert.False(PlayerPrefs.HasKey("autologin"));

            Social.AllowSignIn = true;
            // Once sign-in is allowed, the first click only signs in and stores autologin 1 and
            // skiplogin 0. The menu appears on the next click, when the user is already
            // authenticated.
            Run("click Canvas/GooglePlay", "wait 0.1");
            Assert.Equal(1, PlayerPrefs.GetInt("autologin"));
            Assert.Equal(0, PlayerPrefs.GetInt("skiplogin"));
            Assert.Null(GameObject.Find("Canvas/GooglePlayMenu"));
            Run("click Canvas/GooglePlay");
            Assert.NotNull(GameObject.Find("Canvas/GooglePlayMenu"));

            Run("click Canvas/GooglePlayMenu/Leaderboard", "click Canvas/GooglePlayMenu/Achievements");
            Assert.True(Logged("Social: show leaderboard UI"));
            Assert.True(Logged("Social: show achievements UI"));

            // The probe is a second MainMenuManager given the real Logout button. The wait lets it
            // start before the click, so its OnLogoutComplete runs along with the sign-out.
            var probe = new GameObject("Probe").AddComponent<LogoutProbe>();
            probe.LogoutButton = GameObject.Find("Canvas/GooglePlayMenu/Logout").GetComponent<UnityEngine.UI.Button>();
            Run("wait 0.1", "click Canvas/GooglePlayMenu/Logout");
            Assert.False(Social.localUser.authenticated);
            Assert.Null(GameObject.Find("Canvas/GooglePlayMenu"));
            Assert.True(probe.Completed);
        }

        [Fact] // M3
        public void M3_PopupFromPrefabRunsOkOrCloseAndHides()
        {
            Load("MainMenu");
            var answers = new List<string>();
            // The third and fourth arguments are the OK and close callbacks; only the one for the
            // pressed button should run.
            GeneralPopup.Instance.ShowPopup("Hello", "Some news", () => answers.Add("ok"), () => answers.Add("no"));
            Run("wait 0.1");
            var popup = Screen("Canvas/Popup(Clone)");
            Assert.Contains("Title \"Hello\"", popup);
            Assert.Contains("Content \"Some news\"", popup);
            Run("click Canvas/Popup(Clone)/OKButton");
            Assert.Null(GameObject.Find("Canvas/Popup(Clone)"));

            // A second popup shows at once, without a wait. The final list holds ok from the first
            // popup and no2 from the second, so each button runs just its own callback and hides
            // the popup.
            GeneralPopup.Instance.ShowPopup("Again", "More", () => answers.Add("ok2"), () => answers.Add("no2"));
            Assert.Contains("Title \"Again\"", Screen("Canvas/Popup(Clone)"));
            Run("click Canvas/Popup(Clone)/CloseButton");
            Assert.Null(GameObject.Find("Canvas/Popup(Clone)"));
            Assert.Equal(new[] { "ok", "no2" }, answers);
        }

        [Fact] // M4
        public void M4_CloseButtonHidesTargetOrItself()
        {
            Load("MainMenu");
            // The Notice's Close button hides its target, the Notice itself.
            Run("click Canvas/Notice/Close");
            Assert.Null(GameObject.Find("Canvas/Notice"));

            // A CloseButton with no target set hides its own object, the Banner, and leaves the
            // other children of the Canvas shown.
            Build.Button("Banner", GameObject.Find("Canvas")).gameObject.AddComponent<CloseButton>();
            Run("wait 0.1", "click Canvas/Banner");
            Assert.Null(GameObject.Find("Canvas/Banner"));
            Assert.NotNull(GameObject.Find("Canvas/Play"));
        }

        [Fact] // M5
        public void M5_MoreGameIconPlaceholderAndUrls()
        {
            Load("MainMenu");
            var icon = Object.FindObjectOfType<MoreGameIcon>();
            // Before any data arrives, the icon shows the empty placeholder and a click opens the
            // publisher url.
            Assert.Equal("more_games_icon_empty", icon.Icon.texture.name);
            Run("click Canvas/MoreGameIcon");
            Assert.True(Logged("[url] http://publisher.example/"));

            var texture = new Texture2D(2, 2);
            // SetData swaps in the given texture and makes the click open the market url.
            icon.SetData(new MoreGameData { IconTexture = texture, MarketUrl = "market://details?id=other.game" });
            Run("click Canvas/MoreGameIcon");
            Assert.Same(texture, icon.Icon.texture);
            Assert.True(Logged("[url] market://details?id=other.game"));
        }

        [Fact] // M6
        public void M6_PushStartsStoresIdTagsAndPosts()
        {
            Load("MainMenu");
            Assert.True(Logged("OneSignal: init onesignal-app-id"));
            // The count is read first because the list may already hold posts; the test
            // notification must be the next one, sent to the user's own id.
            var posted = OneSignal.PostedNotifications.Count;
            Run("click Canvas/PushTest/GetId", "click Canvas/PushTest/TagVIP", "click Canvas/PushTest/PostTest");
            Assert.Equal("True", OneSignal.Tags["is_test"]);
            Assert.Equal(posted + 1, OneSignal.PostedNotifications.Count);
            Assert.Equal(new List<string> { OneSignal.UserId }, OneSignal.PostedNotifications[posted]["include_player_ids"]);
        }
    }
}
