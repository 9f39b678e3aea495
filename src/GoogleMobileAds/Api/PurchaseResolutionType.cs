using UnityEngine;

namespace GoogleMobileAds.Api
{
    // Resolution for purchase request issued by a video ad.
    public enum PurchaseResolutionType
    {
        // Indicates that the purchase transaction has failed.
        Failure,

        // Indicates that the purchase transaction has succeeded.
        Success,

        // Indicates that the user has cancelled the purchase transaction.
        Cancelled,

        // Indicates that the item purchased is invalid.
        InvalidProduct
    }
}
