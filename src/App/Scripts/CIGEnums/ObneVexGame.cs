namespace CIGEnums
{
    /// <summary>
    /// An enumeration of games under ObneVex's umbrella
    /// </summary>
    public enum ObneVexGame
    {
        /// <summary>
        /// City Island
        /// </summary>
        CityIsland,
        /// <summary>
        /// City Island Premium
        /// </summary>
        CityIslandPremium,
        /// <summary>
        /// City Island Airport
        /// </summary>
        CityIslandAirport,
        /// <summary>
        /// City Island Airport Azia
        /// </summary>
        CityIslandAirportAzia,
        /// <summary>
        /// City Island Winter Edition
        /// </summary>
        CityIslandWinterEdition,
        /// <summary>
        /// City Island 2
        /// </summary>
        CityIsland2
    }
}
