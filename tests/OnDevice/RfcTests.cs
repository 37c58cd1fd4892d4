/*
 * Adds an RFC through the dashboard's RFCs tile by filling the form with device commands, then
 * checks the same record in three places in order. First the device database after the save, then
 * the RFC list tab, then the server's Rfc table after the drawer's Sync. The checks against the
 * server only hold once Sync has run, so they come last.
 */
using System;
using System.Linq;
using CALBETOR.Mobile.FL.Android;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user adds a request for change from the dashboard's RFCs tile, sees it in the RFC list and syncs it.
    /// </summary>
    public class RfcTests : AppSession
    {
        [Fact]
        public void Field_user_adds_an_rfc_that_is_listed_stored_and_synced_to_the_server()
        {
            // Tile finds the RFCs tile's position in the dashboard dump that SignInToDashboard
            // returns.
            var tile = Tile(SignInToDashboard(FieldUser, FieldUserPassword), "RFCs");
            Assert.Contains("fragments: RFCFragment", Device.Execute("item frag_dashboard_rv " + tile + " card_view_dashboard_item_card_foreground"));

            Device.Execute("tap RFC_job");
            // Child 1 of group 1 in the job pick list. The later checks show this is job 1002,
            // Lakeshore Parking Deck.
            Device.Execute("item view_expandable_progressable_list_exl 1 1");
            // Each date field opens a picker: "date" sets the day and "dialog positive" confirms
            // it.
            Device.Execute("tap RFC_RFCDate");
            Device.Execute("date 2026-03-02");
            Device.Execute("dialog positive");
            Device.Execute("tap RFC_respondByDate");
            Device.Execute("date 2026-03-09");
            Device.Execute("dialog positive");
            Device.Execute("type RFC_estimatedIncome 1500.50");
            Device.Execute("type RFC_estimatedCost 900");
            Device.Execute("type RFC_quantity 12");
            Device.Execute("type RFC_units 3");
            Device.Execute("type RFC_description Add handrail on ramp");
            var screen = Device.Execute("tap RFC_saveButton");
            // The toast is compared with the app's own string resource, not a literal.
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.rfc_saveSuccessMessage), screen);

            using (var database = DeviceDatabase())
            {
                // Single fails unless exactly one Rfc row was saved, so a double save is caught.
                var rfc = database.Query<Rfc>("select * from Rfc").Single();
                // Trim lets a padded stored job number still match.
                Assert.Equal("1002", rfc.JobNo.Trim());
                Assert.Equal(new DateTime(2026, 3, 2), rfc.RFCDate);
                Assert.Equal(new DateTime(2026, 3, 9), rfc.RespondByDate);
                // Compared as one array in the order income, cost, quantity, units, matching the
                // typed 1500.50, 900, 12 and 3.
                Assert.Equal(new decimal?[] { 1500.50m, 900m, 12m, 3m }, new[] { rfc.EstimatedIncome, rfc.EstimatedCost, rfc.Quantity, rfc.Units });
                Assert.Equal("Add handrail on ramp", rfc.Description);
            }

            // Tab 1 lists RFCs, each row titled job number and job name joined by " - ".
            screen = Device.Execute("select tabs 1");
            Assert.Contains("TitleTextView=\"1002 - Lakeshore Parking Deck\"", screen);
            Assert.Contains("DescriptionTextView=\"Add handrail on ramp\"", screen);

            // Sync from the drawer pushes the RFC to the server.
            var sync = Drawer("Sync");
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.sync_data_successful_sync_text), Device.Execute("item expandableListView " + sync));
            // After the sync the server must hold exactly one Rfc row.
            var row = Store.Rows("Rfc").Single();
            Assert.Equal("1002", ((string)row["JobNo"]).Trim());
            // The picked March 9 arrives as ISO text at midnight.
            Assert.Equal("2026-03-09T00:00:00", (string)row["RespondByDate"]);
            Assert.Equal(1500.50m, (decimal)row["EstimatedIncome"]);
            Assert.Equal(900m, (decimal)row["EstimatedCost"]);
            Assert.Equal("Add handrail on ramp", (string)row["Description"]);
        }
    }
}
