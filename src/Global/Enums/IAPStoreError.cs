namespace CIG
{
    /// <summary>
    /// Errors from IAP
    /// </summary>
    public enum IAPStoreError
    {
        /// <summary>
        /// None is 0 and the default, meaning no error; every real error is nonzero. Values are
        /// implicit, so new errors belong at the end to keep existing numbers.
        /// </summary>
        None,
        /// <summary>
        /// Products are not loaded yet.
        /// This might be because the user is in
        /// an airplane mode.
        /// </summary>
        ProductsNotLoaded,
        /// <summary>
        /// The store is initializing.
        /// Give it some time and try again.
        /// </summary>
        StoreInitializing,
        /// <summary>
        /// The user has disabled purchasing.
        /// </summary>
        PurchasingUnavailable,
        /// <summary>
        /// No purchasing products available.
        /// </summary>
        NoProductsAvailable,
        /// <summary>
        /// This app is not known in iTunes or Google Play.
        /// </summary>
        AppNotKnown,
        /// <summary>
        /// Store Initialization has failed.
        /// This can mean various things and it will differ from store to store.
        /// </summary>
        StoreInitializeFailed
    }
}
