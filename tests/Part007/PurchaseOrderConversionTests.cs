/*
 * Converts one PurchaseOrderHeader with a single item into its pending back-office form and checks
 * it field by field. The header's values are copied to the pending header. The order number, job,
 * date and vendor are copied down onto each item, and the user name and ID passed in stamp the
 * item. A null item list gives a null pending item list, not an empty one.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;
using Xunit;

namespace CALBETOR.Tests.Part007
{
    /// <summary>
    /// A purchase order is posted to the back office as a pending header with its items.
    /// </summary>
    public class PurchaseOrderConversionTests
    {
        [Fact]
        public void PendingPurchaseOrder_ItemsTakeTheHeadersOrderJobDateAndVendor()
        {
            var header = new PurchaseOrderHeader
            {
                PurchaseOrderNumber = "PO-9",
                PurchaseOrderDate = new DateTime(2026, 3, 2),
                VendorNo = "V1",
                JobNo = "J-1",
                Amount = 150M,
                Description = "lumber",
                Format = "D",
                PurchaseOrderNumberChanged = "N",
                PurchaseOrderItems = new List<PurchaseOrderItem>
                {
                    new PurchaseOrderItem { ItemNo = "2X4", ItemDescription = "stud", Quantity = 10M, UnitNo = "EA", UnitCost = 15M }
                }
            };

            // The arguments are company number, user name and user ID: the company goes on the
            // header, the user name and ID on the item.
            var pending = header.ConvertToPendingPurchaseOrderHeader(7, "jdoe", 42);

            Assert.Equal(7, pending.company_no);
            Assert.Equal("PO-9", pending.po_no);
            Assert.Equal("V1", pending.vendor_no);
            Assert.Equal(150M, pending.amount);
            Assert.Equal("lumber", pending.po_description);
            Assert.Equal("D", pending.po_format);
            // Record status comes out as "A" on both header and item, though the input never sets
            // it.
            Assert.Equal("A", pending.record_status);
            Assert.Equal("N", pending.po_no_changed);

            var item = Assert.Single(pending.PendingPurchaseOrderItems);
            Assert.Equal("PO-9", item.po_no);
            Assert.Equal("J-1", item.job_no);
            Assert.Equal(header.PurchaseOrderDate, item.date);
            Assert.Equal("V1", item.vendor_no);
            Assert.Equal("2X4", item.item_no);
            Assert.Equal("stud", item.description);
            Assert.Equal(10M, item.quantity);
            Assert.Equal("EA", item.unit_no);
            Assert.Equal(15M, item.unit_cost);
            Assert.Equal("jdoe", item.md_user);
            Assert.Equal(42, item.UserID);
            Assert.Equal("A", item.record_status);

            header.PurchaseOrderItems = null;
            Assert.Null(header.ConvertToPendingPurchaseOrderHeader(7, "jdoe", 42).PendingPurchaseOrderItems);
        }
    }
}
