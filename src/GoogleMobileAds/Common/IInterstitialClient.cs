using System;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // This interface is meant for internal use only.
    internal interface IInterstitialClient
    {
        // Called when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Called when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when the ad will present a full screen view.
        event EventHandler<EventArgs> OnAdOpening;

        // Called when the ad will dismiss full screen view.
        event EventHandler<EventArgs> OnAdClosed;

        // Called when the ad will leave the application (e.g. because the user clicked on an ad that
        // will launch another application (such as the App Store or web browser)).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates the interstitial for one ad unit id; LoadAd then requests its content.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        /// <summary>
        /// Loading is asynchronous, so this tells whether ShowInterstitial has an ad to present.
        /// </summary>
        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
