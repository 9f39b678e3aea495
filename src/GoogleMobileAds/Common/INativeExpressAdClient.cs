using System;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // This interface is meant for internal use only.
    internal interface INativeExpressAdClient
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
        /// Creates the view for an ad unit at one of the preset screen positions.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       AdPosition position);

        /// <summary>
        /// Same as above, but placed at explicit x and y coordinates instead of a preset position.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       int x,
                                       int y);

        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the created view; the hide call conceals it again. DestroyNativeExpressAdView
        /// releases it.
        /// </summary>
        void ShowNativeExpressAdView();

        void HideNativeExpressAdView();

        void DestroyNativeExpressAdView();
    }
}
