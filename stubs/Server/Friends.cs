// Part of the stand-in for the game's server: friends. Players publish their game info, invite each other by player
// name, accept, block and unblock; a friend is shown as {accountUuid, playerName, data} with the data it last published.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    class Friends
    {
        readonly Accounts accounts;
        readonly Dictionary<string, JsonObject> info = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>();
        readonly Dictionary<string, List<string>> requests = new Dictionary<string, List<string>>(); // to whom → from whom
        readonly Dictionary<string, List<string>> blocked = new Dictionary<string, List<string>>();

        public Friends(Accounts accounts)
        {
            this.accounts = accounts;
        }

        public JsonNode Handle(Request r)
        {
            string[] s = r.Segments;
            if (s.Length < 2 || s.Length > 4 || s[0] != "friends")
            {
                return null;
            }
            string me = s[1];
            if (r.Is("GET", "friends", me))
            {
                return List(r, me, "friends", friends);
            }
            if (r.Is("GET", "friends", me, "requests"))
            {
                return List(r, me, "requests", requests);
            }
            if (r.Is("GET", "friends", me, "requests", "delete"))
            {
                accounts.Check(accounts.Auth(r, true), me, null);
                Of(requests, me).Clear();
                return new JsonObject();
            }
            if (r.Is("POST", "friends", me))
            {
                accounts.Check(accounts.Auth(r, true), me, null);
                info[me] = Request.Obj(r.Json(), "data");
                return new JsonObject();
            }
            if (!r.Is("POST", "friends", me, null) || !"invite accept block unblock clear".Split(' ').Contains(s[2]))
            {
                return null;
            }
            accounts.Check(accounts.Auth(r, true), me, null);
            string name = Request.Str(r.Json(), "friendName");
            Account other = accounts.FindByName(name) ?? throw new ApiException(404, 410, "player name not found: " + name);
            string them = other.Uuid;
            if (them == me)
            {
                throw new ApiException(400, 400, "that is your own player name");
            }
            switch (s[2])
            {
                case "invite":
                    // A request to a player who blocked you, or who is your friend already, is dropped silently.
                    if (!Of(blocked, them).Contains(me) && !Of(friends, me).Contains(them) && !Of(requests, them).Contains(me))
                    {
                        Of(requests, them).Add(me);
                    }
                    break;
                case "accept":
                    if (!Of(requests, me).Remove(them))
                    {
                        throw new ApiException(404, 404, "no friend request from " + name);
                    }
                    Of(requests, them).Remove(me);
                    Of(friends, me).Add(them);
                    Of(friends, them).Add(me);
                    break;
                case "block":
                    Of(requests, me).Remove(them);
                    if (!Of(blocked, me).Contains(them))
                    {
                        Of(blocked, me).Add(them);
                    }
                    break;
                case "unblock":
                    Of(blocked, me).Remove(them);
                    break;
                default:
                    Of(requests, me).Remove(them);
                    break;
            }
            return new JsonObject();
        }

        JsonNode List(Request r, string me, string key, Dictionary<string, List<string>> lists)
        {
            accounts.Check(accounts.Auth(r, true), me, null);
            JsonArray list = new JsonArray();
            foreach (string uuid in Of(lists, me))
            {
                JsonObject data = info.TryGetValue(uuid, out JsonObject d) ? (JsonObject)d.DeepClone() : new JsonObject();
                list.Add(new JsonObject { ["accountUuid"] = uuid, ["playerName"] = accounts.Find(uuid).Name, ["data"] = data });
            }
            return new JsonObject { [key] = list };
        }

        static List<string> Of(Dictionary<string, List<string>> lists, string uuid)
        {
            if (!lists.TryGetValue(uuid, out List<string> list))
            {
                lists[uuid] = list = new List<string>();
            }
            return list;
        }
    }
}
