namespace LanvoRix
{
    /// <summary>
    /// Building state. Is the building under construction or finished?
    /// </summary>
    public enum BuildingState
    {
        /// <summary>
        /// Ordinal values run from Preview 0 to Demolishing 4. Keep the order if states are stored
        /// as numbers.
        /// </summary>
        Preview,
        Constructing,
        Normal,
        Moving,
        Demolishing
    }
}
