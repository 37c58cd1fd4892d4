/*
 * Fills the Quantity Complete form and first saves it with a note over the limit, which must fail
 * without a crash. It then saves it with a valid note, checks the one stored row on the device,
 * syncs from the drawer and checks the server row.
 */
using System;
using System.Linq;
using CALBETOR.Mobile.FL.Android;
using Xunit;
using QuantityComplete = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user enters quantity complete for a job, phase and cost code from the dashboard's Quantity Complete
    /// tile and syncs it.
    /// </summary>
    public class QuantityCompleteTests : AppSession
    {
        [Fact]
        public void Field_user_enters_quantity_complete_for_a_cost_code_that_is_stored_and_synced_to_the_server()
        {
            var tile = Tile(SignInToDashboard(FieldUser, FieldUserPassword), "Quantity Complete");
            Assert.Contains("fragments: QuantityCompleteFragment", Device.Execute("item frag_dashboard_rv " + tile + " card_view_dashboard_item_card_foreground"));

            Device.Execute("tap job_form_field");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("tap date_form_field");
            Device.Execute("date 2026-03-02");
            Device.Execute("dialog positive");
            Device.Execute("tap phase_form_field");
            // Phase child 2, cost code child 1 and unit child 0 are expected to be stored as "03",
            // "200" and "CY".
            Device.Execute("item view_expandable_progressable_list_exl 1 2");
            Device.Execute("tap cost_code_form_field");
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            Device.Execute("type quantity_complete_form_field 42.5");
            Device.Execute("tap unit_of_measure_form_field");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            // A note over 1000 characters is refused by the rules: the screen says so, and the form stays filled.
            Device.Execute("type note_form_field " + new string('x', 1001));
            var screen = Device.Execute("tap save_quantity_complete_button");
            // The failure toast is matched against the save_fail resource string.
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.save_fail), screen);
            Assert.DoesNotContain("crash:", screen);

            // Only this text is expected in the stored note, so the type command replaces the
            // rejected note rather than adding to it.
            Device.Execute("type note_form_field Slab poured east bay");
            screen = Device.Execute("tap save_quantity_complete_button");
            // The save_before_review_toast toast marks the save that succeeded.
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.save_before_review_toast), screen);

            using (var database = DeviceDatabase())
            {
                var quantity = database.Query<QuantityComplete>("select * from QuantityComplete").Single();
                // Every value is trimmed before the compare, and Single fails unless exactly one
                // row exists.
                Assert.Equal(new[] { "1001", "03", "200", "CY", "Slab poured east bay" }, new[] { quantity.JobNo, quantity.PhaseNo, quantity.CostCodeNo, quantity.UnitNo, quantity.Note }.Select(v => v.Trim()));
                Assert.Equal(42.5m, quantity.Quantity);
                Assert.Equal(new DateTime(2026, 3, 2), quantity.QuantityDate);
            }

            // Sync from the drawer pushes the entry to the server.
            var sync = Drawer("Sync");
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.sync_data_successful_sync_text), Device.Execute("item expandableListView " + sync));
            var row = Store.Rows("QuantityComplete").Single();
            // The column names are mapped to their trimmed server values so they can be compared
            // with the expected values in one assert.
            Assert.Equal(new[] { "1001", "03", "200", "CY" }, new[] { "JobNo", "PhaseNo", "CostCodeNo", "UnitNo" }.Select(c => ((string)row[c]).Trim()));
            Assert.Equal(42.5m, (decimal)row["Quantity"]);
        }
    }
}
