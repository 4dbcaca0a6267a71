using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud;
using Xunit;

namespace Game.Tests.Cloud
{
    public class FriendsTests
    {
        static IFriendsController Friends
        {
            get { return Player.Services.Friends; }
        }

        static void Call(CloudRequest<FriendErrors?> request)
        {
            GameScene.Await(request);
            Assert.Null(request.Error);
        }

        [Fact]
        public void An_invite_by_name_is_seen_accepted_and_both_see_each_other_s_published_game()
        {
            Player host = Player.Create("Hal");
            Player guest = Player.Create("Gus");
            Call(Friends.Invite(host.Name));
            Assert.Contains(host.Name, Friends.Invited);

            host.Resume();
            List<IFriend> invites = null;
            Friends.NewInviteEvent += list => invites = list.ToList();
            Call(Friends.RefreshLists());
            Assert.Equal(guest.Uuid, Assert.Single(invites).AccountUuid);
            Call(Friends.Accept(Friends.Invites.Single()));
            Assert.Empty(Friends.Invites);
            Assert.Equal(guest.Name, Assert.Single(Friends.Friends).FriendName);
            Call(Friends.UpdateInfo(new Dictionary<string, object> { { "isocity", new Dictionary<string, object> { { "gameName", "Isocity" }, { "gameData", new Dictionary<string, object> { { "level", 12 } } } } } }));

            guest.Resume();
            List<IFriend> friends = null;
            Friends.NewFriendEvent += list => friends = list.ToList();
            Call(Friends.RefreshLists());
            IFriend friend = Assert.Single(friends);
            Assert.Equal((host.Uuid, host.Name), (friend.AccountUuid, friend.FriendName));
            Assert.Equal("Isocity", friend.GameData("isocity").Name);
            Assert.Equal(12.0, friend.GameData("isocity").Data["level"]);

            GameScene.Restart();
            Assert.Equal(host.Name, Assert.Single(Friends.Friends).FriendName);
        }

        [Fact]
        public void Invites_can_be_removed_one_or_all_and_a_blocked_player_s_invites_stay_away()
        {
            Player target = Player.Create("Tia");
            Player[] others = { Player.Create("Oli"), Player.Create("Ola"), Player.Create("Oto") };
            foreach (Player other in others)
            {
                other.Resume();
                Call(Friends.Invite(target.Name));
            }

            target.Resume();
            Call(Friends.RefreshLists());
            Assert.Equal(3, Friends.Invites.Count());
            Call(Friends.RemoveInvite(Friends.Invites.First(f => f.FriendName == others[0].Name)));
            Call(Friends.Block(Friends.Invites.First(f => f.FriendName == others[1].Name)));
            Assert.Contains(others[1].Name, Friends.BlockedPlayernames);
            Call(Friends.RefreshLists());
            Assert.Equal(others[2].Name, Assert.Single(Friends.Invites).FriendName);

            others[1].Resume();
            Call(Friends.Invite(target.Name));
            target.Resume();
            Call(Friends.RefreshLists());
            Assert.Single(Friends.Invites);

            Call(Friends.Unblock(others[1].Name));
            Assert.DoesNotContain(others[1].Name, Friends.BlockedPlayernames);
            Call(Friends.Invite(others[0].Name));
            Call(Friends.RemoveAllInvites());
            Assert.Empty(Friends.Invites);
            Assert.Contains(others[0].Name, Friends.Invited);
            Call(Friends.RefreshLists());
            Assert.Empty(Friends.Invites);
        }
    }
}
