using System;

namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    // This interface is meant for internal use only.
    internal interface IAdLoaderClient
    {
        // Called when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a custom native template ad is received.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Starts a request; its outcome arrives through one of the two events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
