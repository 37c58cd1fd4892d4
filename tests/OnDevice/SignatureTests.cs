using System;
using System.Globalization;
using System.Linq;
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
            // The company asks every employee to sign their time cards daily.
            var setting = Store.Rows("CompanySetting").Single();
            setting["TimecardSignatureMethod"] = 1;
            setting["EmployeeSignatureMethod"] = 0;
            Store.Upsert("CompanySetting", setting);

            // The field user's time card of today, pushed through the server's own sync as the field user's device pushes it.
            var recordId = Guid.NewGuid().ToString();
            var timecard = new JObject
            {
                ["ID"] = recordId, ["RecordID"] = recordId, ["TimecardVersionGUID"] = Guid.NewGuid().ToString(),
                ["ClientNo"] = "DEMO", ["UserNo"] = FieldUser, ["CompanyRowID"] = 1, ["EmployeeNo"] = "200", ["JobNo"] = Seeded("Jobs", "job_no", "1001"),
                ["PhaseNo"] = "01", ["CostCodeNo"] = Seeded("CostCodes", "cost_code_no", "100"), ["EarnTypeNo"] = "REG", ["Hours"] = 8m, ["Amount"] = 0m, ["TimecardType"] = 1,
                ["TimecardDate"] = DateTime.Today.ToString("yyyy-MM-ddT00:00:00", CultureInfo.InvariantCulture), ["IsDeleted"] = false
            };
            new Sync(Store).SyncTable("Timecard", new JObject { ["Data"] = new JArray(timecard) }, UserContext.Load(Store, 2), null);

            SignInToDashboard(FieldUser, FieldUserPassword);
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

        /// <summary>A number as the server's seed writes it (job and cost code numbers in the app's fixed widths).</summary>
        private string Seeded(string table, string column, string number)
        {
            return (string)Store.Rows(table).Single(r => ((string)r[column]).Trim() == number)[column];
        }
    }
}
