namespace CIGEnums
{
    /// <summary>
    /// The types of elements an island can consist of 
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Water is 0, so an unset element field reads as Water.
        /// </summary>
        Water,
        Shore,
        Beach,
        Land
    }
}
