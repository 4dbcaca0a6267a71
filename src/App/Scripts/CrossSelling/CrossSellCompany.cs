namespace CrossSelling
{
    /// <summary>
    /// The company that creates a game
    /// </summary>
    public enum CrossSellCompany
    {
        /// <summary>
        /// Values are implicit, so ObneVex is 0 and the default.
        /// </summary>
        ObneVex,
        FentaBex
    }
}
