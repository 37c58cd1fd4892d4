using System;
using System.IO;
using System.Linq;
using Xunit;
using ImageDetail = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.ImageDetail;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user opens a job's files from the drawer, adds a photo picked from the gallery with a description and
    /// saves it: it is uploaded to the server and listed among the job's synced files.
    /// </summary>
    public class JobFilesTests : AppSession
    {
        // A 1x1 PNG.
        private static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        [Fact]
        public void Added_job_file_reaches_the_server_and_shows_in_the_jobs_file_list()
        {
            var photoFile = Path.Combine(Path.GetTempPath(), "site-photo-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(photoFile, Photo);
            var brokenFile = Path.Combine(Path.GetTempPath(), "broken-photo-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllText(brokenFile, "not an image");
            try
            {
                SignInToDashboard(FieldUser, FieldUserPassword);
                Device.Execute("menu home");
                Assert.Contains("fragments: JobFilesFragment", Device.Execute("item expandableListView 5"));
                var files = Device.Execute("item view_expandable_progressable_list_exl 1 0");
                Assert.Contains("activity: ViewJobFilesActivity", files);
                Assert.Contains("\"1001 - Main Street Office\"", files);

                Device.Execute("tap fragment_view_job_files_add_button");
                Assert.Contains("waiting: android.intent.action.GET_CONTENT", Device.Execute("dialog 1"));
                // A picked file that does not decode as an image is left out, and the user picks again.
                var picked = Device.Execute("pick " + brokenFile);
                Assert.DoesNotContain("crash:", picked);
                Assert.DoesNotContain("edit_text_job_file_notes", picked);
                Device.Execute("tap button_addFile");
                Assert.Contains("waiting: android.intent.action.GET_CONTENT", Device.Execute("dialog 1"));
                Device.Execute("pick " + photoFile);
                Device.Execute("type edit_text_job_file_notes North wall footing");
                var saved = Device.Execute("tap button_save");

                Assert.Contains("toast: Job files saved.", saved);
                Assert.Contains("activity: ViewJobFilesActivity", saved);
                Assert.Contains("text_job_files_title=\"North wall footing\"", saved);

                // On the server: the photo's bytes, joined to the job.
                var row = Store.Rows("ImageDetail").Single();
                Assert.Equal("1001", ((string)row["JoinKeyValue"]).Trim());
                Assert.Equal("North wall footing", (string)row["Caption"]);
                Assert.Equal(Photo, Convert.FromBase64String((string)row["ImageBase64"]));
                Assert.Contains("text_job_files_image_name=\"" + (string)row["NameOf"] + "\"", saved);

                // On the device: nothing left waiting to be uploaded.
                using (var db = DeviceDatabase())
                {
                    Assert.DoesNotContain(db.Table<ImageDetail>().ToList(), i => !i.IsSynced);
                }

                // Signing out ends the session as the user does; the app's database handle goes with it.
                if (saved.Contains("dialog: AddFileDialogFragment"))
                {
                    Device.Execute("dialog negative");
                }
                Assert.Contains("activity: NavigationActivity", Device.Execute("menu home"));
                Device.Execute("menu home");
                Device.Execute("item expandableListView 0");
                Assert.Contains("activity: LoginActivity", Device.Execute("dialog positive"));
            }
            finally
            {
                File.Delete(photoFile);
                File.Delete(brokenFile);
            }
        }
    }
}
