using System;
using System.Linq;
using System.Threading.Tasks;
using FieldLogServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CALBETOR.Tests.OnDevice
{
    /// <summary>
    /// Time card signatures as the field user walks them on the device: the employee queue, the pay period queue, the
    /// time card review and the signature pad; the signed time card reaches the server and leaves the queue.
    /// </summary>
    public class SignatureTests : AppSession
    {
        [Fact]
        public void Field_user_signs_the_unsigned_time_card_and_the_signature_reaches_the_server()
        {
            // The seeded company asks the field crew to sign their time cards daily. The field user enters a time card
            // of today on the Time Card screen, submits it and syncs.
            SignInToDashboard(FieldUser, FieldUserPassword);
            SaveTodaysTimeCard(0);
            SubmitTimeCardsAndSync();
            var recordId = (string)Store.Rows("Timecard").Single()["ID"];

            Device.Execute("menu home");
            Device.Execute("item expandableListView 1");
            var screen = Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Assert.Contains("fragments: SignaturesEmployeeQueueFragment", screen);
            Assert.Contains("employeeFullDescriptionTextView=\"200 - Frank Diaz\" periodCountTextView=\"1\"", screen);

            var day = DateTime.Today.ToShortDateString();
            Assert.Contains("payPeriodTimesAndHours=\"" + day + " (8.00 hrs)\"", Device.Execute("item ClockCardSignaturesQueueRecyclerView 0"));
            Device.Execute("item ClockCardSignaturesPayPeriodQueueRecyclerView 0 checkBox");
            Assert.Contains("fragments: SignaturesTimecardReviewFragment", Device.Execute("tap openPayPeriodButton"));

            // The pad's submit waits for a stroke.
            Assert.Contains("signature_submit Button \"Submit\" [disabled]", Device.Execute("tap signature_review_signature_textview"));
            Device.Execute("draw signaturePadView");
            Assert.Contains("signature_review_signature_image ImageView (bitmap)", Device.Execute("tap signature_submit"));
            Assert.Contains("txtMessage=\"No time cards to sign.\"", Device.Execute("tap signature_review_submit_button"));

            var signed = Store.Rows("SignedTimecard").Single();
            Assert.False(string.IsNullOrEmpty((string)signed["EmployeeSignatureImage"]));
            var covered = (JArray)TableStore.Parse((string)signed["UnsignedTimecardsSerializedString"]);
            Assert.Equal(recordId, (string)covered.Single()["ID"]);
            // Uploaded, the signature leaves the device's outbox.
            using (var database = DeviceDatabase())
            {
                Assert.Equal(0, database.ExecuteScalar<int>("select count(*) from SignedTimecard"));
            }
        }

        [Fact]
        public async Task A_signature_the_server_cannot_take_stays_on_the_device()
        {
            SignInToDashboard(FieldUser, FieldUserPassword);
            SaveTodaysTimeCard(0);
            SubmitTimeCardsAndSync();
            Device.Execute("menu home");
            Device.Execute("item expandableListView 1");
            Device.Execute("item frag_dashboard_rv 3 card_view_dashboard_item_card_foreground");
            Device.Execute("item ClockCardSignaturesQueueRecyclerView 0");
            Device.Execute("item ClockCardSignaturesPayPeriodQueueRecyclerView 0 checkBox");
            Device.Execute("tap openPayPeriodButton");
            Device.Execute("tap signature_review_signature_textview");
            Device.Execute("draw signaturePadView");
            Device.Execute("tap signature_submit");

            // The server goes down before the signature is sent, so the push fails.
            await Server.StopAsync();
            Device.Execute("tap signature_review_submit_button");

            // The signature is kept on the device for the next push.
            using (var database = DeviceDatabase())
            {
                Assert.Equal(1, database.ExecuteScalar<int>("select count(*) from SignedTimecard"));
            }
        }
    }
}
