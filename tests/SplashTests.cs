/*
 * Checks the Splash scene's launch flow: the version check, the sign-in attempt and the scene it
 * moves to next. Each test loads Splash, waits one second of engine time, then asserts on the
 * scene, the log and the skiplogin and autologin keys. Restart begins a new launch while
 * PlayerPrefs keep their values, and the second launch in each test relies on that.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SplashTests : SceneTest
    {
        [Fact] // S1
        public void S1_VersionPassesSignInRefusedThenSkippedNextLaunch()
        {
            Load("Splash");
            // A refused sign-in on the first launch still moves on to MainMenu and stores
            // skiplogin 1.
            Run("wait 1");
            Assert.Equal("MainMenu", Engine.CurrentScene);
            Assert.True(Logged("Social: sign-in refused"));
            Assert.Equal(1, PlayerPrefs.GetInt("skiplogin"));

            Restart();
            Load("Splash");
            Run("wait 1");
            Assert.Equal("MainMenu", Engine.CurrentScene);
            // On the next launch skiplogin makes the splash skip sign-in, so no sign-in line is
            // logged at all.
            Assert.False(Logged("Social: sign-in"));
        }

        [Fact] // S1's rule: once a sign-in has succeeded, later launches keep asking and a refusal skips nothing
        public void SignedInOnceKeepsBeingAsked()
        {
            Social.AllowSignIn = true;
            Load("Splash");
            Run("wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("autologin"));
            Assert.Equal(0, PlayerPrefs.GetInt("skiplogin"));

            Restart();
            Load("Splash");
            Run("wait 1");
            // The relaunch's sign-in is refused here, yet skiplogin stays 0 because autologin was
            // stored by the earlier success.
            Assert.True(Logged("Social: sign-in refused"));
            Assert.Equal(0, PlayerPrefs.GetInt("skiplogin"));
            Assert.Equal("MainMenu", Engine.CurrentScene);
        }

        [Fact] // S2
        public void S2_VersionTooOldShowsUpdateLabelWhoseButtonOpensTheStore()
        {
            // A minimum version of 12 makes the app's version too old; it is set back to 0 in
            // finally so other tests pass the check.
            Host.Web.MinimumVersion = 12;
            try
            {
                Load("Splash");
                Run("wait 1");
            }
            finally { Host.Web.MinimumVersion = 0; }
            Assert.Contains("VersionUpdateLabel", Screen());
            Run("click Canvas/VersionUpdateLabel/UpdateButton", "wait 1");
            Assert.True(Logged("[url] https://store.example/app"));
            // The update button opens the store url, and the scene stays on Splash.
            Assert.Equal("Splash", Engine.CurrentScene);
        }

        [Fact] // S3
        public void S3_NoConnectionShowsLabelAndTryAgainChecksAgain()
        {
            // The port is kept so the host restarts on the same one and Host.Web.Url stays valid
            // for later tests.
            var port = new Uri(Host.Web.Url).Port;
            Host.Web.Stop();
            try
            {
                Load("Splash");
                Run("wait 1");
            }
            finally { Host.Web.Start(port); }
            Assert.Contains("NoInternetLabel", Screen());

            Run("click Canvas/NoInternetLabel/TryAgainButton");
            // Try again hides the label at once and checks again; with the host back up, the
            // splash then reaches MainMenu.
            Assert.DoesNotContain("NoInternetLabel", Screen());
            Run("wait 1");
            Assert.Equal("MainMenu", Engine.CurrentScene);
        }
    }
}
