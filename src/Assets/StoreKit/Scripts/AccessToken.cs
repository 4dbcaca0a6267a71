/*
 * Holds a bearer token string with its scope and expiry time, and reports it as expired when the
 * token is empty or expires within the next 30 seconds. Through IStorable it turns into a
 * three-entry dictionary and back, with the expiry kept as a tick count. The default constructor
 * and Invalidate both produce the same empty, already-expired state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXBERO.Storage;
using UnityEngine;

namespace IXBERO.Cloud
{

    public class AccessToken : IAccessToken, IStorable
    {
        #region Keys

        /// <summary>
        /// Dictionary keys shared by ToStorage and FromStorage; changing one breaks reading of
        /// dictionaries written earlier.
        /// </summary>
        private const string ScopeKey = "scope";
        private const string TokenKey = "token";
        private const string ExpiresKey = "expires";

        #endregion

        #region Constructors

        public AccessToken()
        {
            Token = string.Empty;
            Scope = string.Empty;
            Expires = DateTime.MinValue;
        }

        public AccessToken(string token, string scope, DateTime expires)
        {
            Token = token;
            Scope = scope;
            Expires = expires;
        }

        #endregion

        #region Publics

        public string Scope { get; private set; }
        public DateTime Expires { get; private set; }
        public string Token { get; private set; }

        public bool HasExpired
        {
            // Expiry is compared against UtcNow, so Expires is expected in UTC. The 30-second
            // margin counts a token as expired early: with Expires at 12:00:20 and now 12:00:00,
            // now plus 30 s is 12:00:30, which is not before Expires, so this returns true.
            get { return string.IsNullOrEmpty(Token) || Expires <= DateTime.UtcNow.AddSeconds(30); }
        }

        [Obsolete("Use HasExpired")]
        public bool hasExpired { get { return HasExpired; } }

        /// <summary>
        /// Resets to the same state as the default constructor, so HasExpired becomes true at once.
        /// </summary>
        public void Invalidate()
        {
            Expires = DateTime.MinValue;
            Scope = string.Empty;
            Token = string.Empty;
        }

        #endregion

        #region Storable

        /// <summary>
        /// Given a Dictionary, this function will attempt to reconstruct an `IStorable`
        /// object from the Dictionary.
        /// </summary>
        /// <param name="dict">Dict.</param>
        void IStorable.FromStorage(IDictionary<string, object> dict)
        {
            // A missing key leaves the current value unchanged. A value of another boxed type,
            // such as an int under ExpiresKey, makes the unboxing cast throw InvalidCastException.
            if (dict.ContainsKey(ScopeKey))
            {
                Scope = (string)dict[ScopeKey];
            }
            if (dict.ContainsKey(TokenKey))
            {
                Token = (string)dict[TokenKey];
            }
            if (dict.ContainsKey(ExpiresKey))
            {
                Expires = new DateTime((long)dict[ExpiresKey]);
            }
        }

        /// <summary>
        /// Converts this instance into serializable types
        /// </summary>
        /// <returns>The storage.</returns>
        IDictionary<string, object> IStorable.ToStorage()
        {
            // Expires is stored as its Ticks long, which matches the (long) cast in FromStorage.
            // The DateTimeKind is not kept, but HasExpired's comparison ignores Kind.
            return new Dictionary<string, object>()
            {
                { ScopeKey, Scope },
                { TokenKey, Token },
                { ExpiresKey, Expires.Ticks },
            };
        }
        #endregion
    }
}
