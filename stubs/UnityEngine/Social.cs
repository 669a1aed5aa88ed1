// Stand-in for the engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): the
// active platform (the local one until Play Games is activated) signs in only while a test has
// set Social.AllowSignIn; leaderboard, achievement and score calls are logged, and reports
// answer true when signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// A Local platform is made on first use of Active and kept until Active is set; once its user
    /// is signed in, later Authenticate calls keep it signed in even after AllowSignIn turns false,
    /// and by default it refuses sign-in, unlike Unity's local platform, which signs in without any
    /// such switch.
    /// </summary>
    public static class Social
    {
        /// <summary>Test switch: while false (the default), sign-in answers "not signed in".</summary>
        public static bool AllowSignIn;

        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { if (_active == null) _active = new Local(); return _active; }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void SetAuthenticated(bool value) { authenticated = value; }

        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated)
                authenticated = Social.AllowSignIn;
            Debug.Log("Social: sign-in " + (authenticated ? "succeeded" : "refused"));
            if (callback != null)
                callback(authenticated);
        }
    }

    public class Local : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public ILocalUser localUser { get { return _user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: report score " + score + " to " + board);
            if (callback != null)
                callback(_user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: report progress " + progress + " on " + achievementID);
            if (callback != null)
                callback(_user.authenticated);
        }

        public void ShowLeaderboardUI() { Debug.Log("Social: show leaderboard UI"); }
        public void ShowAchievementsUI() { Debug.Log("Social: show achievements UI"); }
    }
}
