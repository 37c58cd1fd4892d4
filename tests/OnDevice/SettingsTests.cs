using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// A user setting changed on the settings screen and the default job and date are kept on the device, used by the
    /// add screens, and synced to the server.
    /// </summary>
    public class SettingsTests : AppSession
    {
        [Fact]
        public void Use_my_location_and_the_default_job_and_date_are_kept_used_and_reach_the_server()
        {
            // The approver's own default job, which the device pulls with the rest of the table.
            Store.Upsert("UserDefault", new JObject { ["ID"] = "900", ["UIFunctionID"] = 17, ["UserID"] = 1, ["FieldTag"] = "FL_17_600", ["Value"] = "1003", ["IsDeleted"] = false });
            SignInToDashboard(FieldUser, FieldUserPassword);

            Assert.Contains("fragments: SettingsFragment", Device.Execute("item expandableListView " + Drawer("Settings")));
            Assert.Contains("switchUseGeolocation Switch \"Use my location\" [ ]", Device.Execute("item listView 2"));
            Device.Execute("check switchUseGeolocation");
            Device.Execute("back");

            // Opened again, the screen shows the stored setting.
            Assert.Contains("switchUseGeolocation Switch \"Use my location\" [x]", Device.Execute("item listView 2"));
            Device.Execute("back");
            using (var db = DeviceDatabase())
            {
                Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from UserSetting where UserNo = ? and UseGeolocation = 1", FieldUser));
            }

            // The default job and date fill in the add screens.
            Assert.Contains("dialog: SetDefaultJobDateDialogFragment", Device.Execute("item expandableListView " + Drawer("Set Default Job and Date")));
            Device.Execute("tap frag_set_default_job_date_jf");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Device.Execute("tap frag_set_default_job_date_df");
            Device.Execute("date 2026-12-10");
            Assert.Contains("toast: Defaults saved.", Device.Execute("tap frag_set_default_job_date_save_tv"));
            Device.Execute("item expandableListView " + Drawer("Add Equipment"));
            var screen = Device.Execute("screen");
            Assert.Contains("\"1002 - Lakeshore Parking Deck\"", screen);
            Assert.Contains("\"" + new System.DateTime(2026, 12, 10).ToShortDateString() + "\"", screen);

            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView " + Drawer("Sync")));
            Assert.Contains(Store.Rows("UserDefault"), r => (string)r["FieldTag"] == "FL_17_600" && ((string)r["Value"]).Trim() == "1002");
            Assert.False((bool)Store.Find("UserDefault", "900")["IsDeleted"]);
            var row = Assert.Single(Store.Rows("UserSetting"));
            Assert.Equal(FieldUser, (string)row["UserNo"]);
            Assert.True((bool)row["UseGeolocation"]);
        }
    }
}
