using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android;
using CALBETOR.Mobile.FL.Android.Applications;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Tests.OnDevice;
using Device;
using FieldLogServer;
using Microsoft.AspNetCore.Builder;
using SQLite;
using TinyIoC;
using Xunit;

namespace CALBETOR.Tests.Start
{
    /// <summary>
    /// The app's start as a user walks it on the stand-in device, against the field-log server run in this process
    /// on a free loopback port: the login screen comes up, the server's addresses are typed into the app's
    /// environment switcher, and the seeded field user signs in.
    /// </summary>
    public class StartTests : AppSession
    {
        [Fact]
        public void Field_user_signs_in_to_the_dashboard_with_the_seeded_jobs_and_signs_out_to_login()
        {
            var screen = SignIn(FieldUser, FieldUserPassword);

            // The server's app message is shown before the app opens; OK goes on.
            Assert.Contains("dialog: GenericDialogFragment", screen);
            screen = Device.Execute("dialog positive");

            Assert.StartsWith("activity: NavigationActivity", screen);
            Assert.Contains("fragments: DashboardFragment", screen);
            Assert.Contains("text_title=\"Time Card\"", screen);
            Assert.DoesNotContain("crash:", screen);

            // The first sync wrote the seeded jobs into the user's fresh database.
            var seededJobs = Store.Rows("Jobs").Select(r => (string)r["job_no"]).OrderBy(x => x).ToList();
            var database = Directory.GetFiles(Device.FilesDir, "*_FL.db").Single();
            using (var connection = new SQLiteConnection(database))
            {
                var jobs = connection.QueryScalars<string>("select job_no from Jobs where IsDeleted = 0 order by job_no");
                Assert.NotEmpty(seededJobs);
                Assert.Equal(seededJobs, jobs);
            }

            // Back opens the drawer: the user's name heads it and sign-out is the first entry.
            screen = Device.Execute("back");
            Assert.Contains("userNameTextView TextView \"" + FieldUser + "\"", screen);
            Assert.Contains("#0 text_title_group=\"Sign Out\"", screen);
            Assert.Contains("dialog: SignOutDialogFragment", Device.Execute("item expandableListView 0"));

            screen = Device.Execute("dialog positive");
            Assert.StartsWith("activity: LoginActivity", screen);
            Assert.Contains("editTextUsername EditText \"\"", screen);
        }

        [Fact]
        public async Task Stored_login_whose_start_up_sync_fails_shows_the_message_and_login_and_signs_in_once_the_server_is_back()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);

            // The app's process ends and the server stops; the app starts again on the same data folder.
            var url = await EndAppAndStopServer();
            var device = DeviceSession.Start(typeof(App).Assembly, Device.DataDir);

            var screen = device.Screen();
            Assert.Contains("dialog: GenericDialogFragment", screen);
            Assert.Contains("message: " + Android.App.Application.Context.GetString(Resource.String.er_unable_to_sync), screen);
            Assert.StartsWith("activity: LoginActivity", device.Execute("dialog positive"));

            // The server is back on its address and store; the user signs in again.
            var server = await FieldLogServerHost.StartAsync(url, Store.DataDirectory);
            device.Execute("type editTextUsername " + FieldUser);
            device.Execute("type editTextPassword " + FieldUserPassword);
            Assert.Contains("dialog: GenericDialogFragment", device.Execute("tap buttonSignIn"));
            Assert.Contains("fragments: DashboardFragment", device.Execute("dialog positive"));

            // The restarted app and server end here; the session's end takes the first ones.
            await End(device, server);
        }

        [Fact]
        public async Task Update_required_at_sign_in_shows_the_blocking_screen_and_quit_ends_the_app()
        {
            var url = Server.Urls.First();
            await Server.StopAsync();
            var server = await FieldLogServerHost.StartAsync(url, Store.DataDirectory, "--UpdateRequired", "true");

            Assert.StartsWith("activity: UpdateRequiredActivity", SignIn(FieldUser, FieldUserPassword));
            Assert.Equal("bye\n", Device.Execute("quit"));
            Assert.Empty(Android.App.AndroidHost.Stack);
            await server.StopAsync();
            await server.DisposeAsync();
        }

        [Fact]
        public async Task Stored_login_starts_and_syncs_after_the_server_restarts_on_the_same_data()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);

            // The app's process ends and the server restarts on its data folder; the app starts again on its own.
            var server = await FieldLogServerHost.StartAsync(await EndAppAndStopServer(), Store.DataDirectory);
            var device = DeviceSession.Start(typeof(App).Assembly, Device.DataDir);

            // The start-up sync and the drawer's Sync go through with the token the user got before the restart.
            Assert.Contains("fragments: DashboardFragment", device.Screen());
            Assert.Contains("toast: Sync complete.", device.Execute("item expandableListView " + Regex.Match(device.Execute("menu home"), "#(\\d+) text_title_group=\"Sync\"").Groups[1].Value));

            await End(device, server);
        }

        /// <summary>The app's process ends and the server stops; the server's address is returned.</summary>
        private async Task<string> EndAppAndStopServer()
        {
            var url = Server.Urls.First();
            TinyIoCContainer.Current.Resolve<ISyncService>().Terminate();
            Device.Stop();
            TinyIoCContainer.Current.Dispose();
            await Server.StopAsync();
            return url;
        }

        private static async Task End(DeviceSession device, WebApplication server)
        {
            TinyIoCContainer.Current.Resolve<ISyncService>().Terminate();
            device.Stop();
            await server.StopAsync();
            await server.DisposeAsync();
        }

        [Fact]
        public void Wrong_password_shows_the_invalid_credentials_message_and_stays_on_login()
        {
            var screen = SignIn(FieldUser, "not-the-password");

            var message = Android.App.Application.Context.GetString(Resource.String.invalid_credentials_error_message);
            Assert.StartsWith("activity: LoginActivity", screen);
            Assert.Contains("message: " + message, screen);
            Assert.Empty(Directory.GetFiles(Device.FilesDir, "*_FL.db"));
        }
    }
}
