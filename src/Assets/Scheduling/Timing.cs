namespace IXBERO.Scheduling
{
    /// <summary>
    /// The scheduler's clock: the game's time in seconds. A routine that yields a double resumes once this reaches it.
    /// </summary>
    public static class Timing
    {
        public static double time
        {
            get { return UnityEngine.Time.time; }
        }
    }
}
