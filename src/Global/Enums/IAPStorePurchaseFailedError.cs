namespace CIG
{
    /// <summary>
    /// Purchase failed errors from IAP
    /// </summary>
    public enum IAPStorePurchaseFailedError
    {
        /// <summary>
        /// Product is not available for purchase.
        /// </summary>
        ProductNull,
        /// <summary>
        /// Store Loading has failed (general)
        /// </summary>
        StoreLoadingError,
        /// <summary>
        /// Store is null.
        /// Might be because the purchase process was
        /// interrupted by something else (a crash, an incoming Phonecall).
        /// </summary>
        StoreNull,
        /// <summary>
        /// Purchasing is not available the user either does
        /// not have access, or externally disabled it.
        /// </summary>
        PurchasingUnavailable,
        /// <summary>
        /// An Existing Purchase is pending for this product.
        /// Also this should not happen on android, see:
        /// http://answers.unity3d.com/questions/1065537/why-i-cannot-purchase-a-product-after-a-purchase-f.html
        /// </summary>
        ExistingPurchasePending,
        /// <summary>
        /// Product is unavailable.
        /// This should not happen.
        /// </summary>
        ProductUnavailable,
        /// <summary>
        /// This purchase receipt can not be validated.
        /// Crooked purchase.
        /// You should email us with this error and the name of your application.
        /// </summary>
        SignatureInvalid,
        /// <summary>
        /// The user cancelled the purchase.
        /// </summary>
        UserCancelled,
        /// <summary>
        /// The payment has been declined by the user.
        /// </summary>
        PaymentDeclined,
        /// <summary>
        /// The user has already purchased the item and purchasing the item again is not supported.
        /// </summary>
        DuplicateTransaction,
        /// <summary>
        /// Unity has returned a fail reason we did not
        /// expect.
        /// Please email us if you see this.
        /// </summary>
        Unknown
    }
}
