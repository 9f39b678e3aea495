using GoogleMobileAds.Api;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Exposes the methods used to deal with the native custom template ad.
    internal interface ICustomNativeTemplateClient
    {
        // Returns the ID for this ad's template type.
        string GetTemplateId();

        // Returns the image as a byte array.
        byte[] GetImageByteArray(string key);

        // Returns all of the available asset keys.
        List<string> GetAvailableAssetNames();

        // Returns the text value for the string with the given key, or null if the asset
        // isn't a string.
        string GetText(string key);

        // Performs the click.
        void PerformClick(string assetName);

        // Records an impression.
        void RecordImpression();
    }
}
