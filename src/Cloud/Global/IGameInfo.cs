using System.Collections.Generic;

namespace IXBERO.Cloud
{
    /// <summary>
    /// An interface for an instance of information about a game
    /// </summary>
    public interface IGameInfo
    {
        /// <summary>
        /// Gets the dictionary that represents this entity's data, in a json loadable manner
        /// </summary>
        IDictionary<string, object> Data { get; }

        /// <summary>
        /// Gets the name of the specific game this belongs to
        /// </summary>
        string Name { get; }
    }
}
