namespace LanvoRix
{
    /// <summary>
    /// Represents the web service level of an API request.
    /// </summary>
    public interface IWebService
    {
        /// <summary>
        /// Identifies the user as a long id plus a string key.
        /// </summary>
        long UserId { get; }
        string UserKey { get; }
    }
}
