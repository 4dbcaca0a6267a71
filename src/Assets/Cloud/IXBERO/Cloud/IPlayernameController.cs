/*
 * Declares how a player's cloud identity is managed: creating or linking a player name with a
 * password, registering the install, and requesting access tokens for a named resource. Each of
 * these returns a CloudRequest carrying an optional PlayernameErrors value. It also exposes the
 * current name, install and login state, checks whether names and passwords are valid, and raises
 * LogoutEvent.
 */
using UnityEngine;
using System;
using IXBERO.Cloud;

namespace IXBERO.Cloud {
    public interface IPlayernameController {
        event Action LogoutEvent;

        CloudRequest<PlayernameErrors?> CreatePlayerName(string playername, string password);
        CloudRequest<PlayernameErrors?> LinkToPlayerName(string playername, string password);
        CloudRequest<PlayernameErrors?> RegisterInstall();
        CloudRequest<IAccessToken, PlayernameErrors?> RequestPlayerAccessToken(string resourceName);
        CloudRequest<IAccessToken, PlayernameErrors?> RequestInstallAccessToken(string resourceName);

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
