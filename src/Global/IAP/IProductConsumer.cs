namespace CIG
{
    /// <summary>
    /// The interface that all products implement
    /// </summary>
    public interface IProductConsumer
    {
        /// <summary>
        /// Consume the StoreProduct
        /// </summary>
        bool ConsumeProduct( VCIS2StoreProduct product );

        /// <summary>
        /// Fires a static event that can be used to detect when
        /// the product has actually been consumed.
        /// </summary>
        void FireProductConsumedEvent( VCIS2StoreProduct product );
    }
}
