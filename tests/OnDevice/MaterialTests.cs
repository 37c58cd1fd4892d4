/*
 * Runs the Materials screen through Device.Execute commands, whose returned screen text the
 * asserts read, then checks the rows saved in the device database and, after submit and sync, the
 * rows in the server Store. The order matters: the material is saved before it is submitted, and
 * submitted before the drawer sync, so the server header is expected with IsSubmitted set to true.
 */
using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user records material bought from a vendor for a job from the dashboard's Materials tile, submits
    /// it and syncs.
    /// </summary>
    public class MaterialTests : AppSession
    {
        [Fact]
        public void Material_from_a_vendor_is_saved_on_the_device_and_reaches_the_server_after_submit_and_sync()
        {
            // Tile's result, taken from the dashboard screen that sign-in returns, becomes the row
            // position in frag_dashboard_rv.
            var tile = Tile(SignInToDashboard(FieldUser, FieldUserPassword), "Materials");
            Assert.Contains("fragments: MaterialFragment", Device.Execute("item frag_dashboard_rv " + tile));

            Device.Execute("tap date_field");
            Device.Execute("date 2026-12-10");
            // Vendor is checked, so the from field lists vendors; group 1 of each picker holds all entries.
            foreach (var (field, row) in new[] { ("job_field", 0), ("from_field", 0), ("phase_field", 0), ("cost_code_field", 1) })
            {
                Assert.Contains("activity: MaintenanceItemListActivity", Device.Execute("tap " + field));
                // The number is the child under group 1: cost_code_field takes child 1, which the
                // header check below expects as "200".
                Device.Execute("item view_expandable_progressable_list_exl 1 " + row);
            }

            // The multi-item list: open All, tick the concrete and the lumber, then give each row its quantity.
            Assert.Contains("activity: MaterialItemSelectionActivity", Device.Execute("tap items_field"));
            // The first command opens group 1 of the list, and the next two tick its children 0
            // and 1.
            Device.Execute("item view_expandable_progressable_list_exl 1");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Assert.Contains("fragments: MaterialItemValidationFragment", Device.Execute("tap btnNext"));
            // The "#0" and "#1" suffixes pick the quantity field on each row: row 0 gets 12 and
            // row 1 gets 40, which the checks below expect on CONC-3000 and LUMBER-2X4.
            Device.Execute("type edit_text_quantity#0 12");
            Device.Execute("type edit_text_quantity#1 40");
            Assert.Contains("\"Multiple (2 items)\"", Device.Execute("tap doneButton"));
            var screen = Device.Execute("tap material_btn_save");
            Assert.Contains("toast: Material saved.", screen);

            using (var db = DeviceDatabase())
            {
                var header = db.Table<MaterialHeader>().Single();
                // Ordering by ItemNo puts CONC-3000 ahead of LUMBER-2X4, so First is the concrete
                // row that the tuple below checks.
                var item = db.Table<MaterialItem>().ToList().OrderBy(i => i.ItemNo).First();
                Assert.Equal(40m, db.Table<MaterialItem>().ToList().Single(i => i.ItemNo.Trim() == "LUMBER-2X4").Quantity);
                Assert.Equal(("V", "V100", "1001", "01", "200", new System.DateTime(2026, 12, 10)), (header.CategoryNo, header.FromNo.Trim(), header.JobNo.Trim(), header.ToPhaseNo, header.ToCostCodeNo.Trim(), header.MaterialDate));
                // The item points back to its header through MaterialHeaderRecordID, which must
                // equal header.ID.
                Assert.Equal((header.ID, "CONC-3000", 12m, "CY"), (item.MaterialHeaderRecordID, item.ItemNo.Trim(), item.Quantity, item.UnitNo.Trim()));
            }

            Device.Execute("select materialTabs 1");
            Device.Execute("tap equipmentViewer_submitReview_menuButton");
            Device.Execute("tap equipmentViewer_submit_menuButton");
            // Submitting asks for confirmation, and "dialog positive" accepts it.
            Assert.Contains("toast: Materials submitted.", Device.Execute("dialog positive"));
            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            var headerOnServer = Store.Rows("MaterialHeader").Single();
            // Two items go up, so the concrete row is found by its ItemNo rather than with Single
            // on the whole table.
            var itemOnServer = Store.Rows("MaterialItem").Single(r => ((string)r["ItemNo"]).Trim() == "CONC-3000");
            Assert.Equal(("V100", "1001", true), (((string)headerOnServer["FromNo"]).Trim(), ((string)headerOnServer["JobNo"]).Trim(), (bool)headerOnServer["IsSubmitted"]));
            Assert.Equal(((string)headerOnServer["ID"], "CONC-3000", 12m), ((string)itemOnServer["MaterialHeaderRecordID"], ((string)itemOnServer["ItemNo"]).Trim(), (decimal)itemOnServer["Quantity"]));
        }
    }
}
