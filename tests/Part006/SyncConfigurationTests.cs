/*
 * Seeds one time card, an unsynced job and an unsynced log row in a fresh device database. It then
 * asks SyncTriggers what each table would send, and feeds fake server answers back through
 * WriteSyncResponseAsync. The time card is in the outgoing collection while the unsynced job is
 * not. A role-setting answer leaves only the server's row. An empty log answer keeps the sent log
 * row and marks it synced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Xunit;
using LogData = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.LogData;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// The sync type InitializeDatabase seeds for each table decides what SyncTriggers sends and
    /// what a server answer does to the local rows.
    /// </summary>
    [Collection(Part006Collection.Name)]
    public class SyncConfigurationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test opens its own device database,
        /// released in Dispose.
        /// </summary>
        private readonly Part006Database _device = new Part006Database();

        public void Dispose() => _device.Dispose();

        [Fact]
        public async Task FieldRecordsArePushedAccountingRecordsOnlyPulledSettingsReplacedAndLogsKept()
        {
            var db = await _device.OpenAsync();
            var timecards = await TimecardsBusiness.Factory(db);
            await timecards.SaveTimecards(new List<Timecard>
            {
                new Timecard { EmployeeNo = Part006Database.EmployeeNo, JobNo = "      2001", CostCodeNo = "       100", EarnTypeNo = "    1", Hours = 8, TimecardDate = new DateTime(2026, 12, 7), TimecardType = 1 }
            }, false, false);
            // Saved directly with IsSynced false, so the empty Jobs collection checked below shows
            // jobs are not sent even when they are unsynced.
            await db.SaveAsync(new Jobs { ID = "job-2001", job_no = "      2001", IsSynced = false });
            await db.SaveAsync(new LogData { ID = "log-1", Message = "Sync started", IsSynced = false });
            var triggers = new SyncTriggers(db);
            // Taken once before any answer is written, and used both as the sync start time and as
            // the LastSyncDate of each fake server answer.
            var startSyncTime = DateTime.UtcNow;

            Assert.Single((await triggers.Timecard.GetSyncCollectionAsync()).Data);
            // Data can be null for a table that has nothing to send, so it falls back to an empty
            // list before Assert.Empty.
            Assert.Empty((await triggers.Jobs.GetSyncCollectionAsync()).Data ?? new List<Jobs>());

            var roleRequest = await triggers.RoleSetting.GetSyncCollectionAsync();
            var serverRole = new RoleSetting { ID = "role-from-server", RoleID = Part006Database.RoleId, IsTimecardEnabled = true };
            // The request from GetSyncCollectionAsync is handed back with the answer; the check
            // after it shows the seeded role setting gone and only the server's row left.
            await triggers.RoleSetting.WriteSyncResponseAsync(startSyncTime,
                new SyncCollection<RoleSetting> { LastSyncDate = startSyncTime, Data = new List<RoleSetting> { serverRole } }, roleRequest);
            Assert.Equal(new[] { "role-from-server" }, (await db.GetAsync<RoleSetting>()).Select(r => r.ID));

            var logRequest = await triggers.LogData.GetSyncCollectionAsync();
            Assert.Single(logRequest.Data);
            // An empty answer for logs does not clear the table: the row just sent stays and is
            // flipped to synced.
            await triggers.LogData.WriteSyncResponseAsync(startSyncTime,
                new SyncCollection<LogData> { LastSyncDate = startSyncTime, Data = new List<LogData>() }, logRequest);
            var keptLog = Assert.Single(await db.GetAsync<LogData>());
            Assert.True(keptLog.IsSynced);
        }
    }
}
