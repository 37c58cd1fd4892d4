// Stand-in for the sign-in (OpenID Connect) server the app logs in to: discovery document, token
// endpoint for the password and refresh-token grants of client FL_Client, and userinfo with the
// user_id claim. Users and passwords come from the store's Accounts table; tokens are random
// strings the server keeps in its data folder (grants.json) until they expire.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FieldLogServer
{
    /// <summary>
    /// Token checks that the request is form-encoded and carries the FL_Client credentials, taking
    /// them from a Basic header over the form fields when one is sent. It then resolves the user
    /// from a matching, undeleted account or by consuming a refresh token. It issues a
    /// 64-hex-character access token for one hour, adds a refresh token when the scope includes
    /// offline_access or the grant was a refresh, and rewrites grants.json; the constructor reloads
    /// that file. UserIdFromRequest, UserIdFromToken and userinfo read only the in-memory access
    /// tokens and treat expired ones as absent.
    /// </summary>
    public class Identity
    {
        public const string ClientId = "FL_Client";
        public const string ClientSecret = "secret";
        public static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);
        public static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(30);

        private class Grant
        {
            public int UserID { get; set; }
            public string Scope { get; set; }
            public DateTime Expires { get; set; }
        }

        private readonly TableStore _store;
        private readonly string _grantsFile;
        private readonly object _gate = new object();
        private readonly ConcurrentDictionary<string, Grant> _accessTokens;
        private readonly ConcurrentDictionary<string, Grant> _refreshTokens;

        public Identity(TableStore store)
        {
            _store = store;
            _grantsFile = Path.Combine(store.DataDirectory, "grants.json");
            var saved = File.Exists(_grantsFile) ? JsonConvert.DeserializeObject<Dictionary<string, ConcurrentDictionary<string, Grant>>>(File.ReadAllText(_grantsFile)) : null;
            _accessTokens = saved?["Access"] ?? new ConcurrentDictionary<string, Grant>();
            _refreshTokens = saved?["Refresh"] ?? new ConcurrentDictionary<string, Grant>();
        }

        /// <summary>
        /// Writes the grants to the data folder, so they outlive a restart.
        /// </summary>
        private void SaveGrants()
        {
            lock (_gate)
            {
                File.WriteAllText(_grantsFile, JsonConvert.SerializeObject(new { Access = _accessTokens, Refresh = _refreshTokens }));
            }
        }

        /// <summary>
        /// The user ID whose unexpired access token the request carries as a bearer token, or null.
        /// </summary>
        public int? UserIdFromRequest(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return UserIdFromToken(header.Substring(7).Trim());
        }

        /// <summary>
        /// The user ID of an unexpired access token, or null.
        /// </summary>
        public int? UserIdFromToken(string token)
        {
            if (token != null && _accessTokens.TryGetValue(token, out var grant) && grant.Expires > DateTime.UtcNow)
            {
                return grant.UserID;
            }
            return null;
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/.well-known/openid-configuration", (HttpRequest request) =>
            {
                var issuer = $"{request.Scheme}://{request.Host}{request.PathBase}";
                return Json(new JObject
                {
                    ["issuer"] = issuer,
                    ["jwks_uri"] = issuer + "/.well-known/openid-configuration/jwks",
                    ["token_endpoint"] = issuer + "/connect/token",
                    ["userinfo_endpoint"] = issuer + "/connect/userinfo",
                    ["scopes_supported"] = new JArray("openid", "profile", "offline_access", "roles", "FL_API", "FLHELP_API"),
                    ["claims_supported"] = new JArray("sub", "name", "preferred_username", "user_id"),
                    ["grant_types_supported"] = new JArray("password", "refresh_token"),
                    ["response_types_supported"] = new JArray("token"),
                    ["subject_types_supported"] = new JArray("public"),
                    ["id_token_signing_alg_values_supported"] = new JArray("RS256"),
                    ["token_endpoint_auth_methods_supported"] = new JArray("client_secret_basic", "client_secret_post")
                });
            });

            // Access tokens are opaque here, so there are no signing keys to publish.
            app.MapGet("/.well-known/openid-configuration/jwks", () => Json(new JObject { ["keys"] = new JArray() }));

            app.MapPost("/connect/token", Token);

            app.MapMethods("/connect/userinfo", new[] { "GET", "POST" }, (HttpRequest request) =>
            {
                var userId = UserIdFromRequest(request);
                var account = userId == null ? null : _store.Rows("Accounts").FirstOrDefault(a => (int?)a["UserID"] == userId);
                if (account == null)
                {
                    return Results.Json(new { error = "invalid_token" }, statusCode: StatusCodes.Status401Unauthorized);
                }
                return Json(new JObject
                {
                    ["sub"] = userId.ToString(),
                    ["user_id"] = userId.ToString(),
                    ["name"] = account["UserName"],
                    ["preferred_username"] = account["UserName"]
                });
            });
        }

        private async Task<IResult> Token(HttpRequest request)
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            if (form == null)
            {
                return Error("invalid_request", "The request must be form-encoded.");
            }

            (string id, string secret) client = (form["client_id"], form["client_secret"]);
            var authorization = request.Headers.Authorization.ToString();
            if (authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(':', 2);
                client = (Uri.UnescapeDataString(pair[0].Replace('+', ' ')), pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "");
            }
            if (client.id != ClientId || client.secret != ClientSecret)
            {
                return Error("invalid_client", null, StatusCodes.Status401Unauthorized);
            }

            int userId;
            string scope = form["scope"];
            switch ((string)form["grant_type"])
            {
                case "password":
                    var account = _store.Rows("Accounts").FirstOrDefault(a =>
                        string.Equals((string)a["UserName"], form["username"], StringComparison.OrdinalIgnoreCase) &&
                        (string)a["Password"] == form["password"] &&
                        !((bool?)a["IsDeleted"] ?? false));
                    if (account == null)
                    {
                        return Error("invalid_grant", "invalid_username_or_password");
                    }
                    userId = (int)account["UserID"];
                    break;
                case "refresh_token":
                    if (!_refreshTokens.TryRemove((string)form["refresh_token"] ?? "", out var refresh) || refresh.Expires <= DateTime.UtcNow)
                    {
                        return Error("invalid_grant", null);
                    }
                    userId = refresh.UserID;
                    scope = string.IsNullOrWhiteSpace(scope) ? refresh.Scope : scope;
                    break;
                default:
                    return Error("unsupported_grant_type", null);
            }

            var accessToken = NewToken();
            _accessTokens[accessToken] = new Grant { UserID = userId, Scope = scope, Expires = DateTime.UtcNow + AccessTokenLifetime };
            var response = new JObject
            {
                ["access_token"] = accessToken,
                ["expires_in"] = (int)AccessTokenLifetime.TotalSeconds,
                ["token_type"] = "Bearer",
                ["scope"] = scope ?? ""
            };
            if ((scope ?? "").Split(' ').Contains("offline_access") || form["grant_type"] == "refresh_token")
            {
                var refreshToken = NewToken();
                _refreshTokens[refreshToken] = new Grant { UserID = userId, Scope = scope, Expires = DateTime.UtcNow + RefreshTokenLifetime };
                response["refresh_token"] = refreshToken;
            }
            SaveGrants();
            return Json(response);
        }

        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

        private static IResult Error(string error, string description, int status = StatusCodes.Status400BadRequest)
        {
            var body = new JObject { ["error"] = error };
            if (description != null)
            {
                body["error_description"] = description;
            }
            return Json(body, status);
        }

        public static IResult Json(JToken body, int status = StatusCodes.Status200OK)
        {
            return Results.Text(body.ToString(Newtonsoft.Json.Formatting.None), "application/json", Encoding.UTF8, status);
        }
    }
}
