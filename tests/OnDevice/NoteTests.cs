/*
 * Fills the Notes form, checks the one Note row on the device and its line in the list tab, then
 * syncs from the drawer and checks the row in the server Store.
 */
using System.Linq;
using CALBETOR.Mobile.FL.Android;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user adds a job note from the dashboard's Notes tile, sees it in the notes list and syncs it.
    /// </summary>
    public class NoteTests : AppSession
    {
        [Fact]
        public void Field_user_adds_a_job_note_that_is_listed_stored_and_synced_to_the_server()
        {
            var tile = Tile(SignInToDashboard(FieldUser, FieldUserPassword), "Notes");
            // The tap goes to the card's foreground view inside the tile's row.
            Assert.Contains("fragments: NotesFragment", Device.Execute("item frag_dashboard_rv " + tile + " card_view_dashboard_item_card_foreground"));

            Device.Execute("tap jobField");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("tap dateField");
            Device.Execute("date 2026-03-02");
            // The positive button confirms the date picked in the dialog.
            Device.Execute("dialog positive");
            Device.Execute("type subjectField Scaffold check");
            Device.Execute("tap categoryField");
            // Category child 2 and priority child 0 are expected to be stored as "SAF" and "1".
            Device.Execute("item view_expandable_progressable_list_exl 1 2");
            Device.Execute("tap priorityField");
            Device.Execute("item view_expandable_progressable_list_exl 1 0");
            Device.Execute("type noteField Scaffold inspected on level 2");
            var screen = Device.Execute("tap saveButton");
            // The toast is matched against the app's string resource rather than literal text.
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.Notes_Added_Notification), screen);

            using (var database = DeviceDatabase())
            {
                var note = database.Query<Note>("select * from Note").Single();
                // Single fails unless exactly one Note row exists.
                Assert.Equal(new[] { "1001", "SAF", "1", "Scaffold check", "Scaffold inspected on level 2" }, new[] { note.JobNo.Trim(), note.CategoryNo, note.PriorityNo, note.Subject, note.NoteText });
                Assert.Equal(new System.DateTime(2026, 3, 2), note.NoteDate);
            }

            screen = Device.Execute("select tabLayout 1");
            // Tab 1 shows the job's full description, a newline, then "subject: text".
            Assert.Contains("note_child_detail_text=\"1001 - Main Street Office \\nScaffold check: Scaffold inspected on level 2\"", screen);

            // Sync from the drawer pushes the note to the server.
            var sync = Drawer("Sync");
            Assert.Contains("toast: " + Android.App.Application.Context.GetString(Resource.String.sync_data_successful_sync_text), Device.Execute("item expandableListView " + sync));
            var row = Store.Rows("Note").Single();
            Assert.Equal("1001", ((string)row["JobNo"]).Trim());
            Assert.Equal("SAF", (string)row["CategoryNo"]);
            Assert.Equal("1", (string)row["PriorityNo"]);
            Assert.Equal("Scaffold inspected on level 2", (string)row["NoteText"]);
            // The server row carries the number of the user who signed in.
            Assert.Equal(FieldUser, (string)row["UserNo"]);
        }
    }
}
