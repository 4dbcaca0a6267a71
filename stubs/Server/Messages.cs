// Part of the stand-in for the game's server: player messages (send, inbox, mark as read, versioned update, get).
// A message marked as read leaves the inbox (a message carries no read flag for the client to filter on),
// but can still be fetched and updated by its uuid.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    class Message
    {
        public string Uuid, Type, FromAccount, FromInstall, ToAccount, CreatedAt;
        public JsonObject Data;
        public long Version = 1;
        public bool Read;

        public JsonObject ToJson()
        {
            return new JsonObject
            {
                ["messageUuid"] = Uuid,
                ["messageType"] = Type,
                ["data"] = Data.DeepClone(),
                ["fromAccountUuid"] = FromAccount,
                ["fromInstallUuid"] = FromInstall,
                ["toAccountUuid"] = ToAccount,
                ["version"] = Version,
                ["createdAt"] = CreatedAt
            };
        }
    }

    class Messages
    {
        readonly Accounts accounts;
        readonly List<Message> sent = new List<Message>();
        readonly Dictionary<string, Message> byUuid = new Dictionary<string, Message>();

        public Messages(Accounts accounts)
        {
            this.accounts = accounts;
        }

        public JsonNode Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("GET", "messages", "inbox", null, "player", null) || r.Is("GET", "messages", "inbox", null, "player", null, "tag", null))
            {
                accounts.Check(accounts.Auth(r, true), s[4], s[2]);
                JsonArray list = new JsonArray();
                foreach (Message m in sent)
                {
                    if (m.ToAccount == s[4] && !m.Read && (s.Length == 5 || m.Type == s[6]))
                    {
                        list.Add(m.ToJson());
                    }
                }
                return new JsonObject { ["playerMessages"] = list };
            }
            if (r.Is("POST", "messages", "read", null, "player", null))
            {
                accounts.Check(accounts.Auth(r, true), s[4], s[2]);
                Find(Request.Str(r.Json(), "messageUuid"), s[4]).Read = true;
                return new JsonObject();
            }
            if (r.Is("POST", "messages", "send"))
            {
                return Send(accounts.Auth(r, true), r.Json());
            }
            if (r.Is("GET", "messages", "player", null, "install", null, "message", null))
            {
                accounts.Check(accounts.Auth(r, true), s[2], s[4]);
                return Find(s[6], s[2]).ToJson();
            }
            if (r.Is("POST", "messages", "player", null, "install", null, "message", null))
            {
                accounts.Check(accounts.Auth(r, true), s[2], s[4]);
                Message m = Find(s[6], s[2]);
                JsonObject body = r.Json();
                if (Request.Num(body, "version") != m.Version)
                {
                    throw new ApiException(409, 807, "stale version: the message is at version " + m.Version);
                }
                m.Data = Request.Obj(body, "data");
                m.Version++;
                return m.ToJson();
            }
            return null;
        }

        // A message sent to or by this player; 404 otherwise.
        Message Find(string uuid, string playerUuid)
        {
            if (uuid != null && byUuid.TryGetValue(uuid, out Message m) && (m.ToAccount == playerUuid || m.FromAccount == playerUuid))
            {
                return m;
            }
            throw new ApiException(404, 404, "no such message");
        }

        JsonNode Send(Token t, JsonObject body)
        {
            string from = Request.Str(body, "fromAccountUuid") ?? t.AccountUuid;
            if (from != t.AccountUuid)
            {
                throw new ApiException(403, 101, "fromAccountUuid is not the token's player");
            }
            string to = Request.Str(body, "toAccountUuid");
            if (accounts.Find(to) == null)
            {
                throw new ApiException(404, 404, "unknown toAccountUuid");
            }
            Message m = new Message
            {
                Uuid = Guid.NewGuid().ToString(),
                Type = Request.Str(body, "messageType") ?? "",
                FromAccount = from,
                FromInstall = Request.Str(body, "fromInstallUuid") ?? t.InstallUuid ?? "",
                ToAccount = to,
                CreatedAt = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                Data = Request.Obj(body, "data")
            };
            sent.Add(m);
            byUuid[m.Uuid] = m;
            return new JsonObject { ["messageUuid"] = m.Uuid };
        }
    }
}
