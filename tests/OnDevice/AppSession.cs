using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

        /// <summary>Signs out from the drawer as the user does; the app's database handle goes with it.</summary>
        protected void SignOut()
        {
            if (!Device.Screen().Contains("drawer (open)"))
            {
                Device.Execute("menu home");
            }
            Device.Execute("item expandableListView 0");
            Assert.StartsWith("activity: LoginActivity", Device.Execute("dialog positive"));
        }

        /// <summary>The position of the drawer's entry with this title; an entry tapped before reads "(open)".</summary>
        protected string Drawer(string title)
        {
            return Regex.Match(Device.Execute("menu home"), "#(\\d+) (\\(open\\) )?text_title_group=\"" + title + "\"").Groups[1].Value;
        }

        /// <summary>The position of the dashboard's tile with this title on the dashboard screen.</summary>
        protected static string Tile(string dashboard, string title)
        {
            return Regex.Match(dashboard, "#(\\d+) text_title=\"" + title + "\"").Groups[1].Value;
        }

        /// <summary>On the Time Card screen, a card of today with 8 hours for the field crew's employee on the job of this row.</summary>
        protected void SaveTodaysTimeCard(int job)
        {
            Device.Execute("menu home");
            Device.Execute("item expandableListView 1");
            Device.Execute("item frag_dashboard_rv 0");
            foreach (var (field, row) in new[] { ("employeeFormField", 1), ("jobFormField", job), ("phaseFormField", 0), ("costCodeFormField", 0) })
            {
                Device.Execute("tap " + field);
                Device.Execute("item view_expandable_progressable_list_exl 1 " + row);
            }
            Device.Execute("tap dateFormField");
            Device.Execute("date " + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Device.Execute("type hoursFormField 8");
            Assert.Contains("toast: Time cards saved.", Device.Execute("tap saveButton"));
        }

        /// <summary>Submit Records with Time Cards ticked, then the drawer's Sync.</summary>
        protected void SubmitTimeCardsAndSync()
        {
            Device.Execute("menu home");
            Device.Execute("item frag_dashboard_rv " + Tile(Device.Execute("item expandableListView 1"), "Submit Records"));
            Device.Execute("item rvSubmitMenu 0 submitItemCheckBox");
            Device.Execute("tap btnSubmit");
            Assert.Contains("toast: Records submitted.", Device.Execute("dialog positive"));
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));
        }

        /// <summary>The signed-in user's database on the device.</summary>
        protected SQLiteConnection DeviceDatabase()
        {
            return new SQLiteConnection(Directory.GetFiles(Device.FilesDir, "*_FL.db").Single());
        }
    }
}
