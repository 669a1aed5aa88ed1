// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): test ads. A load completes with OnAdLoaded
// at the start of the second frame after the request (as a network answer, never before the
// requesting scene's Start has run); Show raises opening, (for a video: started, rewarded,) closed
// on the next frame, after which the ad must be loaded again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Carries no type or amount here, unlike the SDK's Reward, whose Type and Amount describe what
    /// was earned.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    internal static class AdLoad
    {
        internal static void Complete(Action loaded) { Engine.Later(() => Engine.Later(loaded)); }
    }

    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;
        private bool _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            // No load fails in this stub, so OnAdFailedToLoad is never raised; the SDK raises it
            // when no ad can be served.
            AdLoad.Complete(() =>
            {
                if (_destroyed)
                    return;
                _loaded = true;
                Debug.Log("InterstitialAd: test ad loaded for " + _adUnitId);
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return _loaded; }

        public void Show()
        {
            if (!_loaded || _destroyed)
                return;
            _loaded = false;
            Debug.Log("InterstitialAd: showing test ad for " + _adUnitId);
            Engine.Later(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;
        private string _adUnitId;
        private bool _loaded;

        public static RewardBasedVideoAd Instance
        {
            get { if (_instance == null) _instance = new RewardBasedVideoAd(); return _instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _adUnitId = adUnitId;
            // As with the interstitial here, every load yields a video and OnAdFailedToLoad is
            // never raised.
            AdLoad.Complete(() =>
            {
                _loaded = true;
                Debug.Log("RewardBasedVideoAd: test video loaded for " + _adUnitId);
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return _loaded; }

        public void Show()
        {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log("RewardBasedVideoAd: showing test video for " + _adUnitId);
            Engine.Later(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
