/*
 * Runs app devices against the in-process server from ServerFixture. SignInAsync gets tokens and
 * the user_id claim over HTTP, and NewDeviceAsync builds a fresh device database through
 * InitializeDatabase, pointed at the server's URL. SyncTriggers.InitiateSync then moves data both
 * ways. The tests read rows on the device and in the server's store: seeded data coming down, a
 * saved time card going up, a submitted card reaching an approver's device, and weather answers
 * coming through the cloud API. InitializeDatabase is reset before each new device and on dispose,
 * and every database file made is deleted then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.Server
{
    /// <summary>
    /// Devices sign in at the in-process server's token endpoint, sync fresh databases through the
    /// app's own sync triggers and call the cloud API through the app's business classes.
    /// </summary>
    public class SyncTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture _server;
        /// <summary>
        /// Collects each device database file created during a test so Dispose can delete them all.
        /// </summary>
        private readonly List<string> _databasePaths = new List<string>();

        public SyncTests(ServerFixture server)
        {
            _server = server;
        }

        public void Dispose()
        {
            // Clears what the last NewDeviceAsync set up in InitializeDatabase before its database
            // files are removed.
            InitializeDatabase.ResetDatabaseOperationsAndUserInfo();
            _databasePaths.ForEach(File.Delete);
        }

        /// <summary>
        /// Signs in with the password grant and reads the user_id claim, as the app's login does.
        /// </summary>
        private async Task<AuthModel> SignInAsync(string userName, string password)
        {
            using (var http = new HttpClient())
            {
                // Password grant at the token endpoint; offline_access in the scope asks for a
                // refresh token alongside access to both APIs.
                var tokenResponse = await http.PostAsync(_server.Url + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password",
                    ["client_id"] = "FL_Client",
                    ["client_secret"] = "secret",
                    ["username"] = userName,
                    ["password"] = password,
                    ["scope"] = "openid profile offline_access roles FL_API FLHELP_API"
                }));
                var token = JObject.Parse(await tokenResponse.Content.ReadAsStringAsync());
                // Checked after parsing so a failed sign-in shows the server's response body in
                // the assertion message.
                Assert.True(tokenResponse.IsSuccessStatusCode, token.ToString());

                var userInfoRequest = new HttpRequestMessage(HttpMethod.Get, _server.Url + "/connect/userinfo");
                userInfoRequest.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
                // The access token goes as a bearer header to the userinfo endpoint, whose user_id
                // claim becomes AuthModel.UserID below.
                var userInfo = JObject.Parse(await (await http.SendAsync(userInfoRequest)).Content.ReadAsStringAsync());

                // Token fields are read straight from the token response; TokenGeneratedTime is
                // the local time of sign-in.
                return new AuthModel
                {
                    AccessToken = (string)token["access_token"],
                    RefreshToken = (string)token["refresh_token"],
                    TokenType = (string)token["token_type"],
                    ExpiresIn = (int)token["expires_in"],
                    TokenGeneratedTime = DateTime.Now,
                    UserID = (string)userInfo["user_id"]
                };
            }
        }

        /// <summary>
        /// A new device database for the signed-in user, pointed at the server.
        /// </summary>
        private async Task<IDBOperations> NewDeviceAsync(AuthModel authModel)
        {
            // A new random file per device, so two devices in one test never share a database.
            var path = Path.Combine(Path.GetTempPath(), "fl-sync-test-" + Guid.NewGuid().ToString("N") + ".db3");
            _databasePaths.Add(path);
            // Reset before each GetInstance, so a test that builds a second device, as the
            // approval test does, starts from the new model rather than what the first device
            // left.
            InitializeDatabase.ResetDatabaseOperationsAndUserInfo();
            // Callbacks are stubs: deleting removes this device's file, no backup ever exists and
            // token refresh does nothing. Both API environments reach the server through the
            // Custom setting.
            return await InitializeDatabase.GetInstance(new InitializeDatabaseModel
            {
                DatabasePath = path,
                DeleteDatabase = () => File.Delete(path),
                BackupExists = _ => false,
                AuthModel = authModel,
                GenerateNewToken = () => Task.CompletedTask,
                PlatformType = AppConfigurationCommon.PlatformEnum.Android,
                ApiEnvironment = AppConfigurationCommon.ApiEnvironment.Custom,
                CustomApiEnvironment = _server.Url,
                CustomHelpApiEnvironment = _server.Url
            });
        }

        [Fact]
        public async Task SignedInDeviceSyncsSeededDataDownAndItsTimecardUp()
        {
            var authModel = await SignInAsync("fielduser", "Field#2026");
            var db = await NewDeviceAsync(authModel);

            // The first sync on an empty device brings down the seeded jobs, employees and role
            // settings.
            Assert.True(await new SyncTriggers(db).InitiateSync());

            // Job numbers are trimmed so padding on stored job numbers does not affect the
            // comparison.
            Assert.Equal(new[] { "1001", "1002", "1003" }, (await db.GetAsync<Jobs>()).Select(j => j.job_no.Trim()).OrderBy(n => n));
            Assert.Equal(new[] { "100", "200", "300" }, (await db.GetAsync<Employees>()).Select(e => e.employee_no).OrderBy(n => n));
            // User info comes from the server and gives this user employee 200, company 1, company
            // row 1 and role 2; that role's setting must already have synced down.
            var user = await new ServicesBusiness(db).GetUserInfo(authModel.UserID, authModel.AccessToken);
            Assert.Equal(("fielduser", "200", 1, 1, 2), (user.UserName, user.EmployeeNo, user.CompanyNo.Value, user.CompanyRowID, user.RoleID));
            Assert.Single(await db.GetAsync<RoleSetting>(r => r.RoleID == user.RoleID));

            // A time card saved on the device goes up with the next sync and comes back as synced.
            var saved = await (await TimecardsBusiness.Factory(db)).SaveTimecards(new List<Timecard>
            {
                new Timecard { TimecardType = (byte)TimecardType.Timecard, EmployeeNo = "200", JobNo = "1001", PhaseNo = "01", CostCodeNo = "100", EarnTypeNo = "REG", Hours = 8, TimecardDate = DateTime.Today }
            }, false, false);
            var timecardId = Assert.Single(saved.SuccessResult).ID;

            // The second sync sends the unsynced card up. The store lookup by table name and card
            // ID shows it arrived with UserNo stamped from the signed-in name, and the device row
            // is then marked synced.
            Assert.True(await new SyncTriggers(db).InitiateSync());

            var onServer = _server.Store.Find("Timecard", timecardId);
            Assert.NotNull(onServer);
            Assert.Equal(("200", "1001", 8m, "fielduser"), ((string)onServer["EmployeeNo"], (string)onServer["JobNo"], (decimal)onServer["Hours"], (string)onServer["UserNo"]));
            Assert.True((await db.GetAsync<Timecard>(t => t.ID == timecardId)).Single().IsSynced);
        }

        [Fact]
        public async Task ApproverReceivesTheFieldUsersSubmittedTimecard()
        {
            var fieldDb = await NewDeviceAsync(await SignInAsync("fielduser", "Field#2026"));
            // Syncing first fills the field device with the server's seeded data, including the
            // approval group membership that sends the card for approval.
            await new SyncTriggers(fieldDb).InitiateSync();
            var timecards = await TimecardsBusiness.Factory(fieldDb);
            // Job and cost code are padded to width 10 here, unlike the first test.
            var saved = await timecards.SaveTimecards(new List<Timecard>
            {
                new Timecard { TimecardType = (byte)TimecardType.Timecard, EmployeeNo = "200", JobNo = "1002".PadLeft(10), PhaseNo = "02", CostCodeNo = "200".PadLeft(10), EarnTypeNo = "REG", Hours = 6, TimecardDate = DateTime.Today }
            }, false, false);
            // The field user's employee is a member of the seeded approval group, so the time card
            // goes for approval.
            var submitted = await timecards.SubmitTimecards(new List<string> { Assert.Single(saved.SuccessResult).ID });
            // IsApproval on the returned copy shows the card went for approval; the sync after it
            // sends it to the server.
            Assert.True(Assert.Single(submitted.SuccessResult).IsApproval);
            await new SyncTriggers(fieldDb).InitiateSync();

            // A second device signed in as the approver; its first sync brings the pending
            // approval down.
            var approverDb = await NewDeviceAsync(await SignInAsync("approver", "Approve#2026"));
            await new SyncTriggers(approverDb).InitiateSync();

            var approval = Assert.Single(await (await ApprovalsBusiness.Factory(approverDb)).GetApprovalsListAsync());
            // The approval's UserName is the approver's name, not the submitter's; the job number
            // is trimmed before comparing.
            Assert.Equal(("200", "1002", 6m, "approver"), (approval.EmployeeNo, approval.JobNo.Trim(), approval.Hours, approval.UserName));
        }

        [Fact]
        public async Task WeatherComesThroughTheCloudApiAsTheAppsWeatherRows()
        {
            var db = await NewDeviceAsync(await SignInAsync("fielduser", "Field#2026"));
            await new SyncTriggers(db).InitiateSync();
            var weather = await WeatherBusiness.Factory(db);

            // Denver's zip code reaches the Denver station: 52 degrees, wind 6 from 180, fair.
            var current = await weather.GetGetCurrentWeatherWithLocation("local-maps-key", null, null, "80202", false);
            Assert.Equal((52, 6, "S", 19, "Fair", "wi-day-sunny"), (current.Temperature, current.WindSpeed, current.WindDirection, current.Humidity, current.GeneralConditions, current.Icon));

            // Chicago's coordinates: now, then the next three days.
            var forecast = await weather.GetCurrentWeatherAndThreeDayForecastWithLocation("local-maps-key", 41.88, -87.62);
            // Four temperatures: current weather first, then one for each of the next three days.
            Assert.Equal(new int?[] { 28, 26, 33, 35 }, forecast.Select(w => w.Temperature));
            // Each forecast entry falls 1, 2 and 3 calendar days after the current one, compared
            // by date only so time of day is ignored.
            Assert.Equal(new[] { 1, 2, 3 }, forecast.Skip(1).Select(w => (w.WeatherDate.Value.Date - forecast[0].WeatherDate.Value.Date).Days));
        }
    }
}
