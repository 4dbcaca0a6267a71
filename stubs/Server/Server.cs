// Part of the stand-in for the game's server: the HTTP listener, the request and reply helpers, and the routing
// of each request (by path only) to the services, which keep their state in memory under one lock. Replies are
// JSON (an object, or an array), or a PNG image for the cross-selling icons and promo images.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server : IDisposable
    {
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly Accounts accounts = new Accounts();
        readonly Messages messages;
        readonly Leaderboards leaderboards;
        readonly Friends friends;
        readonly WebService webService = new WebService();
        readonly CrossSelling crossSelling = new CrossSelling();

        Server(int port)
        {
            Url = "http://127.0.0.1:" + port;
            messages = new Messages(accounts);
            leaderboards = new Leaderboards(accounts);
            friends = new Friends(accounts);
        }

        public string Url { get; }

        public static Server Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Server server = new Server(port);
            server.listener.Prefixes.Add(server.Url + "/");
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
            return server;
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status = 200;
            JsonNode reply = null;
            byte[] png = null;
            try
            {
                Request request = new Request(context.Request);
                lock (gate)
                {
                    png = crossSelling.Image(request);
                    if (png == null)
                    {
                        reply = accounts.Handle(request) ?? messages.Handle(request) ?? leaderboards.Handle(request) ?? friends.Handle(request) ?? webService.Handle(request)
                            ?? crossSelling.Handle(request);
                    }
                }
                if (reply == null && png == null)
                {
                    throw new ApiException(404, 404, "unknown path: " + request.Method + " " + context.Request.Url.AbsolutePath);
                }
            }
            catch (Exception e)
            {
                ApiException error = e as ApiException ?? new ApiException(500, 500, e.Message);
                status = error.Status;
                reply = error.Body();
            }
            try
            {
                byte[] bytes = png ?? Encoding.UTF8.GetBytes(reply.ToJsonString(Plain));
                context.Response.StatusCode = status;
                context.Response.ContentType = png != null ? "image/png" : "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }
    }

    // An error reply: HTTP status, message and the app's error code, as {"code", "message", "error"}.
    class ApiException : Exception
    {
        public readonly int Status;
        public readonly int Code;

        public ApiException(int status, int code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }

        public JsonObject Body()
        {
            return new JsonObject { ["code"] = Status, ["message"] = Message, ["error"] = Code };
        }
    }

    // One request: method, unescaped path segments, query, and the body as JSON or as a form.
    class Request
    {
        public readonly string Method;
        public readonly string[] Segments;
        readonly NameValueCollection query;
        readonly string body;

        public Request(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Segments = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            query = request.QueryString;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
        }

        public string Query(string key)
        {
            return query[key];
        }

        // True when the method and path match; a null in the pattern matches any one segment.
        public bool Is(string method, params string[] pattern)
        {
            if (Method != method || Segments.Length != pattern.Length)
            {
                return false;
            }
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] != null && pattern[i] != Segments[i])
                {
                    return false;
                }
            }
            return true;
        }

        public NameValueCollection Form()
        {
            return HttpUtility.ParseQueryString(body);
        }

        public JsonObject Json()
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return new JsonObject();
            }
            try
            {
                return JsonNode.Parse(body) as JsonObject ?? throw new ApiException(400, 400, "the body must be a JSON object");
            }
            catch (JsonException)
            {
                throw new ApiException(400, 400, "the body is not valid JSON");
            }
        }

        // The body as a JSON array.
        public JsonArray JsonList()
        {
            try
            {
                return JsonNode.Parse(string.IsNullOrWhiteSpace(body) ? "null" : body) as JsonArray ?? throw new ApiException(400, 400, "the body must be a JSON array");
            }
            catch (JsonException)
            {
                throw new ApiException(400, 400, "the body is not valid JSON");
            }
        }

        public static string Str(JsonObject o, string key)
        {
            if (o[key] is JsonValue v)
            {
                return v.TryGetValue(out string s) ? s : v.ToJsonString();
            }
            return null;
        }

        public static long Num(JsonObject o, string key)
        {
            if (o[key] is JsonValue v)
            {
                if (v.TryGetValue(out double d))
                {
                    return (long)d;
                }
                if (v.TryGetValue(out string s) && long.TryParse(s, out long n))
                {
                    return n;
                }
            }
            throw new ApiException(400, 400, "'" + key + "' must be a number");
        }

        public static bool Bool(JsonObject o, string key)
        {
            if (o[key] is JsonValue v)
            {
                if (v.TryGetValue(out bool b))
                {
                    return b;
                }
                if (v.TryGetValue(out double d))
                {
                    return d != 0;
                }
                return Str(o, key) == "true";
            }
            return false;
        }

        // A copy of an object field; a missing field is an empty object.
        public static JsonObject Obj(JsonObject o, string key)
        {
            if (o[key] is JsonObject value)
            {
                return (JsonObject)value.DeepClone();
            }
            return o[key] == null ? new JsonObject() : throw new ApiException(400, 400, "'" + key + "' must be an object");
        }
    }
}
