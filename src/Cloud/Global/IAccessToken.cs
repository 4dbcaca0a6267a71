using System;

namespace IXBERO.Cloud
{
    /// <summary>
    /// Access Token that allows access to some cloud services
    /// </summary>
    public interface IAccessToken
    {
        /// <summary>
        /// Gets the Scope of this token's usage
        /// </summary>
        string Scope { get; }

        /// <summary>
        /// Gets the expiration date of this token
        /// </summary>
        DateTime Expires { get; }

        /// <summary>
        /// Gets the token string
        /// </summary>
        string Token { get; }

        /// <summary>
        /// Gets true if this token has expired
        /// </summary>
        bool HasExpired { get; }
    }
}
