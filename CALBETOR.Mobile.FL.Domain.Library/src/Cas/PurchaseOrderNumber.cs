/*
 * Holds three strings: FinalNextPurchaseOrderNumber, a LengthError text and
 * PurchaseOrderNumberChanged.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class PurchaseOrderNumber
    {
        public string FinalNextPurchaseOrderNumber { get; set; }
        public string LengthError { get; set; }
        public string PurchaseOrderNumberChanged { get; set; }
    }
}
