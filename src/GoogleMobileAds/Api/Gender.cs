namespace GoogleMobileAds.Api
{
    // Gender used for ad targeting.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, the default value of an unset Gender.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
