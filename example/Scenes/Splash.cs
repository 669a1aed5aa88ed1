// Scene Splash (0): SplashScrManager checking the web stand-in's /version, then MainMenu; the
// update label with its button and the no-internet label with Try Again. The setting
// VERSION_CHECK_URL, when given, replaces the version server's address (e.g. a port where nothing
// listens, to see the no-internet label).
using System;
using SellaVan;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildSplash()
        {
            var canvas = Build.Obj("Canvas");
            var manager = Build.Add<SplashScrManager>("SplashScrManager");
            manager.CurrentBundleIdentifier = 11;
            manager.MainMenuScene = "MainMenu";
            manager.VersionCheckUrl = Environment.GetEnvironmentVariable("VERSION_CHECK_URL") ?? Host.Web.Url + "/version";
            manager.StoreUrl = "https://store.example/app";

            var update = Build.Text("VersionUpdateLabel", canvas, "A new version is available. Please update to keep playing.");
            manager.VersionUpdateLabel = update.gameObject;
            manager.UpdateButton = Build.Button("UpdateButton", update.gameObject, "Update");

            var noInternet = Build.Text("NoInternetLabel", canvas, "No internet connection.");
            manager.NoInternetLabel = noInternet.gameObject;
            manager.TryAgainButton = Build.Button("TryAgainButton", noInternet.gameObject, "Try Again");
        }
    }
}
