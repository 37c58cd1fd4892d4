/*
 * Saves material transfers through MaterialBusiness.Factory on a fresh device database, with the
 * signed-in user and company that Part006Database stores. A valid transfer comes back in
 * SuccessResult, and its header and items are stored with the user's name. Each item is linked to
 * the header by MaterialHeaderRecordID. Each bad transfer comes back with one invalid object, and
 * none of its header or items reaches the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.Part006
{
    /// <summary>
    /// Material transfers saved through MaterialBusiness.Factory: MaterialValidator checks the
    /// header and, item by item, MaterialItemValidator; only a valid transfer is stored.
    /// </summary>
    [Collection(Part006Collection.Name)]
    public class MaterialJobTests : IDisposable
    {
        private readonly Part006Database _device = new Part006Database();

        public void Dispose() => _device.Dispose();

        /// <summary>
        /// The default item number is padded to 16 characters ("ITM01" plus 11 spaces).
        /// </summary>
        private static MaterialItem NewItem(string itemNo = "           ITM01") => new MaterialItem
        {
            ItemNo = itemNo,
            UnitNo = "   EA",
            Quantity = 4
        };

        /// <summary>
        /// This is a warehouse transfer (category W, from "   W1") to job 2001, cost code 100, with
        /// no phase.
        /// </summary>
        private static MaterialHeader NewTransfer(params MaterialItem[] items) => new MaterialHeader
        {
            CategoryNo = "W",
            FromNo = "   W1",
            JobNo = "      2001",
            ToCostCodeNo = "       100",
            MaterialDate = new DateTime(2026, 12, 7),
            MaterialItems = items.ToList()
        };

        [Fact]
        public async Task AValidTransferIsStoredWithItsItemsUnderTheHeader()
        {
            var db = await _device.OpenAsync();
            var materials = await MaterialBusiness.Factory(db);

            var result = await materials.SaveMaterialAsync(NewTransfer(NewItem(), NewItem("           ITM02")), false);

            var header = Assert.Single(result.SuccessResult);
            var storedHeader = Assert.Single(await db.GetAsync<MaterialHeader>());
            Assert.Equal(header.ID, storedHeader.ID);
            // UserNo is filled from the signed-in user, not from the transfer, which leaves it
            // unset.
            Assert.Equal(Part006Database.UserName, storedHeader.UserNo);
            var storedItems = await db.GetAsync<MaterialItem>();
            Assert.Equal(2, storedItems.Count);
            // Both items point to the stored header's ID and carry the user's name.
            Assert.All(storedItems, i => Assert.Equal(header.ID, i.MaterialHeaderRecordID));
            Assert.All(storedItems, i => Assert.Equal(Part006Database.UserName, i.UserName));
        }

        [Fact]
        public async Task ATransferWithABadItemOrHeaderIsRejectedAndNothingIsStored()
        {
            var db = await _device.OpenAsync();
            var materials = await MaterialBusiness.Factory(db);

            // The second item number is "ITM02" without padding, 5 characters instead of 16.
            var shortItemNo = NewTransfer(NewItem(), NewItem("ITM02"));
            var noItems = NewTransfer();
            var vendorWithWarehouseNo = NewTransfer(NewItem());
            // A vendor category with the warehouse-style FromNo "   W1".
            vendorWithWarehouseNo.CategoryNo = "V";
            var phaseWhilePhasesAreOff = NewTransfer(NewItem());
            // A phase is set while Part006Database.Company leaves IsPhaseEnabled at false.
            phaseWhilePhasesAreOff.ToPhaseNo = "         1";

            foreach (var transfer in new[] { shortItemNo, noItems, vendorWithWarehouseNo, phaseWhilePhasesAreOff })
            {
                var result = await materials.SaveMaterialAsync(transfer, false);
                Assert.Empty(result.SuccessResult);
                // Each rejected transfer reports exactly one invalid object and nothing in
                // SuccessResult.
                Assert.Single(result.ErrorResult.InvalidObjects);
            }

            // Nothing from any of the four rejected transfers is stored, neither headers nor
            // items.
            Assert.Empty(await db.GetAsync<MaterialHeader>());
            Assert.Empty(await db.GetAsync<MaterialItem>());
        }
    }
}
