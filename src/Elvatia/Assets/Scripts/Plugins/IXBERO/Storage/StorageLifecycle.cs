namespace IXBERO.Storage {
    /// <summary>
    /// Types of storage - affects the lifecycle of the data
    /// and where it is stored.
    /// </summary>
    public enum StorageLifecycle {
        /// <summary>
        /// Persisted to disk and never cleared. 
        /// </summary>
        Forever = 0,
        /// <summary>
        /// Persisted to disk and never cleared. Also
        /// synced into a player's SynchronisedPlayerfile
        /// if logged in.
        /// </summary>
        Player,
        /// <summary>
        /// Game, Session and Purchases take the implicit values 2, 3 and 4, after Player at 1.
        /// </summary>
        Game,
        Session,
        Purchases
    }
}
