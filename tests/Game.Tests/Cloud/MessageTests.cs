using System.Collections.Generic;
using System.Linq;
using IXBERO.Cloud;
using Xunit;

namespace Game.Tests.Cloud
{
    public class MessageTests
    {
        static List<IReceivedMessage> Inbox(string type)
        {
            CloudRequest<List<IReceivedMessage>, MessageErrors?> inbox = type == null ? Player.Services.Messages.Inbox() : Player.Services.Messages.Inbox(type);
            GameScene.Await(inbox);
            Assert.Null(inbox.Error);
            return inbox.Result;
        }

        [Fact]
        public void A_message_reaches_the_other_player_s_inbox_is_updated_against_its_version_and_read()
        {
            Player receiver = Player.Create("Rae");
            Player sender = Player.Create("Sam");
            CloudRequest<MessageErrors?> send = Player.Services.Messages.SendMessage(new Message(receiver.Uuid, "gift", new Dictionary<string, object> { { "cash", 5 } }));
            GameScene.Await(send);
            Assert.Null(send.Error);

            receiver.Resume();
            IReceivedMessage message = Assert.Single(Inbox(null));
            Assert.Equal((sender.Uuid, sender.Install, "gift"), (message.FromAccountUuid, message.FromInstallUuid, message.MessageType));
            Assert.Equal(5.0, message.Data["cash"]);
            Assert.Single(Inbox("gift"));
            Assert.Empty(Inbox("trade"));

            IMessageController messages = Player.Services.Messages;
            CloudRequest<MessageErrors?> update = messages.UpdateMessage(message, new Dictionary<string, object> { { "cash", 6 } });
            GameScene.Await(update);
            Assert.Null(update.Error);
            CloudRequest<MessageErrors?> stale = messages.UpdateMessage(message, new Dictionary<string, object> { { "cash", 7 } });
            GameScene.Await(stale);
            Assert.Equal(MessageErrors.ConcurrencyError, stale.Error);

            CloudRequest<IReceivedMessage, MessageErrors?> latest = messages.GetMessage(message);
            GameScene.Await(latest);
            Assert.Equal((message.Version + 1, 6.0), (latest.Result.Version, latest.Result.Data["cash"]));

            GameScene.Await(messages.MarkAsRead(message));
            Assert.Empty(Inbox(null));
        }

        [Fact]
        public void Without_a_player_name_the_inbox_says_not_logged_in()
        {
            GameScene.Start();
            CloudRequest<List<IReceivedMessage>, MessageErrors?> inbox = Player.Services.Messages.Inbox();
            GameScene.Await(inbox);
            Assert.Equal(MessageErrors.PlayernamesNotLoggedIn, inbox.Error);
            Assert.Null(inbox.Result);
        }
    }
}
