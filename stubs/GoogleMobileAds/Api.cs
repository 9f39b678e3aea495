// Stand-in for the Google Mobile Ads SDK types that src/GoogleMobileAds lacks (RewardBasedVideoAd,
// AdRequest, AdSize, event args, Reward): no ad network here, so a load fails on the next frame unless a
// test sets RewardBasedVideoAd.TestFill; then the load succeeds and Show runs opening, started,
// rewarded and closed on the frames after it.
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

    // Named by the banner and native-express client interfaces only.
    public class AdSize { }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        public static bool TestFill;
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { Engine.Resetting += () => { instance = null; TestFill = false; }; }
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded() { return loaded; }

        // Runs on the next frame; a handler's exception is reported as the engine reports a script's.
        static void Later(Action a) { Engine.Later(0f, () => { try { a(); } catch (Exception e) { Engine.Report(e); } }); }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Later(() =>
            {
                if (TestFill)
                {
                    loaded = true;
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill: no ad network on this machine" });
            });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Action[] steps =
            {
                () => { if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); },
                () => { if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty); },
                () => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 }); },
                () => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); },
            };
            int next = 0;
            Action step = null;
            step = () => { int k = next++; if (next < steps.Length) Later(step); steps[k](); };
            Later(step);
        }
    }
}
