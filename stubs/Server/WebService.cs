// Part of the stand-in for the game's server: the web service's pull, a game's remote configuration, per game id.
// GET /webservice/pull?game=ID answers
//   {"gameSettings":{"key":"value",...},"sale":"cash,gold","saleExpiry":"2026-12-31T00:00:00Z","useBadge":true,
//    "apiProperties":{"succf":"50%"},"eventToken":"abc"}
// gameSettings and apiProperties hold strings; eventToken is the event token the server hands the player last; sale is the comma-separated sale types; saleExpiry is UTC, ISO 8601.
// A game that nothing was set for has empty objects, sale "", saleExpiry 1970-01-01T00:00:00Z and useBadge false.
// POST /webservice/settings?game=ID, by whoever runs the server, with a body of the same shape, merges it
// (gameSettings and apiProperties key by key, a null value removing the key; sale, saleExpiry, useBadge and eventToken replaced
// when present) and answers {}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    class WebService
    {
        static readonly string[] Maps = { "gameSettings", "apiProperties" };
        readonly Dictionary<string, JsonObject> games = new Dictionary<string, JsonObject>();

        public JsonNode Handle(Request r)
        {
            if (r.Is("GET", "webservice", "pull"))
            {
                return Of(Game(r)).DeepClone();
            }
            if (r.Is("POST", "webservice", "settings"))
            {
                Merge(Of(Game(r)), r.Json());
                return new JsonObject();
            }
            return null;
        }

        static string Game(Request r)
        {
            string game = r.Query("game");
            return string.IsNullOrEmpty(game) ? throw new ApiException(400, 400, "'game' is required") : game;
        }

        JsonObject Of(string game)
        {
            if (!games.TryGetValue(game, out JsonObject settings))
            {
                settings = new JsonObject
                {
                    ["gameSettings"] = new JsonObject(),
                    ["sale"] = "",
                    ["saleExpiry"] = "1970-01-01T00:00:00Z",
                    ["useBadge"] = false,
                    ["apiProperties"] = new JsonObject(),
                };
                games[game] = settings;
            }
            return settings;
        }

        static void Merge(JsonObject settings, JsonObject body)
        {
            DateTime expiry = DateTime.MinValue;
            if (body.ContainsKey("saleExpiry") && !DateTime.TryParse(Request.Str(body, "saleExpiry"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expiry))
            {
                throw new ApiException(400, 400, "'saleExpiry' must be a date and time");
            }
            JsonObject[] givens = Maps.Select(map => Request.Obj(body, map)).ToArray();
            if (givens.Any(given => given.Any(entry => entry.Value != null && Request.Str(given, entry.Key) == null)))
            {
                throw new ApiException(400, 400, "'gameSettings' and 'apiProperties' must hold strings");
            }
            for (int i = 0; i < Maps.Length; i++)
            {
                JsonObject given = givens[i];
                JsonObject target = (JsonObject)settings[Maps[i]];
                foreach (KeyValuePair<string, JsonNode> entry in given)
                {
                    if (entry.Value == null)
                    {
                        target.Remove(entry.Key);
                    }
                    else
                    {
                        target[entry.Key] = Request.Str(given, entry.Key);
                    }
                }
            }
            if (body.ContainsKey("sale"))
            {
                settings["sale"] = Request.Str(body, "sale") ?? "";
            }
            if (body.ContainsKey("saleExpiry"))
            {
                settings["saleExpiry"] = expiry.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            }
            if (body.ContainsKey("useBadge"))
            {
                settings["useBadge"] = Request.Bool(body, "useBadge");
            }
            if (body.ContainsKey("eventToken"))
            {
                settings["eventToken"] = Request.Str(body, "eventToken");
            }
        }
    }
}
