/*
 * Checks the extension methods that turn a cloud Timecard, TimecardLocation or Approval into
 * pending back-office records, plus the IsClockedInAndOut and SpansMultipleDays checks.
 * NewTimecard gives a fully clocked card with no phase, job-cost quantity or location, and each
 * test changes only the fields it studies. Missing values come out as defaults: the phase "1"
 * padded to width 10, zero quantity and pay rate, and approval status "A". A null location flag
 * gives "unknown" as its device type.
 */
using System;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.Part007
{
    /// <summary>
    /// A clocked-in-and-out timecard is posted to the back office as a pending timecard with its
    /// location; these are the conversions that posting goes through.
    /// </summary>
    public class TimecardConversionTests
    {
        /// <summary>
        /// Start and stop fall on the same day, so this card counts as clocked in and out and not
        /// spanning days; the fixed ID lets reference_id be compared.
        /// </summary>
        private static Timecard NewTimecard()
        {
            return new Timecard
            {
                ID = "6d7f0c3e-1b2a-4c5d-8e9f-0a1b2c3d4e5f",
                EmployeeNo = "100",
                JobNo = "J-1",
                CostCodeNo = "CC",
                EarnTypeNo = "REG",
                TimecardDate = new DateTime(2026, 3, 2),
                StartTime = new DateTime(2026, 3, 2, 7, 0, 0),
                StopTime = new DateTime(2026, 3, 2, 15, 30, 0),
                Hours = 8.5M,
                Amount = 12M,
                TCDescription = "framing"
            };
        }

        [Fact]
        public void PendingTimecard_FillsDefaultsAndTracesBackToTheCloudRow()
        {
            var timecard = NewTimecard();

            // The last argument is the user ID; the single user name fills both md_user and
            // edit_user, and the card's own ID becomes reference_id.
            var pending = timecard.ConvertToPendingTimecard(7, "jdoe", 42);

            Assert.Equal(7, pending.company_no);
            Assert.Equal("100", pending.employee_no);
            Assert.Equal("J-1", pending.job_no);
            // No phase picked: the back office gets the default phase, padded to width 10.
            Assert.Equal("         1", pending.phase_no);
            // Zero because JCQuantity was not set on the card; pay_rate is zero too.
            Assert.Equal(0.00M, pending.jc_quantity);
            Assert.Equal(8.5M, pending.hours);
            Assert.Equal(0.00M, pending.pay_rate);
            Assert.Equal("A", pending.approval_status);
            Assert.Equal(timecard.ID, pending.reference_id);
            Assert.Equal(timecard.TimecardDate, pending.dated);
            Assert.Equal(timecard.StartTime, pending.start_time_military);
            Assert.Equal(timecard.StopTime, pending.end_time);
            Assert.Equal("jdoe", pending.md_user);
            Assert.Equal("jdoe", pending.edit_user);
            Assert.Equal(42, pending.UserID);
            Assert.Null(pending.timecardLocation);
        }

        [Fact]
        public void PendingTimecard_KeepsAChosenPhaseAndQuantity()
        {
            var timecard = NewTimecard();
            timecard.PhaseNo = "        20";
            timecard.JCQuantity = 3.25M;

            // A null user ID is accepted, and a phase and quantity that are set pass through
            // unchanged.
            var pending = timecard.ConvertToPendingTimecard(7, "jdoe", null);

            Assert.Equal("        20", pending.phase_no);
            Assert.Equal(3.25M, pending.jc_quantity);
        }

        [Fact]
        public void PendingTimecard_CarriesTheLocationUnderTheSameCompany()
        {
            var timecard = NewTimecard();
            timecard.TimecardLocation = new TimecardLocation
            {
                ClockInLatitude = "40.7128",
                ClockInLongitude = "-74.0060",
                ClockInFlag = (int)TimecardLocationFlag.HighAccuracy,
                ClockOutFlag = (int)TimecardLocationFlag.Unavailable
            };

            // The location is converted under the pending card's company number, so both carry 7.
            var location = timecard.ConvertToPendingTimecard(7, "jdoe", 42).timecardLocation;

            Assert.NotNull(location);
            Assert.Equal(7, location.CompanyNo);
            Assert.Equal("A", location.RecordStatus);
            Assert.Equal("40.7128", location.ClockInLatitude);
            Assert.Equal("-74.0060", location.ClockInLongitude);
            // The device type is the flag's enum name as text; coordinates left null stay null.
            Assert.Equal("HighAccuracy", location.ClockInDeviceType);
            Assert.Null(location.ClockOutLatitude);
            Assert.Equal("Unavailable", location.ClockOutDeviceType);
        }

        [Fact]
        public void TimecardLocation_NamesTheFlagAsDeviceType()
        {
            var location = new TimecardLocation
            {
                ClockInFlag = null,
                ClockOutLatitude = "1.5",
                ClockOutLongitude = "2.5",
                ClockOutFlag = (int)TimecardLocationFlag.Auto
            };

            // Called directly with company 3; the null ClockInFlag gives "unknown".
            var cas = location.ConvertToCasTimecardLocation(3);

            Assert.Equal("unknown", cas.ClockInDeviceType);
            Assert.Equal("Auto", cas.ClockOutDeviceType);
            Assert.Equal("1.5", cas.ClockOutLatitude);
            Assert.Equal("2.5", cas.ClockOutLongitude);

            // A number that names no flag gives no device type.
            location.ClockInFlag = 99;
            // 99 names no TimecardLocationFlag member, so the device type is null, unlike the
            // "unknown" a null flag gives.
            Assert.Null(location.ConvertToCasTimecardLocation(3).ClockInDeviceType);
        }

        [Fact]
        public void Approval_PostsForTheSubmitterWithTheApproverAsEditor()
        {
            var approval = new Approval
            {
                EmployeeNo = "100",
                JobNo = "J-1",
                TimecardTime = new DateTime(2026, 3, 2),
                Hours = 4M,
                UserName = "jdoe",
                UserID = 42,
                ReferenceID = "ref-1",
                TimecardLocation = new TimecardLocation { ClockInFlag = (int)TimecardLocationFlag.LowAccuracy }
            };

            // An approval carries its own submitter, so md_user keeps that name and only the name
            // passed in goes to edit_user; the location gets the same company number and an unset
            // ClockOutFlag gives "unknown".
            var pending = approval.ConvertToPendingTimecard(7, "boss");

            Assert.Equal("jdoe", pending.md_user);
            Assert.Equal("boss", pending.edit_user);
            Assert.Equal("         1", pending.phase_no);
            Assert.Equal("A", pending.approval_status);
            Assert.Equal(approval.TimecardTime, pending.dated);
            Assert.Equal("ref-1", pending.reference_id);
            Assert.Equal(42, pending.UserID);
            Assert.Equal("LowAccuracy", pending.timecardLocation.ClockInDeviceType);
            Assert.Equal("unknown", pending.timecardLocation.ClockOutDeviceType);
            Assert.Equal(7, pending.timecardLocation.CompanyNo);
        }

        [Fact]
        public void ClockedInAndOut_AndSpanningDays()
        {
            var timecard = NewTimecard();
            Assert.True(timecard.IsClockedInAndOut());
            Assert.False(timecard.SpansMultipleDays());

            timecard.StartTime = new DateTime(2026, 3, 2, 23, 0, 0);
            timecard.StopTime = new DateTime(2026, 3, 3, 1, 0, 0);
            // Spanning follows the calendar date: 23:00 to 01:00 crosses midnight though it lasts
            // two hours.
            Assert.True(timecard.SpansMultipleDays());

            // With no stop time the card is no longer clocked in and out.
            timecard.StopTime = null;
            Assert.False(timecard.IsClockedInAndOut());
        }
    }
}
