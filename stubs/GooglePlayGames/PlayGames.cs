// Stand-in for the Play Games plugin: PlayGamesPlatform (a social platform that Activate makes
// UnityEngine.Social's active one; its sign-in is the Social stand-in's), the client configuration
// builder, and PlayGamesHelperObject, whose RunOnGameThread runs the action on the next frame.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { if (_instance == null) _instance = new PlayGamesPlatform(); return _instance; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (_instance != null)
            {
                Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("PlayGamesPlatform: activated");
            return Instance;
        }

        public void SignOut()
        {
            ((LocalUser)localUser).SetAuthenticated(false);
            Debug.Log("PlayGamesPlatform: signed out");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        /// <summary>The engine's next-frame queue does the helper object's work, so nothing is created.</summary>
        public static void CreateObject()
        {
        }

        public static void RunOnGameThread(Action action)
        {
            Engine.Later(action);
        }
    }
}
