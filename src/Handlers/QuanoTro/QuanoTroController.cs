/*
 * Declares the services QuanoTroController works with: a coroutine runner that starts enumerators
 * with or without a name and stops them by name, and an HTTP client whose post and get calls
 * report back through callbacks taking an int and a string. It also keeps the obsolete player name
 * controller contract, which is built on the obsolete ICoroutineTask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using IXBERO.Cloud;

namespace LanvoRix.QuanoTro {
    /// <summary>
    /// Defines the basic interface of a service that can work with the QuanoTroController.
    /// </summary>
    public interface ICoroutine {
        /// <summary>
        /// Separate from IXBERO.Scheduling.ICoroutine, which shares this name.
        /// </summary>
        void Run(IEnumerator func);
        void Run(string name, IEnumerator func);
        /// <summary>
        /// Stopping is by name, so routines started through the unnamed Run overload cannot be
        /// addressed here.
        /// </summary>
        void Stop(string name);
    }

    /// <summary>
    /// Something that can handle HTTP connections on behalf of the QuanoTroController.
    /// </summary>
    public interface IHttpController {
        void Post(string call, byte[] body, Dictionary<string, string> headers,
                Action<int, string> responseHandler, Action<int, string> errorHandler);
        void Get(string call, Action<int, string> responseHandler, Action<int, string> errorHandler);
    }

    [System.Obsolete]
    public interface IQuanoTroController {
        ICoroutineTask CreatePlayerName(string playername, string password);
        ICoroutineTask LinkToPlayerName(string playername, string password);
        ICoroutineTask RegisterInstall();

        void ClearInstall();
        void LogOutPlayer();

        string PlayerName { get; }
        string PlayerUuid { get; }
        string InstallUuid { get; }
        string InstallSecret { get; }
        bool IsLinkedToPlayerName { get; }
        bool IsPlayerLoggedIn { get; }
        bool IsInstallRegistered { get; }
        bool IsValidPlayername(string playername);
        bool IsValidPassword(string password);
    }
}
