using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Applications;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using Device;
using FieldLogServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SQLite;
using TinyIoC;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The app on the stand-in device against the field-log server run in this process on a free loopback port: the
    /// login screen comes up and the server's addresses are typed into the app's environment switcher. Job tests
    /// derive from it, sign in and then type and tap as a user would.
    /// </summary>
    public abstract class AppSession : IAsyncLifetime
    {
        protected const string FieldUser = "fielduser";
        protected const string FieldUserPassword = "Field#2026";
        protected const string Approver = "approver";
        protected const string ApproverPassword = "Approve#2026";

        private readonly string _serverData = Path.Combine(Path.GetTempPath(), "job-server-" + Guid.NewGuid().ToString("N"));
        private readonly string _deviceData = Path.Combine(Path.GetTempPath(), "job-device-" + Guid.NewGuid().ToString("N"));
        protected WebApplication Server { get; private set; }
        protected DeviceSession Device { get; private set; }

        /// <summary>What the server holds: the tables clients pushed to and its seed data.</summary>
        protected TableStore Store => Server.Services.GetRequiredService<TableStore>();

        public virtual async Task InitializeAsync()
        {
            Server = await FieldLogServerHost.StartAsync("http://127.0.0.1:0", _serverData);
            var url = Server.Urls.First().TrimEnd('/');

            Device = DeviceSession.Start(typeof(App).Assembly, _deviceData);
            Assert.Contains("fragments: LoginFragment", Device.Screen());

            // Seven taps on the logo open the environment switcher, where the server's addresses are typed.
            for (int i = 0; i < 7; i++)
            {
                Device.Execute("tap imageViewLogo");
            }
            foreach (var field in new[] { "environment_switcher_auth_edit_text", "environment_switcher_fieldlog_edit_text", "environment_switcher_fieldlog_web_edit_text", "environment_switcher_help_edit_text" })
            {
                Device.Execute("type " + field + " " + url);
            }
            Assert.Contains("fragments: LoginFragment", Device.Execute("tap buttonEnvironmentSwitcherSave"));
        }

        public virtual async Task DisposeAsync()
        {
            // The app's process ends with its session: its sync timer, services and database instance go with it, and
            // the next session's app registers its services afresh.
            if (Device != null)
            {
                TinyIoCContainer.Current.Resolve<ISyncService>().Terminate();
                Device.Stop();
            }
            TinyIoCContainer.Current.Dispose();
            await Server.StopAsync();
            await Server.DisposeAsync();
            Directory.Delete(_serverData, true);
            Directory.Delete(_deviceData, true);
        }

        protected string SignIn(string user, string password)
        {
            Device.Execute("type editTextUsername " + user);
            Device.Execute("type editTextPassword " + password);
            return Device.Execute("tap buttonSignIn");
        }

        /// <summary>Signs in and passes the server's app message, ending on the dashboard.</summary>
        protected string SignInToDashboard(string user, string password)
        {
            var screen = SignIn(user, password);
            if (screen.Contains("dialog: GenericDialogFragment"))
            {
                screen = Device.Execute("dialog positive");
            }
            Assert.Contains("fragments: DashboardFragment", screen);
            return screen;
        }

        /// <summary>The signed-in user's database on the device.</summary>
        protected SQLiteConnection DeviceDatabase()
        {
            return new SQLiteConnection(Directory.GetFiles(Device.FilesDir, "*_FL.db").Single());
        }
    }
}
