// Test helper: a player on a device of their own, made through the game's cloud services.
using System;
using IXBERO.Cloud;
using Xunit;

namespace Game.Tests.Cloud
{
    public class Player
    {
        public const string Password = "harbour5";

        public string Name;
        public string Uuid;
        public string Install;
        public string Device;

        public static string NewName(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static CIGQuanoTroServices Services
        {
            get { return CIGQuanoTroServices.Instance; }
        }

        /// <summary>Starts the game on a new device and creates a player name there.</summary>
        public static Player Create(string prefix)
        {
            GameScene.Start();
            string name = NewName(prefix);
            CloudRequest<PlayernameErrors?> create = Services.Playernames.CreatePlayerName(name, Password);
            GameScene.Await(create);
            Assert.Null(create.Error);
            return new Player { Name = name, Uuid = Services.Playernames.PlayerUuid, Install = Services.Playernames.InstallUuid, Device = GameScene.Device };
        }

        /// <summary>Quits the game on the current device and starts it on this player's.</summary>
        public void Resume()
        {
            GameScene.SwitchTo(Device);
        }
    }
}
