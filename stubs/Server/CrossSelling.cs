// Part of the stand-in for the game's server: cross-selling, the list of the maker's other games that a game shows,
// per game id, with their icons and promo images.
// GET /crossselling/ID.json answers the game's list, a top-level array of objects with six string keys:
//   [{"appId":"com.example.farmvalley","packageName":"com.example.farmvalley",
//     "downloadUrl":"https://play.example/store/apps/details?id=com.example.farmvalley",
//     "appIconUrl":"https://crossselling.gamestudio.example/crossselling/icons/com.example.farmvalley.png",
//     "displayName":"Farm Valley","factor":"1"},...]
// A game that nothing was set for has the default list: the game itself (com.example.isocity, which the client leaves out)
// and three others. The client deletes every backslash before parsing, so no value may need a JSON escape.
// POST /crossselling/ID.json, by whoever runs the server, with an array of the same shape replaces the game's list and answers {}.
// GET /crossselling/icons/APPID.png answers a blank 64x64 PNG, GET /crossselling/promo/APPID.png a blank 512x256 one,
// for an app id that is in some game's list (the default or one set); any other app id is a 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    class CrossSelling
    {
        const string Suffix = ".json";
        const string ImageSuffix = ".png";
        static readonly string[] Keys = { "appId", "packageName", "downloadUrl", "appIconUrl", "displayName", "factor" };
        static readonly string[][] DefaultGames =
        {
            new[] { "com.example.isocity", "Iso City" },
            new[] { "com.example.farmvalley", "Farm Valley" },
            new[] { "com.example.airportcity", "Airport City" },
            new[] { "com.example.harbourtown", "Harbour Town" },
        };
        static readonly JsonArray DefaultList = MakeDefaultList();
        static readonly byte[] Icon = BlankPng(64, 64);
        static readonly byte[] Promo = BlankPng(512, 256);
        readonly Dictionary<string, JsonArray> lists = new Dictionary<string, JsonArray>();

        public JsonNode Handle(Request r)
        {
            if (r.Is("GET", "crossselling", null) && r.Segments[1].EndsWith(Suffix))
            {
                return Of(GameId(r)).DeepClone();
            }
            if (r.Is("POST", "crossselling", null) && r.Segments[1].EndsWith(Suffix))
            {
                lists[GameId(r)] = Checked(r.JsonList());
                return new JsonObject();
            }
            return null;
        }

        // The PNG asked for by GET /crossselling/icons|promo/APPID.png, or null for any other path.
        public byte[] Image(Request r)
        {
            if (!r.Is("GET", "crossselling", null, null) || !r.Segments[2].EndsWith(ImageSuffix))
            {
                return null;
            }
            byte[] image = r.Segments[1] == "icons" ? Icon : r.Segments[1] == "promo" ? Promo : null;
            if (image == null)
            {
                return null;
            }
            string appId = r.Segments[2].Substring(0, r.Segments[2].Length - ImageSuffix.Length);
            if (!lists.Values.Append(DefaultList).Any(list => list.Any(game => Request.Str((JsonObject)game, "appId") == appId)))
            {
                throw new ApiException(404, 404, "no game in any cross-selling list has the app id '" + appId + "'");
            }
            return image;
        }

        static string GameId(Request r)
        {
            string game = r.Segments[1].Substring(0, r.Segments[1].Length - Suffix.Length);
            return game.Length == 0 ? throw new ApiException(400, 400, "the game id is required") : game;
        }

        JsonArray Of(string game)
        {
            JsonArray list;
            return lists.TryGetValue(game, out list) ? list : DefaultList;
        }

        static JsonArray MakeDefaultList()
        {
            JsonArray list = new JsonArray();
            for (int i = 0; i < DefaultGames.Length; i++)
            {
                string appId = DefaultGames[i][0];
                list.Add(new JsonObject
                {
                    ["appId"] = appId,
                    ["packageName"] = appId,
                    ["downloadUrl"] = "https://play.example/store/apps/details?id=" + appId,
                    ["appIconUrl"] = "https://crossselling.gamestudio.example/crossselling/icons/" + appId + ".png",
                    ["displayName"] = DefaultGames[i][1],
                    ["factor"] = (i == 0 ? 1 : i).ToString(),
                });
            }
            return list;
        }

        // A list as the client reads it: objects with exactly the six keys, each a string that needs no JSON escape.
        static JsonArray Checked(JsonArray list)
        {
            foreach (JsonNode game in list)
            {
                JsonObject o = game as JsonObject;
                if (o == null || o.Count != Keys.Length || Keys.Any(key => !(o[key] is JsonValue) || !o[key].AsValue().TryGetValue(out string _)))
                {
                    throw new ApiException(400, 400, "each game must be an object with the string keys " + string.Join(", ", Keys) + " and no other");
                }
                if (Keys.Any(key => Request.Str(o, key).Any(c => c == '"' || c == '\\' || c < ' ')))
                {
                    throw new ApiException(400, 400, "the client deletes backslashes: no value may hold a quote, a backslash or a control character");
                }
            }
            return list;
        }

        // A fully transparent RGBA PNG: IHDR, one IDAT of zlib-compressed zero rows (filter byte 0 each), IEND.
        static byte[] BlankPng(int width, int height)
        {
            byte[] rows = new byte[height * (1 + width * 4)];
            byte[] compressed;
            using (MemoryStream deflated = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(deflated, CompressionLevel.Optimal))
                {
                    zlib.Write(rows, 0, rows.Length);
                }
                compressed = deflated.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                BigEndian(header, 0, (uint)width);
                BigEndian(header, 4, (uint)height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            BigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            BigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
            png.Write(chunk, 0, chunk.Length);
        }

        static void BigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        // The CRC-32 of PNG chunks (polynomial 0xEDB88320), over the chunk type and data.
        static uint Crc32(byte[] buffer, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
