namespace GoogleMobileAds.Api
{
    // An in-app purchase started from an ad.
    public interface ICustomInAppPurchase
    {
        // Identifier of the product being bought.
        string ProductId { get; }

        // Reports how the purchase ended.
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
