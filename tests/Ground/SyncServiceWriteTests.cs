/*
 * Tests how SyncService writes a server answer into the local Clients table for each sync type.
 * Each test seeds one SyncConfiguration row and some local rows. It takes the request from
 * GetSyncCollectionAsync, sometimes edits rows after that, and then passes a hand-built response
 * to WriteSyncResponseAsync. The request must be taken before the write, because the write is
 * given it. The tests read the table and LastSynced afterward: LastSynced holds ServerSyncDate
 * only if the response was applied. The Theory test instead runs StartSync against a closed port
 * to make the push fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using Xunit;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using GuidLookup = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.GuidLookup;
using SyncConfiguration = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.SyncConfiguration;

namespace CALBETOR.Tests.Ground
{
    /// <summary>
    /// How SyncService writes a server answer into the local table for each sync type. The
    /// request is built by SyncService itself from the local rows, as a sync does.
    /// </summary>
    [Collection("SQLite")]
    public class SyncServiceWriteTests : IDisposable
    {
        /// <summary>
        /// It is later than PreviousSyncDate, so a changed LastSynced shows which date the write
        /// stored.
        /// </summary>
        private static readonly DateTime ServerSyncDate = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime PreviousSyncDate = new DateTime(2026, 11, 1, 8, 0, 0, DateTimeKind.Utc);

        private readonly TempDatabase _database = new TempDatabase();
        /// <summary>
        /// This is passed to every write as the sync start time, and Row dates rows either before
        /// or after it.
        /// </summary>
        private readonly DateTime _startSyncTime = DateTime.UtcNow;
        private IDBOperations Db => _database.Db;

        public void Dispose() => _database.Dispose();

        /// <summary>
        /// Without a base URL, these write tests never reach the network and only call the write
        /// methods directly.
        /// </summary>
        private async Task<SyncService<Clients>> SyncServiceFor(SyncType syncType, bool isHardDelete, params Clients[] localRows) =>
            await SyncServiceFor(syncType, isHardDelete, null, localRows);

        private async Task<SyncService<Clients>> SyncServiceFor(SyncType syncType, bool isHardDelete, string baseApiUrl, params Clients[] localRows)
        {
            await Db.CreateTableAsync<SyncConfiguration>();
            await Db.CreateTableAsync<GuidLookup>();
            await Db.CreateTableAsync<Clients>();
            // The config row is tied to Clients through TableName. LastSynced starts at
            // PreviousSyncDate so that a write shows up as a change.
            await Db.SaveAsync(new SyncConfiguration
            {
                ID = "clients-config",
                TableName = nameof(Clients),
                SyncType = (int)syncType,
                IsHardDelete = isHardDelete,
                LastSynced = PreviousSyncDate
            });
            if (localRows.Length > 0)
            {
                await Db.SaveAsync(localRows.ToList());
            }
            // The routes matter only to StartSync, which only the failing-push Theory calls.
            return new SyncService<Clients>(Db, null, baseApiUrl) { ApiPostRoute = "Clients/Push", ApiGetRoute = "Clients/Get" };
        }

        private Clients Row(string id, string name, bool isSynced, bool editedDuringSync = false, bool isDeleted = false)
        {
            return new Clients
            {
                ID = id,
                Name = name,
                IsSynced = isSynced,
                IsDeleted = isDeleted,
                UpdateDate = editedDuringSync ? _startSyncTime.AddSeconds(1) : _startSyncTime.AddMinutes(-5)
            };
        }

        private static SyncCollection<Clients> Response(params Clients[] rows)
        {
            return new SyncCollection<Clients> { LastSyncDate = ServerSyncDate, Data = rows.ToList() };
        }

        private async Task<Dictionary<string, Clients>> LocalRowsAsync()
        {
            // ToDictionary throws on a duplicate ID, so two rows under one ID would fail the test
            // here.
            return (await Db.GetAsync<Clients>(null)).ToDictionary(c => c.ID);
        }

        private async Task<DateTime> LastSyncedAsync()
        {
            // Single checks that writes never add a second config row.
            return (await Db.GetAsync<SyncConfiguration>(null)).Single().LastSynced;
        }

        [Fact]
        public async Task PulledRowsAreUpsertedAndHardDeletesRemoved()
        {
            var sync = await SyncServiceFor(SyncType.PullAndUpdate, isHardDelete: true,
                Row("1", "Old name", isSynced: true), Row("3", "Removed on server", isSynced: true));
            var request = await sync.GetSyncCollectionAsync();

            // The response updates row 1, adds row 2 and marks row 3 deleted. With hard delete on,
            // row 3 is removed instead of being flagged.
            await sync.WriteSyncResponseAsync(_startSyncTime, Response(
                Row("1", "New name", isSynced: true),
                Row("2", "Added on server", isSynced: true),
                Row("3", "Removed on server", isSynced: true, isDeleted: true)), request);

            var rows = await LocalRowsAsync();
            Assert.Equal(new[] { "1", "2" }, rows.Keys.OrderBy(id => id));
            Assert.Equal("New name", rows["1"].Name);
            Assert.Equal("Added on server", rows["2"].Name);
            Assert.Equal(ServerSyncDate, await LastSyncedAsync());
        }

        [Fact]
        public async Task PushedRowsAreDeletedExceptOnesEditedDuringSync()
        {
            var sync = await SyncServiceFor(SyncType.PushAndDelete, isHardDelete: false,
                Row("10", "Pushed", isSynced: false), Row("11", "Pushed, then edited", isSynced: false), Row("12", "Already synced", isSynced: true));
            var request = await sync.GetSyncCollectionAsync();
            // Only the unsynced rows are pushed, and the already synced row 12 is left out.
            Assert.Equal(new[] { "10", "11" }, request.Data.Select(c => c.ID).OrderBy(id => id));

            // This edit lands after the request was built but before the response arrives.
            await Db.SaveAsync(Row("11", "Edited while the push was under way", isSynced: false, editedDuringSync: true));
            // Row 10 is deleted after its push. Row 11's UpdateDate is after the sync start, so it
            // survives with its edit. Row 12 was never pushed and stays.
            await sync.WriteSyncResponseAsync(_startSyncTime, Response(Row("10", "Pushed", true), Row("11", "Pushed, then edited", true)), request);

            var rows = await LocalRowsAsync();
            Assert.Equal(new[] { "11", "12" }, rows.Keys.OrderBy(id => id));
            Assert.False(rows["11"].IsSynced);
            Assert.Equal("Edited while the push was under way", rows["11"].Name);
        }

        [Fact]
        public async Task PushAndKeepMarksPushedRowsSynced()
        {
            var sync = await SyncServiceFor(SyncType.PushAndKeep, isHardDelete: false,
                Row("20", "Pushed", isSynced: false), Row("21", "Pushed, then edited", isSynced: false));
            var request = await sync.GetSyncCollectionAsync();

            await Db.SaveAsync(Row("21", "Edited while the push was under way", isSynced: false, editedDuringSync: true));
            // The response lists only row 20. Row 20 is kept, marked synced and re-dated to at
            // least the start time. Row 21, edited during the sync, stays unsynced.
            await sync.WriteSyncResponseAsync(_startSyncTime, Response(Row("20", "Pushed", true)), request);

            var rows = await LocalRowsAsync();
            Assert.Equal(new[] { "20", "21" }, rows.Keys.OrderBy(id => id));
            Assert.True(rows["20"].IsSynced);
            Assert.False(rows["20"].IsDeleted);
            Assert.True(rows["20"].UpdateDate >= _startSyncTime);
            Assert.False(rows["21"].IsSynced);
            Assert.Equal(ServerSyncDate, await LastSyncedAsync());
        }

        [Fact]
        public async Task PullAndRefreshReplacesTheTable()
        {
            var sync = await SyncServiceFor(SyncType.PullAndRefresh, isHardDelete: false,
                Row("30", "Local only", isSynced: true), Row("31", "Old copy", isSynced: true));
            var request = await sync.GetSyncCollectionAsync();

            // Row 30 is missing from the response and is removed, so the table ends up equal to
            // the response.
            await sync.WriteSyncResponseAsync(_startSyncTime, Response(Row("31", "Server copy", true), Row("32", "Server only", true)), request);

            var rows = await LocalRowsAsync();
            Assert.Equal(new[] { "31", "32" }, rows.Keys.OrderBy(id => id));
            Assert.Equal("Server copy", rows["31"].Name);
        }

        [Fact]
        public async Task SyncErrorWritesNothing()
        {
            var sync = await SyncServiceFor(SyncType.PushAndPull, isHardDelete: true, Row("40", "Pushed", isSynced: false));
            var request = await sync.GetSyncCollectionAsync();
            var response = Response(Row("41", "Server row", true));
            // With SyncError set, the write changes nothing: row 40 stays unsynced, row 41 is not
            // added and LastSynced keeps its old date.
            response.SyncError = true;

            await sync.WriteSyncResponseAsync(_startSyncTime, response, request);

            var rows = await LocalRowsAsync();
            Assert.Equal(new[] { "40" }, rows.Keys);
            Assert.False(rows["40"].IsSynced);
            Assert.Equal(PreviousSyncDate, await LastSyncedAsync());
        }
    
        [Theory]
        [InlineData(SyncType.PushAndDelete)]
        [InlineData(SyncType.PushAndPull)]
        [InlineData(SyncType.PushAndPullRefresh)]
        [InlineData(SyncType.PushAndKeep)]
        public async Task APushThatFailsKeepsTheRowsUnsyncedAndIsReported(SyncType syncType)
        {
            // Nothing listens on the server's port, so the push fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port. Stopping the listener leaves the port
            // closed, so connecting to it is refused.
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var sync = await SyncServiceFor(syncType, isHardDelete: true, url, Row("60", "Not on the server yet", isSynced: false));

            // Any exception type passes. The test only requires that the failure reaches the
            // caller.
            await Assert.ThrowsAnyAsync<Exception>(() => sync.StartSync());

            var rows = await LocalRowsAsync();
            // For all four push types, including PushAndDelete, the row stays and is not marked
            // synced.
            Assert.Equal(new[] { "60" }, rows.Keys);
            Assert.False(rows["60"].IsSynced);
        }

        [Fact]
        public async Task AServerRowForALocalIdEditedDuringSyncKeepsTheEditsUnderTheServerId()
        {
            var sync = await SyncServiceFor(SyncType.PushAndPull, isHardDelete: true, Row("local-1", "Pushed", isSynced: false));
            var request = await sync.GetSyncCollectionAsync();
            // The lookup is written after the request, as if the server had assigned 70 to
            // local-1.
            await Db.SaveAsync(new GuidLookup { ID = "local-1", ServerID = "70" });

            await Db.SaveAsync(Row("local-1", "Edited while the push was under way", isSynced: false, editedDuringSync: true));
            // This uses the lookup-aware write method instead of WriteSyncResponseAsync.
            await sync.WriteSyncResponseAsyncGuidLookup(_startSyncTime, Response(Row("70", "Pushed", true)), request);

            var rows = await LocalRowsAsync();
            // The local-1 row is gone, and its in-sync edit now lives under 70, still unsynced.
            Assert.Equal(new[] { "70" }, rows.Keys);
            Assert.Equal("Edited while the push was under way", rows["70"].Name);
            Assert.False(rows["70"].IsSynced);
        }
    }
}
