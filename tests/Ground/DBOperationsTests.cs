/*
 * Tests DBOperations against a real SQLite file. Each test first creates its tables, then saves
 * records through one overload of SaveAsync, Delete or GuidLookup and reads them back through
 * GetAsync. A null filter passed to GetAsync returns every row, so the tests use it to see exactly
 * what is stored. The tests rely on the rule that a save under an ID that already exists replaces
 * that row. The third test shows that the list and single-record saves both route an offline GUID
 * through the GuidLookup table, unless skipGuidLookup is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using Xunit;

namespace CALBETOR.Tests.Ground
{
    /// <summary>
    /// DBOperations on a real SQLite file: what is saved can be found again, deletes are soft or
    /// permanent as asked, and offline GUIDs resolve to the IDs the server assigned.
    /// </summary>
    [Collection("SQLite")]
    public class DBOperationsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own empty file,
        /// and Dispose removes it.
        /// </summary>
        private readonly TempDatabase _database = new TempDatabase();
        private IDBOperations Db => _database.Db;

        public void Dispose() => _database.Dispose();

        private async Task CreateTablesAsync()
        {
            // Tables must exist before any save or get on them.
            await Db.CreateTableAsync<Clients>();
            // GuidLookup is created here because the third test saves lookup rows and resolves IDs
            // through it.
            await Db.CreateTableAsync<GuidLookup>();
        }

        [Fact]
        public async Task SavedRecordsAreFoundByIdAndByFilter()
        {
            await CreateTablesAsync();

            var single = await Db.SaveAsync(new Clients { ClientRowID = 1, ClientID = "C1", Name = "First" });
            // An empty ID counts as no ID, so the second record gets a GUID, which the check below
            // confirms. "17" is kept as given.
            var list = await Db.SaveAsync(new List<Clients>
            {
                new Clients { ID = "", ClientRowID = 2, ClientID = "C2", Name = "Second" },
                new Clients { ID = "17", ClientRowID = 3, ClientID = "C3", Name = "Third" },
            });

            // Records saved without an ID get a new GUID, ones with a server ID keep it.
            Assert.True(Guid.TryParse(single.ID, out _));
            Assert.True(Guid.TryParse(list.Single(c => c.ClientRowID == 2).ID, out _));
            Assert.Equal("Third", (await Db.GetAsync<Clients>("17")).Name);
            Assert.Equal("First", (await Db.GetAsync<Clients>(single.ID)).Name);
            // An unknown ID gives null instead of throwing.
            Assert.Null(await Db.GetAsync<Clients>("404"));

            // Saving again under the same ID replaces the row.
            single.Name = "First, renamed";
            await Db.SaveAsync(single);
            // Three rows remain after the second save of single, so that save replaced its row
            // rather than inserting a new one.
            Assert.Equal(3, (await Db.GetAsync<Clients>(null)).Count);
            Assert.Equal("First, renamed", (await Db.GetAsync<Clients>(single.ID)).Name);

            // Filters built the way the business classes build them are run by SQLite.
            var filter = PredicateBuilder.True<Clients>()
                .And(c => c.ClientRowID > 1)
                .And(PredicateBuilder.Create<Clients>(c => c.ClientID == "C2").Or(c => c.ClientID == "C3"));
            // The filter reads (ClientRowID > 1) AND (C2 OR C3). Row 1 fails the first clause, and
            // rows 2 and 3 pass both, so the result is C2, C3.
            var found = await Db.GetAsync(filter);
            Assert.Equal(new[] { "C2", "C3" }, found.Select(c => c.ClientID).OrderBy(id => id));
        }

        [Fact]
        public async Task DeleteIsSoftAndPermanentDeleteRemovesRows()
        {
            await CreateTablesAsync();
            // The IDs are given, so they are kept, which lets each delete below target a known
            // row.
            var saved = await Db.SaveAsync(new List<Clients>
            {
                new Clients { ID = "1", Name = "A" },
                new Clients { ID = "2", Name = "B" },
                new Clients { ID = "3", Name = "C" },
                new Clients { ID = "4", Name = "D" },
            });

            // Delete on one record and DeleteAsync on a list are both soft: the row stays with
            // IsDeleted set.
            await Db.Delete(saved.Single(c => c.ID == "1"));
            await Db.DeleteAsync(saved.Where(c => c.ID == "2").ToList());
            // PermanentDeleteAsync on an entity removes only that row.
            await Db.PermanentDeleteAsync(saved.Single(c => c.ID == "3"));

            var rows = await Db.GetAsync<Clients>(null);
            Assert.Equal(new[] { "1", "2", "4" }, rows.Select(c => c.ID).OrderBy(id => id));
            Assert.True(rows.Single(c => c.ID == "1").IsDeleted);
            Assert.True(rows.Single(c => c.ID == "2").IsDeleted);
            Assert.False(rows.Single(c => c.ID == "4").IsDeleted);

            // The overload with no argument empties the whole table, including the soft-deleted
            // rows 1 and 2.
            await Db.PermanentDeleteAsync<Clients>();
            Assert.Empty(await Db.GetAsync<Clients>(null));
        }

        [Fact]
        public async Task OfflineGuidsResolveToServerIds()
        {
            await CreateTablesAsync();
            var offlineId = Guid.NewGuid().ToString();
            // unknownId has no lookup row, so it shows the fall-through case.
            var unknownId = Guid.NewGuid().ToString();
            await Db.SaveAsync(new List<GuidLookup> { new GuidLookup { ID = offlineId, ServerID = "900" } }, true);

            Assert.Equal("900", await Db.GuidLookup(offlineId));
            // An unmapped ID comes back unchanged instead of null.
            Assert.Equal(unknownId, await Db.GuidLookup(unknownId));
            // The list form keeps the input order and maps each entry on its own. "5" has no
            // lookup row and passes through as it is.
            Assert.Equal(new List<string> { "900", unknownId, "5" }, await Db.GuidLookup(new List<string> { offlineId, unknownId, "5" }));

            // A record edited under its offline GUID is saved over the row the sync wrote under
            // the server ID, unless the lookup is skipped.
            await Db.SaveAsync(new Clients { ID = "900", Name = "From server" });
            // The save is redirected to the server ID, and the returned entity carries "900", not
            // the GUID.
            var edited = await Db.SaveAsync(new Clients { ID = offlineId, Name = "Edited offline" });
            Assert.Equal("900", edited.ID);
            // The list overload resolves the GUID too, so this overwrites row 900 again.
            await Db.SaveAsync(new List<Clients> { new Clients { ID = offlineId, Name = "Edited in a list" } });
            await Db.SaveAsync(new Clients { ID = offlineId, Name = "Kept as GUID" }, skipGuidLookup: true);

            var rows = await Db.GetAsync<Clients>(null);
            // Only the save with skipGuidLookup added a second row. The other two landed on 900.
            Assert.Equal(new[] { "900", offlineId }.OrderBy(id => id), rows.Select(c => c.ID).OrderBy(id => id));
            Assert.Equal("Edited in a list", rows.Single(c => c.ID == "900").Name);
        }
    }
}
