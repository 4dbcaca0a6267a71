namespace IXBERO.Cloud
{
    /// <summary>
    /// A gift sent by another player
    /// </summary>
    public interface IGift : IXBERO.Storage.IStorable
    {
        /// <summary>
        /// Gets the id of this gift
        /// </summary>
        string GiftId { get; }

        /// <summary>
        /// Gets the name of the player that sent this gift
        /// </summary>
        string SenderName { get; }

        /// <summary>
        /// Gets the type of this gift
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the amount of this gift
        /// </summary>
        long Amount { get; }
    }
}
