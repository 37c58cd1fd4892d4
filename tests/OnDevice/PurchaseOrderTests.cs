/*
 * Writes a detailed purchase order with one item, checks the header and item on the device, edits
 * the order from the View tab, then saves a second, basic order. Both are submitted from the
 * review screen and synced from the drawer. The pending tables on the server are then expected to
 * hold two headers but only one item row.
 */
using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user writes a detailed purchase order from the drawer: the PO number comes from the server, the
    /// items from the multi-item list; edited and updated, then followed by a basic order, both are submitted and synced
    /// into the server's pending purchase order tables.
    /// </summary>
    public class PurchaseOrderTests : AppSession
    {
        [Fact]
        public void Detailed_purchase_order_takes_the_servers_number_and_reaches_the_pending_tables_after_submit_and_sync()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);
            Device.Execute("menu home");
            Assert.Contains("fragments: PurchaseOrderFragment", Device.Execute("item expandableListView 8"));

            // With the detailed switch on, the saved header's Format is expected to be "D".
            Device.Execute("check pod_detailed_switch");
            Device.Execute("tap job_formfield");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("tap date_formfield");
            Device.Execute("date 2026-12-10");
            Device.Execute("tap vendor_formfield");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Device.Execute("type description_formfield Rebar for deck");
            // The number comes from the server after a job is picked: job 1001 gives "1001-001",
            // and the second order, for job 1002, expects "1002-001".
            Assert.Contains("TextInputEditText \"1001-001\"", Device.Execute("tap get_po_textview"));

            Assert.Contains("activity: PurchaseOrderItemSelectionActivity", Device.Execute("tap item_formfield"));
            Device.Execute("item view_expandable_progressable_list_exl 1");
            // Child 2 of group 1 is the item expected as REBAR-4.
            Device.Execute("item view_expandable_progressable_list_exl 1 2");
            Assert.Contains("activity: PurchaseOrderItemDetailsActivity", Device.Execute("tap btnNext"));
            // Done with a blank quantity stays on the details, the field saying it is required.
            Assert.Contains("\"Quantity *\" error=\"Required\"", Device.Execute("tap addPOItemDetailsDoneButton"));
            Device.Execute("type edit_text_amount 20");
            Device.Execute("type edit_text_unit_cost 12.5");
            // Picking the unit keeps the unit cost typed before it.
            Device.Execute("tap edit_text_unit_of_measure");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            // The line total is quantity times unit cost: 20 × 12.5 = 250.00, which also becomes
            // the header's Amount.
            Assert.Contains("TextInputEditText \"250.00\"", Device.Execute("tap addPOItemDetailsDoneButton"));
            Assert.Contains("toast: Purchase order saved.", Device.Execute("tap button_save"));

            using (var db = DeviceDatabase())
            {
                var header = db.Table<PurchaseOrderHeader>().Single();
                var item = db.Table<PurchaseOrderItem>().Single();
                Assert.Equal(("1001-001", "D", "1001", "V200", 250m), (header.PurchaseOrderNumber, header.Format, header.JobNo.Trim(), header.VendorNo.Trim(), header.Amount));
                Assert.Equal((header.ID, "REBAR-4", 20m, 12.5m, "EA"), (item.PurchaseOrderHeaderRecordID, item.ItemNo.Trim(), item.Quantity, item.UnitCost, item.UnitNo.Trim()));
            }

            // Opened from the View tab, changed and updated; the next new order is saved as an order of its own.
            Device.Execute("select tabLayout 1");
            Device.Execute("item view_expandable_progressable_list_exl 0");
            // The save button reading "Update" shows the form opened the existing order for
            // editing.
            Assert.Contains("button_save Button \"Update\"", Device.Execute("item view_expandable_progressable_list_exl 0 0"));
            Device.Execute("type description_formfield Rebar for east deck");
            Assert.Contains("toast: Purchase order saved.", Device.Execute("tap button_save"));
            Device.Execute("tap job_formfield");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Device.Execute("tap date_formfield");
            Device.Execute("date 2026-12-11");
            Device.Execute("tap vendor_formfield");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            // The switch is not checked for this order and an amount is typed straight in, and the
            // server row is expected as format "B" with amount 80.
            Device.Execute("type amount_formfield 80");
            Device.Execute("tap get_po_textview");
            Assert.Contains("toast: Purchase order saved.", Device.Execute("tap button_save"));

            // "Review 2" shows both orders waiting in the review list.
            Assert.Contains("Review 2", Device.Execute("select tabLayout 1"));
            Device.Execute("tap reviewButton");
            Device.Execute("tap submitButton");
            Assert.Contains("toast: Purchase orders submitted.", Device.Execute("dialog positive"));
            Device.Execute("menu home");
            Assert.Contains("toast: Sync complete.", Device.Execute("item expandableListView 15"));

            // Ordering by po_no puts "1001-001" first, so pending[0] is the detailed order and
            // pending[1] is the basic one.
            var pending = Store.Rows("PendingPurchaseOrderHeaders").OrderBy(r => (string)r["po_no"]).ToList();
            var pendingItem = Store.Rows("PendingPurchaseOrderItems").Single();
            // po_description holds the edited text, so the update changed the first order instead
            // of adding another; po_submitted "Y" records the submit.
            Assert.Equal(("1001-001", "1001", "V200", 250m, "D", "Y", "Rebar for east deck"), ((string)pending[0]["po_no"], ((string)pending[0]["job_no"]).Trim(), ((string)pending[0]["vendor_no"]).Trim(), (decimal)pending[0]["amount"], (string)pending[0]["po_format"], (string)pending[0]["po_submitted"], (string)pending[0]["po_description"]));
            Assert.Equal(("1002-001", 80m, "B"), ((string)pending[1]["po_no"], (decimal)pending[1]["amount"], (string)pending[1]["po_format"]));
            // Single holds because only the detailed order has item rows.
            Assert.Equal(("1001-001", "REBAR-4", 20m, 12.5m), ((string)pendingItem["po_no"], ((string)pendingItem["item_no"]).Trim(), (decimal)pendingItem["quantity"], (decimal)pendingItem["unit_cost"]));
        }
    }
}
