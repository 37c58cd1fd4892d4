/*
 * Runs AuthenticationService against the server from ServerFixture, with every API URL in the
 * stored preferences pointing at that server. The test checks, in order, that a refused sign-in
 * stores no token and an accepted one stores access and refresh tokens and a user ID. It then
 * forges an expired session and checks that ReauthenticateUserAsync swaps in a new access token.
 * Each step depends on the stored session the previous one left.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using CALBETOR.Tests.Server;
using Xunit;

namespace CALBETOR.Tests.Part004
{
    /// <summary>
    /// Signing in: the password grant against the identity server, the user and API checks, and
    /// only then the stored session; the refresh grant renews an expired session.
    /// </summary>
    public class AuthenticationServiceTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public AuthenticationServiceTests(ServerFixture server)
        {
            _server = server;
            // xUnit builds a new class instance for each test, so each test gets a fresh, uniquely
            // named temp directory for the host.
            AndroidHost.Initialize(typeof(CALBETOR.Mobile.FL.Android.Resource).Assembly,
                Path.Combine(Path.GetTempPath(), "d004-auth-" + Guid.NewGuid().ToString("N")));
        }

        private PreferenceService PreferencesPointingAtServer()
        {
            var preferences = new PreferenceService();
            // Any stored session is cleared first, so the refused sign-in check starts with no
            // access token.
            preferences.DeleteAuthModel();
            // All four API URLs point at the one test server.
            preferences.SetApiEnvironment(new ApiEnvironmentViewModel
            {
                ID = 1,
                Title = "Local",
                AuthApi = _server.Url,
                FieldLogApi = _server.Url,
                FieldLogHelpApi = _server.Url,
                FieldLogWeb = _server.Url
            });
            return preferences;
        }

        [Fact]
        public async Task Sign_in_stores_the_session_only_for_valid_credentials_and_refresh_renews_it()
        {
            var preferences = PreferencesPointingAtServer();
            var service = new AuthenticationService(new NetworkService(), preferences);

            var refused = await service.AuthenticateUserAsync("fielduser", "wrong");
            Assert.False(refused.IsAuthenticated);
            Assert.False(string.IsNullOrEmpty(refused.ErrorMessage));
            // A refused sign-in must leave no access token stored.
            Assert.Null(preferences.GetAuthModel().AccessToken);

            // The user name is padded with spaces and still accepted.
            var accepted = await service.AuthenticateUserAsync(" fielduser ", "Field#2026");
            Assert.True(accepted.IsAuthenticated, accepted.ErrorMessage);
            var session = preferences.GetAuthModel();
            Assert.False(string.IsNullOrEmpty(session.AccessToken));
            Assert.False(string.IsNullOrEmpty(session.RefreshToken));
            Assert.False(string.IsNullOrEmpty(session.UserID));

            // An expired access token is renewed through the refresh grant.
            session.ExpiresIn = 1;
            // An ExpiresIn of 1 with a generation time an hour back puts the token's end well in
            // the past.
            session.TokenGeneratedTime = DateTime.Now.AddHours(-1);
            preferences.SetAuthModel(session);

            Assert.True(await service.ReauthenticateUserAsync());
            // session still holds the token read before the refresh, so a stored token that
            // differs proves renewal.
            Assert.NotEqual(session.AccessToken, preferences.GetAuthModel().AccessToken);
        }
    }
}
