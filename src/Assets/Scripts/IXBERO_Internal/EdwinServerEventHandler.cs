using System;
using System.Collections.Generic;
using IXBERO.Storage;

namespace LanvoRix
{
    /// <summary>
    /// The event tokens the game's server hands out: a token the player's storage has not registered yet is
    /// registered and announced.
    /// </summary>
    public static class EdwinServerEventHandler
    {
        private const string RegisteredTokensKey = "RegisteredEventTokens";

        public static event Action<string> RecievedNewNonRegisteredEventToken;

        public static void ReceivedEventToken(string token)
        {
            Dictionary<string, object> root = Storage.Get(StorageLifecycle.Player).Root;
            if (!root.ContainsKey(RegisteredTokensKey))
            {
                root[RegisteredTokensKey] = new List<object>();
            }
            List<object> registered = (List<object>)root[RegisteredTokensKey];
            if (string.IsNullOrEmpty(token) || registered.Contains(token))
            {
                return;
            }
            registered.Add(token);
            if (RecievedNewNonRegisteredEventToken != null)
            {
                RecievedNewNonRegisteredEventToken(token);
            }
        }
    }
}
