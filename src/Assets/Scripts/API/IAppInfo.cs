namespace LanvoRix
{
    /// <summary>
    /// The version is text and the build number an integer, so compare builds with the number
    /// rather than by parsing the version.
    /// </summary>
    public interface IAppInfo
    {
        /// <summary>
        /// Gets the game's uuid on the quanotro server.
        /// </summary>
        string GetApplicationId();

        /// <summary>
        /// Gets the application url scheme.
        /// In iOS, it's usually the same as the bundle identifier.
        /// </summary>
        string GetApplicationUrlScheme();

        /// <summary>
        /// Gets the game binary version.
        /// </summary>
        string GetApplicationVersion();

        /// <summary>
        /// Gets the game build number.
        /// </summary>
        int GetApplicationBuildNumber();
    }
}
