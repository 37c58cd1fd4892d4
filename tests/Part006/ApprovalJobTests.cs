/*
 * Builds the approver's view from votes and accounting rows stored in a fresh Part006Database,
 * then reads it through ApprovalsBusiness.Factory. Group 12 has two approvers, the signed-in user
 * (approver 30) and user 99 (approver 31), who vote on one timecard version. The user's list must
 * hold only their own vote, joined to the employee and earn code descriptions. The group tally
 * must count the other approver's vote as well, whether the list is read whole, filtered by status
 * or fetched by ID.
 */
using System;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Xunit;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// The approver's list as ApprovalsBusiness.Factory builds it from the synced votes: the
    /// user's own votes, described from the accounting tables, with the group's tally.
    /// </summary>
    [Collection(Part006Collection.Name)]
    public class ApprovalJobTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own database folder, deleted in Dispose.
        /// </summary>
        private readonly Part006Database _device = new Part006Database();

        public void Dispose() => _device.Dispose();

        /// <summary>
        /// The votes differ only in ID, approver, status and timecard version; the keys keep the
        /// padded widths of the seeded rows, for example job "      2001" and earn type "    1".
        /// </summary>
        private static ApprovalGroupApprovalVote Vote(string id, int approverId, byte status, Guid version) => new ApprovalGroupApprovalVote
        {
            ID = id,
            ApprovalGroupID = 12,
            ApprovalGroupApproverID = approverId,
            Status = status,
            TimecardVersionGUID = version,
            TimecardRecordID = Guid.NewGuid(),
            TimecardType = 1,
            CompanyRowID = Part006Database.CompanyRowId,
            ClientNo = Part006Database.ClientId,
            JobNo = "      2001",
            EmployeeNo = "      1002",
            EarnTypeNo = "    1",
            CostCodeNo = "       100",
            Hours = 8,
            TimecardDate = new DateTime(2026, 12, 7)
        };

        [Fact]
        public async Task AnApproverSeesOwnVotesWithDescriptionsAndTheGroupTally()
        {
            var db = await _device.OpenAsync();
            // company_no 1 is the DatabaseCompanyNo that Part006Database gives company row 3, and
            // the padded numbers equal the vote's keys, so the descriptions can be joined.
            await db.SaveAsync(new Jobs { ID = "job-2001", company_no = 1, job_no = "      2001", job_status = "A", sd_flag = "C", job_full_description = "2001 - Main St" });
            await db.SaveAsync(new Employees { ID = "emp-1002", company_no = 1, employee_no = "      1002", employee_full_description = "1002 - Dana Reyes" });
            await db.SaveAsync(new EarnCodes { ID = "ec-1", company_no = 1, earn_type_no = "    1", earn_code_full_description = "1 - Regular" });
            await db.SaveAsync(new ApprovalGroup { ID = "12", ClientRowID = Part006Database.ClientRowId, CompanyRowID = Part006Database.CompanyRowId, ApprovalVoteMethod = (byte)FLBusinessHelper.ApprovalVoteMethod.AllMustApprove });
            // Approver 30 is the signed-in user (UserId 41); approver 31 belongs to user 99, which
            // makes two approvers in group 12.
            await db.SaveAsync(new ApprovalGroupApprover { ID = "30", ApprovalGroupID = 12, UserID = Part006Database.UserId, CompanyRowID = Part006Database.CompanyRowId });
            await db.SaveAsync(new ApprovalGroupApprover { ID = "31", ApprovalGroupID = 12, UserID = 99, CompanyRowID = Part006Database.CompanyRowId });
            var version = Guid.NewGuid();
            // Both votes carry the same TimecardVersionGUID, so they are two votes on one
            // timecard: the user's is Unreviewed, the other is Approved.
            await db.SaveAsync(Vote("vote-mine", 30, (byte)FLBusinessHelper.StatusOfApprovalRecord.Unreviewed, version));
            await db.SaveAsync(Vote("vote-other", 31, (byte)FLBusinessHelper.StatusOfApprovalRecord.Approved, version));
            var approvals = await ApprovalsBusiness.Factory(db);

            // Only the user's own vote is listed; vote-other belongs to approver 31.
            var mine = Assert.Single(await approvals.GetApprovalsListAsync());

            Assert.Equal("vote-mine", mine.ID);
            Assert.Equal("1002 - Dana Reyes", mine.employee_full_description);
            Assert.Equal("1 - Regular", mine.earn_code_full_description);
            Assert.Equal("      2001", mine.JobNo);
            Assert.Equal((int)FLBusinessHelper.ApprovalVoteMethod.AllMustApprove, mine.ApprovalVoteMethod);
            // Under AllMustApprove both approvers of group 12 are required, and the one Approved
            // vote counts even though it is not in this user's list.
            Assert.Equal(2, mine.TotalRequiredApprovers);
            Assert.Equal(1, mine.TotalApprovals);
            // Empty, because both votes have TimecardType 1, while ExpenseJobTests builds its
            // expenses with TimecardType 2.
            Assert.Empty(await approvals.GetExpenseApprovalsListAsync());

            // The pending list and the single vote keep the whole group's tally.
            var pending = Assert.Single(await approvals.GetApprovalsListAsync(FLBusinessHelper.StatusOfApprovalRecord.Unreviewed));
            // Filtering by Unreviewed still returns the vote, and the tally stays 2 required and 1
            // approved.
            Assert.Equal((2, 1), (pending.TotalRequiredApprovers, pending.TotalApprovals));
            var single = await approvals.GetApprovalByIdAsync("vote-mine");
            Assert.Equal((2, 1), (single.TotalRequiredApprovers, single.TotalApprovals));
        }
    }
}
