/*
 * Drives TimecardsBusiness over a database opened by Part006Database and checks what saving,
 * submitting, clocking in and out, and role limits do to the stored Timecard rows. Company and
 * role flags are changed on _device before OpenAsync, and approval rows are saved before Factory.
 * Each test reads both the returned result objects and the database itself. That catches rows that
 * are marked deleted rather than removed, and rows that were never written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Xunit;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// Time cards entered, clocked and submitted through TimecardsBusiness as the app builds it
    /// (TimecardsBusiness.Factory over the database InitializeDatabase opens).
    /// </summary>
    [Collection(Part006Collection.Name)]
    public class TimecardJobTests : IDisposable
    {
        private readonly Part006Database _device = new Part006Database();

        public void Dispose() => _device.Dispose();

        /// <summary>
        /// Defaults to 8 hours; the clock tests pass 0 so the card starts open. Job, cost code and
        /// earn type numbers are padded with leading spaces to 10, 10 and 5 characters.
        /// </summary>
        private static Timecard NewTimecard(decimal hours = 8m) => new Timecard
        {
            EmployeeNo = Part006Database.EmployeeNo,
            JobNo = "      2001",
            CostCodeNo = "       100",
            EarnTypeNo = "    1",
            Hours = hours,
            TimecardDate = new DateTime(2026, 12, 7),
            TimecardType = 1
        };

        [Fact]
        public async Task SavedTimecardIsStampedForTheUserAndSubmittingItTakesItOffTheList()
        {
            var db = await _device.OpenAsync();
            var timecards = await TimecardsBusiness.Factory(db);

            // Every save in this file passes false for both flags. SuccessResult carries the
            // stored copies, with the IDs assigned on save.
            var saved = await timecards.SaveTimecards(new List<Timecard> { NewTimecard() }, false, false);

            var stored = Assert.Single(await db.GetAsync<Timecard>());
            Assert.Equal(saved.SuccessResult.Single().ID, stored.ID);
            // User, client and company fields are not set by NewTimecard, so saving fills them
            // from the user and company Part006Database provides; Format is stamped as 1 the same
            // way.
            Assert.Equal(Part006Database.UserName, stored.UserNo);
            Assert.Equal(Part006Database.ClientId, stored.ClientNo);
            Assert.Equal(Part006Database.CompanyRowId, stored.CompanyRowID);
            Assert.False(stored.IsSynced);
            Assert.Equal((byte)1, stored.Format);
            Assert.Single(await timecards.GetTimecardsAsync());

            // Approvals are off here, so the card is counted as submitted.
            var submitted = await timecards.SubmitTimecards(new List<string> { stored.ID });

            Assert.Equal(new[] { stored.ID }, submitted.SubmittedIDs);
            var afterSubmit = Assert.Single(await db.GetAsync<Timecard>());
            // Submitting does not remove the row: it is marked submitted and deleted and left
            // unsynced so the change still goes up, and GetTimecardsAsync no longer lists it.
            Assert.True(afterSubmit.IsSubmitted);
            Assert.True(afterSubmit.IsDeleted);
            Assert.False(afterSubmit.IsSynced);
            Assert.Empty(await timecards.GetTimecardsAsync());
        }

        [Fact]
        public async Task SubmittingWithApprovalsOnHandsTheTimecardToTheEmployeesApprovalGroup()
        {
            // Approvals are switched on, with assignment by employee, before the database is
            // opened.
            _device.Company.IsTCApprovalEnabled = true;
            _device.Company.TCApprovalAssignMethod = (byte)FLBusinessHelper.MobileApprovalAssignmentMethod.Employee;
            var db = await _device.OpenAsync();
            // The group's string ID "12" matches the member's numeric ApprovalGroupID 12, which
            // puts the employee in the group.
            await db.SaveAsync(new ApprovalGroup { ID = "12", ClientRowID = Part006Database.ClientRowId, CompanyRowID = Part006Database.CompanyRowId });
            await db.SaveAsync(new ApprovalGroupMember { ID = "m1", ApprovalGroupID = 12, MemberID = Part006Database.EmployeeNo });
            var timecards = await TimecardsBusiness.Factory(db);
            var saved = (await timecards.SaveTimecards(new List<Timecard> { NewTimecard() }, false, false)).SuccessResult.Single();

            var submitted = await timecards.SubmitTimecards(new List<string> { saved.ID });

            // A card sent for approval is not reported as submitted; instead it stays undeleted,
            // is marked IsApproval with group 12 and gets a version GUID.
            Assert.Empty(submitted.SubmittedIDs);
            var stored = Assert.Single(await db.GetAsync<Timecard>());
            Assert.True(stored.IsApproval);
            Assert.Equal(12, stored.ApprovalGroupID);
            Assert.NotNull(stored.TimecardVersionGUID);
            Assert.False(stored.IsDeleted);
        }

        [Fact]
        public async Task TimecardsBreakingTheCompanyRulesAreReturnedAsInvalidAndNotStored()
        {
            // With phases enabled, a card with no PhaseNo is one of the two rejected.
            _device.Company.IsPhaseEnabled = true;
            var db = await _device.OpenAsync();
            // Earn type 2 is seeded with flag "A"; the card that uses it while carrying 8 hours is
            // the other rejected one.
            await db.SaveAsync(new EarnCodes { ID = "ec-A", company_no = 1, earn_type_no = "    2", earn_type_flag = "A" });
            var timecards = await TimecardsBusiness.Factory(db);

            var noPhase = NewTimecard();
            var amountEarnCodeWithHours = NewTimecard();
            amountEarnCodeWithHours.PhaseNo = "         1";
            amountEarnCodeWithHours.EarnTypeNo = "    2";
            var valid = NewTimecard();
            valid.PhaseNo = "         1";

            // One batch of three: the two invalid cards come back in ErrorResult.InvalidObjects
            // and only the valid one is stored, so bad cards do not stop the rest.
            var result = await timecards.SaveTimecards(new List<Timecard> { noPhase, amountEarnCodeWithHours, valid }, false, false);

            Assert.Equal(2, result.ErrorResult.InvalidObjects.Count);
            var stored = Assert.Single(await db.GetAsync<Timecard>());
            Assert.Equal(valid.ID, stored.ID);
        }

        [Fact]
        public async Task ClockOutAcrossMidnightSplitsTheShiftAndAClosedTimecardCannotBeClockedOutAgain()
        {
            var db = await _device.OpenAsync();
            var timecards = await TimecardsBusiness.Factory(db);
            // Clocked in at 22:00 with zero hours; the stored row keeps 0 hours until clock-out.
            var clockIn = NewTimecard(hours: 0m);
            clockIn.StartTime = new DateTime(2026, 12, 7, 22, 0, 0);

            var clockedIn = (await timecards.ClockInTimecardsAsync(new[] { clockIn }, false)).SuccessResult.Single();
            Assert.Equal(0m, Assert.Single(await db.GetAsync<Timecard>()).Hours);

            // Clocking out at 02:30:45 the next day splits the shift at midnight. The first row
            // stops at 23:59, which is 119 minutes, or 1.983 hours stored as 1.98. The second row
            // runs from 00:00 to 02:30 with the seconds dropped, giving 2.5 hours, and is dated
            // the next day.
            var clockedOut = await timecards.ClockOutTimecardsAsync(new[] { clockedIn }, new DateTime(2026, 12, 8, 2, 30, 45));

            Assert.Equal(2, clockedOut.Count);
            var stored = (await db.GetAsync<Timecard>()).OrderBy(t => t.StartTime).ToList();
            Assert.Equal(new DateTime(2026, 12, 7, 23, 59, 0), stored[0].StopTime);
            Assert.Equal(1.98m, stored[0].Hours);
            Assert.Equal(new DateTime(2026, 12, 8, 0, 0, 0), stored[1].StartTime);
            Assert.Equal(new DateTime(2026, 12, 8, 2, 30, 0), stored[1].StopTime);
            Assert.Equal(2.5m, stored[1].Hours);
            Assert.Equal(new DateTime(2026, 12, 8), stored[1].TimecardDate);

            // Clocking out the already stopped first half throws, and so does a card with a fresh
            // ID that was never clocked in; neither call adds rows.
            await Assert.ThrowsAsync<InvalidOperationException>(() => timecards.ClockOutTimecardsAsync(new[] { stored[0] }, new DateTime(2026, 12, 8, 3, 0, 0)));
            var neverClockedIn = NewTimecard(hours: 0m);
            neverClockedIn.ID = Guid.NewGuid().ToString();
            await Assert.ThrowsAsync<InvalidOperationException>(() => timecards.ClockOutTimecardsAsync(new[] { neverClockedIn }, new DateTime(2026, 12, 8, 3, 0, 0)));
            Assert.Equal(2, (await db.GetAsync<Timecard>()).Count);
        }

        [Fact]
        public async Task ARoleWithoutTimeEntryCannotSaveOrClockIn()
        {
            // With both time entry and expense tracking off on the role, saving and clocking in
            // throw ForbiddenOperationException and nothing is written.
            _device.Role.IsTimecardEnabled = false;
            _device.Role.IsExpenseTrackingEnabled = false;
            var db = await _device.OpenAsync();
            var timecards = await TimecardsBusiness.Factory(db);

            await Assert.ThrowsAsync<ForbiddenOperationException>(() => timecards.SaveTimecards(new List<Timecard> { NewTimecard() }, false, false));
            await Assert.ThrowsAsync<ForbiddenOperationException>(() => timecards.ClockInTimecardsAsync(new[] { NewTimecard(0m) }, false));
            Assert.Empty(await db.GetAsync<Timecard>());
        }
    }
}
