using System;
using System.Net;
using System.Net.Sockets;
using IXBERO.Cloud;
using Xunit;

namespace Game.Tests.Cloud
{
    public class PlayernameTests
    {
        [Fact]
        public void An_install_creates_a_name_logs_in_gets_tokens_logs_out_and_is_cleared()
        {
            GameScene.Start();
            IPlayernameController names = Player.Services.Playernames;
            GameScene.Await(names.RegisterInstall());
            Assert.True(names.IsInstallRegistered);

            string name = Player.NewName("Ann");
            CloudRequest<PlayernameErrors?> create = names.CreatePlayerName(name, Player.Password);
            GameScene.Await(create);
            Assert.Null(create.Error);
            Assert.True(Player.Services.IsLogedInAndLinked());
            Assert.Equal(name, Player.Services.GetPlayerName());

            CloudRequest<IAccessToken, PlayernameErrors?> token = names.RequestPlayerAccessToken("messages");
            GameScene.Await(token);
            Assert.False(token.Result.HasExpired);
            CloudRequest<IAccessToken, PlayernameErrors?> installToken = names.RequestInstallAccessToken("friends");
            GameScene.Await(installToken);
            Assert.False(installToken.Result.HasExpired);

            GameScene.Restart();
            names = Player.Services.Playernames;
            Assert.True(Player.Services.IsLogedInAndLinked());
            bool loggedOut = false;
            names.LogoutEvent += () => loggedOut = true;
            names.LogOutPlayer();
            Assert.True(loggedOut);
            Assert.False(names.IsPlayerLoggedIn);
            token = names.RequestPlayerAccessToken("messages");
            GameScene.Await(token);
            Assert.Equal(PlayernameErrors.LostValidRefreshToken, token.Error);

            names.ClearInstall();
            Assert.False(names.IsInstallRegistered);
            Assert.Equal(name, names.PlayerName);
        }

        [Fact]
        public void A_second_install_can_not_take_a_name_and_links_to_it_only_with_its_password()
        {
            Player first = Player.Create("Bob");
            GameScene.Start();
            IPlayernameController names = Player.Services.Playernames;

            CloudRequest<PlayernameErrors?> taken = names.CreatePlayerName(first.Name, "other55");
            GameScene.Await(taken);
            Assert.Equal(PlayernameErrors.DuplicatePlayername, taken.Error);
            CloudRequest<PlayernameErrors?> wrong = names.LinkToPlayerName(first.Name, "wrong55");
            GameScene.Await(wrong);
            Assert.Equal(PlayernameErrors.IncorrectPassword, wrong.Error);
            CloudRequest<PlayernameErrors?> unknown = names.LinkToPlayerName(Player.NewName("Nobody"), Player.Password);
            GameScene.Await(unknown);
            Assert.Equal(PlayernameErrors.PlayernameNotFound, unknown.Error);

            CloudRequest<PlayernameErrors?> link = names.LinkToPlayerName(first.Name, Player.Password);
            GameScene.Await(link);
            Assert.Null(link.Error);
            Assert.Equal((first.Uuid, first.Name), (names.PlayerUuid, names.PlayerName));
            Assert.NotEqual(first.Install, names.InstallUuid);
        }

        [Fact]
        public void The_validators_refuse_short_long_or_bracketed_names_and_short_passwords()
        {
            GameScene.Start();
            IPlayernameController names = Player.Services.Playernames;
            Assert.True(names.IsValidPlayername("Ann"));
            Assert.False(names.IsValidPlayername("Al"));
            Assert.False(names.IsValidPlayername(new string('a', 26)));
            Assert.False(names.IsValidPlayername("Mayor (Ann)"));
            Assert.True(names.IsValidPassword("12345"));
            Assert.False(names.IsValidPassword("1234"));
        }

        [Fact]
        public void With_the_server_down_the_calls_end_in_NoInternet()
        {
            GameScene.Start();
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);

            CloudRequest<PlayernameErrors?> create = Player.Services.Playernames.CreatePlayerName(Player.NewName("Cy"), Player.Password);
            GameScene.Await(create);
            Assert.Equal(PlayernameErrors.NoInternet, create.Error);
            CloudRequest<PlayernameErrors?> register = Player.Services.Playernames.RegisterInstall();
            GameScene.Await(register);
            Assert.Equal(PlayernameErrors.NoInternet, register.Error);
            CloudRequest<MessageErrors?> send = Player.Services.Messages.SendMessage(new Message("someone", "gift", null));
            GameScene.Await(send);
            Assert.NotNull(send.Error);
        }
    }
}
