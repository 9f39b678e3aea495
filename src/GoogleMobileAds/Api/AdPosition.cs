namespace GoogleMobileAds.Api
{
    // Where an ad view is placed on the screen.
    public enum AdPosition
    {
        /// <summary>
        /// Values follow declaration order, from Top as 0 to Center as 6.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
