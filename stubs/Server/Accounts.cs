// Part of the stand-in for the game's server: installs, player accounts (player names), their links, and the
// OAuth logins that hand out the access and refresh tokens the other services check.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
    class Install
    {
        public string Uuid, Secret, GameId, AccountUuid;
    }

    class Account
    {
        public string Uuid, Name, Password, Email;
        public bool Aweber;
    }

    // An access token or a refresh token: whose it is. AccountUuid is null for an install's own token.
    class Token
    {
        public string AccountUuid, InstallUuid;
        public DateTime Expires;
    }

    class Accounts
    {
        const int ExpiresIn = 3600;
        readonly Dictionary<string, Install> installs = new Dictionary<string, Install>();
        readonly Dictionary<string, Account> byUuid = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> byName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Token> accessTokens = new Dictionary<string, Token>();
        readonly Dictionary<string, Token> refreshTokens = new Dictionary<string, Token>();

        public JsonNode Handle(Request r)
        {
            string[] s = r.Segments;
            if (r.Is("POST", "login", null))
            {
                return Login(r.Form());
            }
            if (r.Is("POST", "installs"))
            {
                Install install = new Install { Uuid = Guid.NewGuid().ToString(), Secret = NewKey(), GameId = Request.Str(r.Json(), "gameId") };
                installs[install.Uuid] = install;
                return new JsonObject { ["sagId"] = install.Uuid, ["secret"] = install.Secret, ["gameId"] = install.GameId };
            }
            if (r.Is("POST", "accounts"))
            {
                return CreateAccount(Auth(r, false), r.Json());
            }
            if (r.Is("POST", "installs", "link", null))
            {
                return Link(Auth(r, true), s[2], Request.Str(r.Json(), "install_secret"));
            }
            return null;
        }

        public Account Find(string uuid)
        {
            return uuid != null && byUuid.TryGetValue(uuid, out Account a) ? a : null;
        }

        public Account FindByName(string name)
        {
            return name != null && byName.TryGetValue(name, out Account a) ? a : null;
        }

        // The token in ?access_token=; 401 if unknown or expired, or if a player's token is needed and this is an install's.
        public Token Auth(Request r, bool player)
        {
            string key = r.Query("access_token");
            if (key == null || !accessTokens.TryGetValue(key, out Token t) || t.Expires <= DateTime.UtcNow)
            {
                throw new ApiException(401, 100, "unknown or expired access token");
            }
            if (player && t.AccountUuid == null)
            {
                throw new ApiException(401, 100, "this needs a player's access token");
            }
            return t;
        }

        // 403 unless the token is this player's, and (when the token names one) of this install.
        public void Check(Token t, string playerUuid, string installUuid)
        {
            if (t.AccountUuid != playerUuid || (installUuid != null && t.InstallUuid != null && t.InstallUuid != installUuid))
            {
                throw new ApiException(403, 101, "the access token belongs to another player or install");
            }
        }

        JsonNode Login(System.Collections.Specialized.NameValueCollection form)
        {
            string scope = form["scope"] ?? "read-write";
            Token t = new Token();
            string grant = form["grant_type"];
            if (grant == "password")
            {
                string user = form["username"] ?? "";
                string password = form["password"] ?? "";
                if (installs.TryGetValue(user, out Install install))
                {
                    if (install.Secret != password)
                    {
                        throw new ApiException(401, 411, "wrong install secret");
                    }
                    t.InstallUuid = install.Uuid;
                }
                else
                {
                    Account account = FindByName(user) ?? throw new ApiException(404, 410, "player name not found");
                    if (account.Password != password)
                    {
                        throw new ApiException(401, 411, "wrong password");
                    }
                    t.AccountUuid = account.Uuid;
                }
            }
            else if (grant == "refresh_token")
            {
                // Old refresh tokens stay good: the client refreshes for several services at once with the same one.
                if (!refreshTokens.TryGetValue(form["refresh_token"] ?? "", out Token old))
                {
                    throw new ApiException(401, 412, "unknown refresh token");
                }
                t.AccountUuid = old.AccountUuid;
                t.InstallUuid = old.InstallUuid;
            }
            else
            {
                throw new ApiException(400, 400, "unsupported grant_type");
            }
            if (t.AccountUuid != null)
            {
                t.InstallUuid = ScopeInstall(scope) ?? t.InstallUuid;
            }
            string access = NewKey();
            string refresh = NewKey();
            t.Expires = DateTime.UtcNow.AddSeconds(ExpiresIn);
            accessTokens[access] = t;
            refreshTokens[refresh] = new Token { AccountUuid = t.AccountUuid, InstallUuid = t.InstallUuid };
            return new JsonObject
            {
                ["token_type"] = "bearer",
                ["access_token"] = access,
                ["refresh_token"] = refresh,
                ["scope"] = scope,
                ["expires_in"] = ExpiresIn
            };
        }

        // The install named by a scope "read-write:{installUuid}", or null for plain "read-write"; 400 if unknown.
        string ScopeInstall(string scope)
        {
            int colon = scope.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            string uuid = scope.Substring(colon + 1);
            return installs.ContainsKey(uuid) ? uuid : throw new ApiException(400, 400, "unknown install in scope");
        }

        // POST /accounts with an install's token: the new account is linked to that install.
        JsonNode CreateAccount(Token t, JsonObject body)
        {
            string name = Request.Str(body, "username");
            string password = Request.Str(body, "password");
            if (t.InstallUuid == null)
            {
                throw new ApiException(401, 100, "this needs an install's access token");
            }
            if (string.IsNullOrEmpty(name) || name.Length < 3 || name.Length > 25 || name.IndexOfAny("{}()[]".ToCharArray()) >= 0)
            {
                throw new ApiException(400, 400, "a player name has 3 to 25 characters and none of {}()[]");
            }
            if (string.IsNullOrEmpty(password) || password.Length < 5)
            {
                throw new ApiException(400, 400, "a password has at least 5 characters");
            }
            if (byName.ContainsKey(name))
            {
                throw new ApiException(409, 401, "player name already taken");
            }
            Account a = new Account { Uuid = Guid.NewGuid().ToString(), Name = name, Password = password, Email = Request.Str(body, "email") ?? "", Aweber = Request.Bool(body, "aweberSubscription") };
            byUuid[a.Uuid] = a;
            byName[a.Name] = a;
            installs[t.InstallUuid].AccountUuid = a.Uuid;
            return new JsonObject { ["sauId"] = a.Uuid, ["username"] = a.Name, ["email"] = a.Email, ["aweberSubscription"] = a.Aweber, ["role"] = "player" };
        }

        JsonNode Link(Token t, string installUuid, string secret)
        {
            if (!installs.TryGetValue(installUuid, out Install install))
            {
                throw new ApiException(404, 404, "unknown install");
            }
            if (install.Secret != secret)
            {
                throw new ApiException(403, 403, "wrong install secret");
            }
            install.AccountUuid = t.AccountUuid;
            return new JsonObject { ["accountUuid"] = t.AccountUuid, ["playerName"] = byUuid[t.AccountUuid].Name };
        }

        static string NewKey()
        {
            return RandomNumberGenerator.GetHexString(32, true);
        }
    }
}
