using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The drawer's Sync entry: a dashboard tile the field user turned off on the device goes up, and a job the
    /// office added on the server comes down.
    /// </summary>
    public class ManualSyncTests : AppSession
    {
        [Fact]
        public void Sync_pushes_a_changed_dashboard_setting_and_pulls_a_job_added_on_the_server()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);

            // A copy of job 1001 (numbers in the seed's own width) as job 1004.
            var job = Store.Rows("Jobs").First(j => ((string)j["job_no"]).Trim() == "1001");
            job["ID"] = Store.NextIntId("Jobs").ToString();
            job["job_no"] = ((string)job["job_no"]).Replace("1001", "1004");
            job["job_id"] = ((string)job["job_id"]).Replace("1001", "1004");
            job["description"] = "Harbor Pump Station";
            job["job_full_description"] = "1004 - Harbor Pump Station";
            Store.Upsert("Jobs", job);

            // Settings > Manage Dashboard: the Equipment tile is switched off.
            Device.Execute("menu home");
            Device.Execute("item expandableListView 20");
            Device.Execute("item listView 0");
            Assert.Contains("titleTextView=\"Equipment\" toggleSwitch=[ ]", Device.Execute("item recyclerViewManageDashboard 1 toggleSwitch"));
            Device.Execute("back");
            using (var db = DeviceDatabase())
            {
                Assert.False(db.Table<DashboardSetting>().Single(d => d.UserNo == FieldUser && d.TileName == "EquipmentEnter").IsSynced);
            }

            Assert.Contains("#15 text_title_group=\"Sync\"", Device.Execute("menu home"));
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            var equipmentTile = Store.Rows("DashboardSetting").Single(d => (string)d["UserNo"] == FieldUser && (string)d["TileName"] == "EquipmentEnter");
            Assert.False((bool)equipmentTile["IsToggled"]);
            using (var db = DeviceDatabase())
            {
                Assert.True(db.Table<DashboardSetting>().Single(d => d.UserNo == FieldUser && d.TileName == "EquipmentEnter").IsSynced);
                Assert.Equal("Harbor Pump Station", db.ExecuteScalar<string>("select description from Jobs where job_no = ?", (string)job["job_no"]));
            }
        }
    }
}
