/*
 * Drives one expense through the device app end to end, with odometer miles and an optional
 * receipt. It is entered, saved, submitted and checked in the device database, in the server store
 * and, for the receipt, in blob storage. Then an approver rejects it and the field user resubmits
 * it. Device.Execute sends each command and returns the screen text the assertions read, Store
 * reads server rows and DeviceDatabase opens the device's SQLite file. The azurite flag is taken
 * once at the start and gates both the attachment steps and the storage checks, so the rest of the
 * run works without the emulator.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Azure.Storage;
using Azure.Storage.Blobs;
using FieldLogServer;
using Xunit;
using Timecard = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Timecard;
using TimecardImage = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardImage;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// The field user adds a mileage expense on the expense screen (date, employee, category, job, phase, cost code, miles from the odometer,
    /// description and, when the storage emulator answers, a receipt picked from the gallery), saves it,
    /// submits it and the submit syncs it to the server. The approver rejects it, and the field user sends the rejection
    /// back with its odometer readings.
    /// </summary>
    public class ExpenseTests : AppSession
    {
        // A 1x1 PNG.
        private static readonly byte[] Receipt = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        [Fact]
        public void Expense_with_receipt_is_saved_submitted_and_synced_to_the_server()
        {
            // The receipt is uploaded through the server's SAS URL to Azurite; without Azurite the expense goes alone.
            var azurite = AzuriteAnswers();
            // A fresh name per run keeps runs apart, and the caption check further down matches
            // this file name.
            var receiptFile = Path.Combine(Path.GetTempPath(), "receipt-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(receiptFile, Receipt);
            // The finally deletes the temporary receipt even when an assertion or device command
            // throws.
            try
            {
                SignInToDashboard(FieldUser, FieldUserPassword);
                Device.Execute("menu home");
                // Group 3 of the home menu holds the expense screens: child 0 opens entry, and
                // child 1 later opens approvals or rejections depending on who is signed in.
                Device.Execute("item expandableListView 3");
                Assert.Contains("fragments: ExpenseTrackingFragment", Device.Execute("item expandableListView 3 0"));

                Device.Execute("tap expenseTrackingFragment_date_formFieldEditText");
                Device.Execute("date 2026-12-10");
                // Child 1 of the employee list's "All" group must read as employee 200, whom the
                // device check expects on the card.
                PickFromList("expenseTrackingFragment_employee_formFieldEditText", 1, "200 - Diaz, Frank");
                PickFromList("expenseTrackingFragment_expenseCategory_formFieldEditText", 1, "Mileage");
                PickFromList("expenseTrackingFragment_job_formFieldEditText", 0, "1001 - Main Street Office");
                PickFromList("expenseTrackingFragment_phase_formFieldEditText", 0, "01 - General Conditions");
                PickFromList("expenseTrackingFragment_costCode_formFieldEditText", 0, "100 - Labor");
                // The miles come from the odometer readings, which must rise; the amount is the rate per mile times the miles: 42.5 x $0.67.
                Assert.Contains("title: Mileage", Device.Execute("tap button_accessory"));
                Device.Execute("type MilesDialogLayout_BeginOdometerFormField 12000");
                // An end reading below the start is refused with a toast, and the next line types
                // a new end reading into the same dialog field.
                Device.Execute("type MilesDialogLayout_EndTimeFormField 11000");
                Assert.Contains("toast: The end odometer reading must be greater than the start reading.", Device.Execute("dialog positive"));
                Device.Execute("type MilesDialogLayout_EndTimeFormField 12042.5");
                // 12042.5 minus 12000 gives the 42.5 miles written back into the form.
                Assert.Contains("TextInputEditText \"42.5\"", Device.Execute("dialog positive"));
                Device.Execute("type expenseTrackingFragment_description_formFieldEditText Drive to site");

                // The attachment steps run only when the storage emulator answered at the start.
                if (azurite)
                {
                    Assert.Contains("activity: ExpenseImagesActivity", Device.Execute("tap expenseTrackingFragment_attachment_floatingActionButton"));
                    Device.Execute("tap ListLayout_AddFileButton");
                    // The dialog's second option must start a GET_CONTENT intent, which the next
                    // command answers with the temporary file.
                    Assert.Contains("waiting: android.intent.action.GET_CONTENT", Device.Execute("dialog 1"));
                    Device.Execute("pick " + receiptFile);
                    var images = Device.Execute("tap add_images_fragment_button_save");
                    Assert.Contains("imageCaption=\"" + Path.GetFileName(receiptFile) + "\"", images);
                    // A follow-up add-file dialog may or may not appear after saving; dismissing
                    // it leaves the Finish button reachable.
                    if (images.Contains("dialog: AddFileDialogFragment"))
                    {
                        Device.Execute("dialog negative");
                    }
                    Assert.Contains("\"1 Attachment(s)\"", Device.Execute("tap ListLayout_FinishButton"));
                }

                var saved = Device.Execute("tap expenseTrackingFragment_save_button");
                Assert.Contains("toast: Expense saved.", saved);

                // Tab 1 lists the saved expenses; review leads to the submit button and its
                // confirmation.
                Device.Execute("select tabs 1");
                Device.Execute("tap btnReview");
                Assert.Contains("Submit Expenses", Device.Execute("tap btnSubmit"));
                var submitted = Device.Execute("dialog positive");
                // Failures show up as screen text rather than exceptions, so their absence is
                // asserted.
                Assert.DoesNotContain("could not be submitted", submitted);
                Assert.DoesNotContain("crash:", submitted);

                // On the device: the expense time card, handed over for approval.
                Timecard expense;
                TimecardImage image = null;
                using (var db = DeviceDatabase())
                {
                    // The expense is stored as a time card of type 2; Single fails if there is
                    // none or more than one.
                    expense = db.Table<Timecard>().Where(t => t.TimecardType == 2).ToList().Single();
                    // 42.5 miles times $0.67 is 28.475, which the app stores as 28.48.
                    Assert.Equal(28.48m, expense.Amount);
                    Assert.Equal("1001", expense.JobNo.Trim());
                    Assert.Equal("200", expense.EmployeeNo);
                    Assert.Equal(new DateTime(2026, 12, 10), expense.TimecardDate);
                    Assert.True(expense.IsApproval);
                    if (azurite)
                    {
                        image = db.Table<TimecardImage>().ToList().Single();
                        Assert.Equal(expense.RecordID, image.TimecardRecordID);
                    }
                }

                // On the server: the same time card, and the receipt's record.
                var row = Store.Rows("Timecard").Single(r => (string)r["ID"] == expense.ID);
                // The server row is looked up by the device card's ID and must carry the category,
                // description and both odometer readings as entered.
                Assert.Equal(2, (int)row["TimecardType"]);
                Assert.Equal(28.48m, (decimal)row["Amount"]);
                Assert.Equal("Drive to site", (string)row["TCDescription"]);
                Assert.Equal(2, (int)row["ExpenseCategoryID"]);
                Assert.Equal((12000m, 12042.5m), ((decimal)row["StartOdometer"], (decimal)row["EndOdometer"]));
                if (azurite)
                {
                    // The image record must reach the server alongside its time card.
                    Assert.Contains(Store.Rows("TimecardImage"), r => (string)r["ID"] == image.ID);

                    // In storage: the receipt's bytes under the image's id, in the container its URL names.
                    var blob = new BlobClient(new Uri(image.ImageUrl.TrimEnd('/') + "/" + image.TimecardImageGuid),
                        new StorageSharedKeyCredential(FieldLogServerHost.DevStorageAccount, FieldLogServerHost.DevStorageKey));
                    // The blob addressed by the image URL plus its guid, read with the development
                    // storage key, must hold exactly the receipt's bytes.
                    Assert.Equal(Receipt, blob.DownloadContent().Value.Content.ToArray());
                }

                // The approver rejects the expense and submits the vote; the field user opens the rejection and sends
                // it back unchanged: its odometer readings go back with it.
                SignOut();
                SignInToDashboard(Approver, ApproverPassword);
                Device.Execute("menu home");
                Device.Execute("item expandableListView 3");
                // For the approver, child 1 of the expense group opens the approval list rather
                // than rejections.
                Assert.Contains("fragments: ViewExpenseApprovalFragment", Device.Execute("item expandableListView 3 1"));
                Device.Execute("item view_expandable_progressable_list_exl 0");
                Assert.Contains("activity: ManageExpenseApprovalsActivity", Device.Execute("item view_expandable_progressable_list_exl 0 0"));
                // Rejecting goes through the floating menu, and the note typed here is what the
                // field user must later see.
                Device.Execute("tap fabOpenFloatingMenu");
                Device.Execute("tap fabReject");
                Device.Execute("type RejectionNote Wrong job");
                Assert.Contains("toast: Rejection saved.", Device.Execute("dialog positive"));
                Device.Execute("tap review_button");
                // Select-all marks every reviewed vote before submitting.
                Device.Execute("tap panelgroup_textview_selections");
                Device.Execute("menu menu_panelselection_all");
                Device.Execute("tap fragment_expense_approvals_review_data_button_submit");
                Assert.Contains("toast: Expense approvals submitted.", Device.Execute("dialog positive"));
                // Back is pressed until the screen text starts with the navigation activity; the
                // loop has no other exit.
                while (!Device.Execute("back").StartsWith("activity: NavigationActivity"))
                {
                }
                SignOut();

                SignInToDashboard(FieldUser, FieldUserPassword);
                Device.Execute("menu home");
                Device.Execute("item expandableListView 3");
                // For the field user, the same menu path opens the rejections list.
                Assert.Contains("fragments: ViewExpenseRejectionsFragment", Device.Execute("item expandableListView 3 1"));
                Device.Execute("item view_expandable_progressable_list_exl 0");
                var rejection = Device.Execute("item view_expandable_progressable_list_exl 0 0");
                Assert.Contains("\"Note: Wrong job\"", rejection);
                // The rejection form still shows the 42.5 miles, so it is sent back unchanged.
                Assert.Contains("FormFieldEditText TextInputEditText \"42.5\"", rejection);
                Device.Execute("tap manage_single_expense_rejection_confirm_button");
                Assert.Contains("toast: Expense resubmitted.", Device.Execute("dialog positive"));
                // The vote is matched by the server row's RecordID, not its ID, and must carry
                // both odometer readings again.
                var vote = Store.Rows("ApprovalGroupApprovalVote").Single(v => (string)v["TimecardRecordID"] == (string)row["RecordID"]);
                Assert.Equal((12000m, 12042.5m), ((decimal?)vote["StartOdometer"], (decimal?)vote["EndOdometer"]));

                SignOut();
            }
            finally
            {
                // The temporary receipt file is removed here, whether the test passed or failed.
                File.Delete(receiptFile);
            }
        }

        /// <summary>Taps a picker field and picks the child of the list's "All" group, which must read text.</summary>
        private void PickFromList(string field, int child, string text)
        {
            // The picker opens a list; child indexes count within group 1, the "All" group.
            Device.Execute("tap " + field);
            Device.Execute("item view_expandable_progressable_list_exl 1 " + child);
            // The screen read after the pick must show the chosen text in quotes.
            Assert.Contains("\"" + text + "\"", Device.Screen());
        }

        /// <summary>
        /// Probes the emulator's blob port on the loopback address to decide whether the receipt
        /// steps run.
        /// </summary>
        private static bool AzuriteAnswers()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    // Wait returns false after 500 ms without a connection, and Connected must
                    // also be true; any exception, such as a refused connection, yields false.
                    return client.ConnectAsync("127.0.0.1", 10000).Wait(500) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
