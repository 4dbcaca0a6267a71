using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using IXBERO.Cloud;
using IXBERO.Cloud.Boomlagoon.JSON;
using LanvoRix.QuanoTro;
using Xunit;

namespace Game.Tests.Cloud
{
    public class HttpLayerTests
    {
        const string Login = "https://usernames.gamestudio.example/login/accounts";

        [Fact]
        public void OAuthRequest_gives_tokens_for_the_right_password_and_the_server_s_error_for_a_wrong_one()
        {
            Player player = Player.Create("Oz");
            OAuthRequest wrong = OAuthRequest.LoginPassword(Login, player.Name, "wrong55", "read-write");
            GameScene.Await(wrong);
            Assert.Equal((411, false, false), (wrong.Error.ErrorCode, wrong.Error.ServerError, wrong.Error.NoInternet));
            Assert.Null(wrong.Result);

            OAuthRequest right = OAuthRequest.LoginPassword(Login, player.Name, Player.Password, "read-write");
            GameScene.Await(right);
            Assert.False(right.Result.AccessToken.HasExpired);
            OAuthRequest refresh = OAuthRequest.LoginRefreshToken(Login, right.Result.RefreshToken, "read-write");
            GameScene.Await(refresh);
            Assert.Equal(200, refresh.HttpStatus);
            Assert.NotEqual(right.Result.AccessToken.Token, refresh.Result.AccessToken.Token);
        }

        [Fact]
        public void WWWRequest_posts_and_gets_raw_text_and_reports_a_refused_call()
        {
            GameScene.Start();
            WWWRequest post = WWWRequest.Post("https://usernames.gamestudio.example/installs", Encoding.UTF8.GetBytes("{\"gameId\":\"isocity\"}"), new Dictionary<string, string> { { "Content-Type", "application/json" } });
            WWWRequest get = WWWRequest.Get("https://leaderboards.example/leaderboards/island/isocity/999", null);
            while (post.Running || get.Running)
            {
                GameScene.Frames(1);
            }
            Assert.Contains("sagId", post.Result.Data);
            Assert.Null(post.Error);
            Assert.Equal("[]", get.Result.Data.Trim());

            WWWRequest missing = WWWRequest.Get("https://friends.gameserver.example/nowhere", null);
            while (missing.Running)
            {
                GameScene.Frames(1);
            }
            Assert.StartsWith("404", missing.Error.ErrorMessage);

            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + port);
            WWWRequest.Get("https://friends.gameserver.example/friends", new Dictionary<string, string> { { "Authorization", "Bearer abc" } });
            HttpListenerContext context = listener.GetContext();
            Assert.Equal(("GET", "Bearer abc"), (context.Request.HttpMethod, context.Request.Headers["Authorization"]));
            listener.Close();
        }

        class HttpController : IHttpController
        {
            static readonly HttpClient client = new HttpClient();

            public void Post(string call, byte[] body, Dictionary<string, string> headers, Action<int, string> responseHandler, Action<int, string> errorHandler)
            {
                ByteArrayContent content = new ByteArrayContent(body);
                content.Headers.Add("Content-Type", headers["Content-Type"]);
                Answer(client.PostAsync(call, content).Result, responseHandler);
            }

            public void Get(string call, Action<int, string> responseHandler, Action<int, string> errorHandler)
            {
                Answer(client.GetAsync(call).Result, responseHandler);
            }

            static void Answer(HttpResponseMessage response, Action<int, string> responseHandler)
            {
                responseHandler((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void The_old_ApiController_parses_objects_and_arrays_and_hands_on_error_bodies()
        {
            GameScene.Start();
            string server = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            ApiController api = new ApiController(new HttpController(), "isocity", 7);
            List<JSONValue> answers = new List<JSONValue>();
            List<int> errors = new List<int>();

            api.ApiPost(server + "/installs", new JSONObject { { "gameId", "isocity" } }, answers.Add, (code, message) => errors.Add(code));
            api.ApiGet(server + "/leaderboards/island/isocity/999", answers.Add, (code, message) => errors.Add(code));
            api.ApiGet(server + "/nowhere", answers.Add, (code, message) => errors.Add(code));

            Assert.Equal(JSONValueType.Object, answers[0].Type);
            Assert.False(string.IsNullOrEmpty(answers[0].Obj.GetString("sagId")));
            Assert.Equal(JSONValueType.Array, answers[1].Type);
            Assert.Equal(new[] { 404 }, errors);
        }
    }
}
