using System.Globalization;
using IXBERO.Cloud;
using IXBERO.Storage;
using UnityEngine;

/// <summary>
/// The game's cloud services: player names, leaderboards (kept in sync), messages and friends, made with the game's id and build.
/// </summary>
public class CIGQuanoTroServices : IXBERO.Core.SingletonMonobehaviour<CIGQuanoTroServices> {
    private const string FriendsStorageKey = "friendsController";

    [SerializeField]
    private string quanoTroGameId = "isocity";
    [SerializeField]
    private int buildVersion = 1;
    [SerializeField]
    private string leaderboardName = "island";
    [SerializeField]
    private int leaderboardTopSize = 100;
    [SerializeField]
    private int syncLeaderboardsEverySeconds = 300;

    public IPlayernameController Playernames { get; private set; }
    public ILeaderboardController Leaderboards { get; private set; }
    public IMessageController Messages { get; private set; }
    public IFriendsController Friends { get; private set; }

    protected override void Awake() {
        base.Awake();
        Playernames = new PlayernameController(quanoTroGameId, buildVersion, SystemInfo.deviceUniqueIdentifier);
        LeaderboardController leaderboards = new LeaderboardController(Playernames, leaderboardName, RegionInfo.CurrentRegion.TwoLetterISORegionName, leaderboardTopSize, syncLeaderboardsEverySeconds, quanoTroGameId, buildVersion);
        leaderboards.StartLeaderboardSync();
        Leaderboards = leaderboards;
        Messages = new MessageController(Playernames, quanoTroGameId, buildVersion);
        Friends = new FriendsController(Playernames, Storage.Get(StorageLifecycle.Forever).GetDictionary(FriendsStorageKey));
    }

    public bool IsLogedInAndLinked() {
        return Playernames.IsPlayerLoggedIn && Playernames.IsLinkedToPlayerName;
    }

    public string GetPlayerName() {
        return Playernames.PlayerName;
    }
}
