using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android;
using CALBETOR.Mobile.FL.Android.Applications;
using Device;
using FieldLogServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SQLite;
using Xunit;

namespace CALBETOR.Tests.Start
{
    /// <summary>
    /// The app's start as a user walks it on the stand-in device, against the field-log server run in this process
    /// on a free loopback port: the login screen comes up, the server's addresses are typed into the app's
    /// environment switcher, and the seeded field user signs in.
    /// </summary>
    public class StartTests : IAsyncLifetime
    {
        private const string FieldUser = "fielduser";
        private const string FieldUserPassword = "Field#2026";

        private readonly string _serverData = Path.Combine(Path.GetTempPath(), "start-server-" + Guid.NewGuid().ToString("N"));
        private readonly string _deviceData = Path.Combine(Path.GetTempPath(), "start-device-" + Guid.NewGuid().ToString("N"));
        private WebApplication _server;
        private DeviceSession _device;

        public async Task InitializeAsync()
        {
            _server = await FieldLogServerHost.StartAsync("http://127.0.0.1:0", _serverData);
            var url = _server.Urls.First().TrimEnd('/');

            _device = DeviceSession.Start(typeof(App).Assembly, _deviceData);
            Assert.Contains("fragments: LoginFragment", _device.Screen());

            // Seven taps on the logo open the environment switcher, where the server's addresses are typed.
            for (int i = 0; i < 7; i++)
            {
                _device.Execute("tap imageViewLogo");
            }
            foreach (var field in new[] { "environment_switcher_auth_edit_text", "environment_switcher_fieldlog_edit_text", "environment_switcher_fieldlog_web_edit_text", "environment_switcher_help_edit_text" })
            {
                _device.Execute("type " + field + " " + url);
            }
            Assert.Contains("fragments: LoginFragment", _device.Execute("tap buttonEnvironmentSwitcherSave"));
        }

        public async Task DisposeAsync()
        {
            _device?.Stop();
            await _server.StopAsync();
            await _server.DisposeAsync();
            Directory.Delete(_serverData, true);
            Directory.Delete(_deviceData, true);
        }

        private string SignIn(string user, string password)
        {
            _device.Execute("type editTextUsername " + user);
            _device.Execute("type editTextPassword " + password);
            return _device.Execute("tap buttonSignIn");
        }

        [Fact]
        public void Field_user_signs_in_to_the_dashboard_with_the_seeded_jobs_and_signs_out_to_login()
        {
            var screen = SignIn(FieldUser, FieldUserPassword);

            // The server's app message is shown before the app opens; OK goes on.
            Assert.Contains("dialog: GenericDialogFragment", screen);
            screen = _device.Execute("dialog positive");

            Assert.StartsWith("activity: NavigationActivity", screen);
            Assert.Contains("fragments: DashboardFragment", screen);
            Assert.Contains("text_title=\"Time Card\"", screen);
            Assert.DoesNotContain("crash:", screen);

            // The first sync wrote the seeded jobs into the user's fresh database.
            var seededJobs = _server.Services.GetRequiredService<TableStore>().Rows("Jobs").Select(r => (string)r["job_no"]).OrderBy(x => x).ToList();
            var database = Directory.GetFiles(_device.FilesDir, "*_FL.db").Single();
            using (var connection = new SQLiteConnection(database))
            {
                var jobs = connection.QueryScalars<string>("select job_no from Jobs where IsDeleted = 0 order by job_no");
                Assert.NotEmpty(seededJobs);
                Assert.Equal(seededJobs, jobs);
            }

            // Back opens the drawer: the user's name heads it and sign-out is the first entry.
            screen = _device.Execute("back");
            Assert.Contains("userNameTextView TextView \"" + FieldUser + "\"", screen);
            Assert.Contains("#0 text_title_group=\"Sign Out\"", screen);
            Assert.Contains("dialog: SignOutDialogFragment", _device.Execute("item expandableListView 0"));

            screen = _device.Execute("dialog positive");
            Assert.StartsWith("activity: LoginActivity", screen);
            Assert.Contains("editTextUsername EditText \"\"", screen);
        }

        [Fact]
        public void Wrong_password_shows_the_invalid_credentials_message_and_stays_on_login()
        {
            var screen = SignIn(FieldUser, "not-the-password");

            var message = Android.App.Application.Context.GetString(Resource.String.invalid_credentials_error_message);
            Assert.StartsWith("activity: LoginActivity", screen);
            Assert.Contains("message: " + message, screen);
            Assert.Empty(Directory.GetFiles(_device.FilesDir, "*_FL.db"));
        }
    }
}
