// Stand-in for the anti-cheat toolkit's speed-hack detector: records and logs start and stop.
// The host's clock is virtual, so no detection is attempted and the callback is never raised.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        private static Action _callback;

        public static bool IsRunning { get { return _callback != null; } }

        public static void StartDetection(Action callback)
        {
            _callback = callback;
            Debug.Log("SpeedHackDetector: detection started");
        }

        public static void StopDetection()
        {
            _callback = null;
            Debug.Log("SpeedHackDetector: detection stopped");
        }
    }
}
