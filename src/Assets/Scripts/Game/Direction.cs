namespace LanvoRix
{
    /// <summary>
    /// Direction a tilemap is facing in.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Listed clockwise, North 0 to West 3, so (d + 1) % 4 turns one step clockwise.
        /// </summary>
        North,
        East,
        South,
        West,
    }
}
