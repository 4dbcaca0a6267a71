namespace CIGEnums
{
    /// <summary>
    /// The type of currency
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// Cash is 0, so an unset currency field reads as Cash.
        /// </summary>
        Cash = 0,
        Gold = 1
    }
}
