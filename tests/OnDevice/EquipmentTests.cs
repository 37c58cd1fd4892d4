using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user logs equipment use from the dashboard's Equipment tile, submits it and syncs.
    /// </summary>
    public class EquipmentTests : AppSession
    {
        [Fact]
        public void Equipment_use_is_saved_on_the_device_and_reaches_the_server_after_submit_and_sync()
        {
            // The field user's role may use no cost code on job 1002 (method 2 with an empty list).
            Store.Upsert("JobCostCodeFilter", new JObject { ["ID"] = "1", ["RoleID"] = "2", ["JobID"] = "1002", ["JobCostFilterMethod"] = 2, ["JobCostFilterList"] = "", ["IsDeleted"] = false });
            var tile = Tile(SignInToDashboard(FieldUser, FieldUserPassword), "Equipment");
            var screen = Device.Execute("item frag_dashboard_rv " + tile);
            Assert.Contains("fragments: EquipmentFragment", screen);
            Assert.Contains("ok_button Button \"Save\"", screen);

            // On job 1002 the cost code list is empty.
            Device.Execute("tap jobField");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Device.Execute("tap phaseField");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            screen = Device.Execute("tap costCodeField");
            Assert.Contains("#1 (open) titleTextView=\"All\"", screen);
            Assert.DoesNotContain("#1.0 ", screen);
            Device.Execute("back");

            Device.Execute("tap dateField");
            Device.Execute("date 2026-12-10");
            // Each picker lists the recently used entries first, then all of them (group 1).
            foreach (var (field, row) in new[] { ("jobField", 0), ("equipmentField", 0), ("phaseField", 0), ("costCodeField", 2), ("unitTypeField", 0) })
            {
                Assert.Contains("activity: MaintenanceItemListActivity", Device.Execute("tap " + field));
                Device.Execute("item view_expandable_progressable_list_exl 1 " + row);
            }
            Device.Execute("type hoursField 4");
            screen = Device.Execute("tap ok_button");
            Assert.Contains("toast: Equipment saved.", screen);
            Assert.DoesNotContain("crash:", screen);

            using (var db = DeviceDatabase())
            {
                var saved = db.Table<Equipment>().Single();
                Assert.Equal(("EQ-01", "1001", "01", "300", "H", 4m, false), (saved.EquipmentNo, saved.JobNo.Trim(), saved.PhaseNo, saved.CostCodeNo.Trim(), saved.UnitType, saved.Units, saved.IsSubmitted));
                Assert.Equal(new System.DateTime(2026, 12, 10), saved.EquipmentDate);
                // As if the use had been clocked 8:00 to 12:00.
                saved.TimeIn = new System.DateTime(2026, 12, 10, 8, 0, 0);
                saved.TimeOut = new System.DateTime(2026, 12, 10, 12, 0, 0);
                db.Update(saved);
            }

            // Edited from the View tab: the clock range gives way to hours when the unit type is picked again.
            Device.Execute("select mTabLayout 1");
            Assert.Contains("(4.00 hrs)\"", Device.Execute("item view_expandable_progressable_list_exl 0 0"));
            Device.Execute("tap unitTypeField");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("type hoursField 4");
            Assert.Contains("toast: Equipment saved.", Device.Execute("tap ok_button"));
            using (var db = DeviceDatabase())
            {
                var updated = db.Table<Equipment>().Single();
                Assert.Equal((4m, null, null), (updated.Units, updated.TimeIn, updated.TimeOut));
            }

            // The View tab lists it; review selects it, submit sends it with the next sync.
            Assert.Contains("Used 4 Hours", Device.Execute("select mTabLayout 1"));
            Device.Execute("tap mReviewAndSubmitButton");
            Device.Execute("tap mSubmitButton");
            Assert.Contains("toast: Equipment submitted.", Device.Execute("dialog positive"));
            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            var onServer = Store.Rows("Equipment").Single();
            Assert.Equal(("EQ-01", "1001", "300", 4m, true, "fielduser"), ((string)onServer["EquipmentNo"], ((string)onServer["JobNo"]).Trim(), ((string)onServer["CostCodeNo"]).Trim(), (decimal)onServer["Units"], (bool)onServer["IsSubmitted"], (string)onServer["UserNo"]));
        }
    }
}
