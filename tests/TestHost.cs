// Test helpers: each test starts a clean engine on a fresh persistent folder and drives a scene
// with the example's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class SceneTest : IDisposable
    {
        protected readonly string DataPath;

        protected SceneTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "quiz-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Engine.Echo = false;
            Engine.Reset();
            ResetScripts();
            ResetStandIns();
            Host.Setup();
        }

        static Dictionary<FieldInfo, object> initialEvents;

        /// <summary>
        /// A new process starts the scripts' static events with their initial handlers only; tests
        /// share one process, so each start and restart drops what destroyed objects left behind.
        /// </summary>
        static void ResetScripts()
        {
            if (initialEvents == null)
                initialEvents = typeof(QuizManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
                    .ToDictionary(f => f, f => f.GetValue(null));
            foreach (var pair in initialEvents) pair.Key.SetValue(null, pair.Value);
        }

        /// <summary>Stand-ins keep static state across scenes, as their SDKs do; each test starts clean.</summary>
        static void ResetStandIns()
        {
            Social.AllowSignIn = false;
            ((UnityEngine.SocialPlatforms.LocalUser)GooglePlayGames.PlayGamesPlatform.Instance.localUser).SetAuthenticated(false);
            Social.Active = null;
            Billing.BillingStore.PayRequests = false;
            Billing.BillingStore.Requests.Clear();
            UnityEngine.Analytics.Analytics.RecordedEvents.Clear();
            GameAnalyticsSDK.GameAnalytics.RecordedEvents.Clear();
            GoogleAnalyticsV4.LoggedEvents.Clear();
            OneSignal.Tags.Clear();
            OneSignal.PostedNotifications.Clear();
        }

        /// <summary>Loads a scene and runs its first frame.</summary>
        protected void Load(string scene) { Host.Load(scene); }

        /// <summary>Runs commands and returns what they printed.</summary>
        protected string Run(params string[] commands)
        {
            var sb = new StringBuilder();
            foreach (var c in commands) sb.Append(Host.Execute(c));
            return sb.ToString();
        }

        protected string Screen(string path = "") { return Host.Show(path); }

        protected bool Logged(string text) { lock (Engine.Logs) return Engine.Logs.Any(l => l.Contains(text)); }

        protected string[] Errors() { lock (Engine.Logs) return Engine.Logs.Where(l => l.StartsWith("[error]")).ToArray(); }

        /// <summary>Ends the session as a restart would: quit saves, then a clean engine and stand-ins on the same data.</summary>
        protected void Restart()
        {
            PlayerPrefs.Save();
            Engine.Reset();
            ResetScripts();
            ResetStandIns();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(DataPath, true); } catch (Exception) { }
        }
    }
}
