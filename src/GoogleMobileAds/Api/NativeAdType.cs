namespace GoogleMobileAds.Api
{
    // Kinds of native ads that can be requested.
    public enum NativeAdType
    {
        /// <summary>
        /// The only member, so it is value 0 and the default.
        /// </summary>
        CustomTemplate
    }
}
