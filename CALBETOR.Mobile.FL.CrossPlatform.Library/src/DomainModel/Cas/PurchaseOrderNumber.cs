/*
 * Adds a string ID, without SQLite attributes, to inherited purchase order number data.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class PurchaseOrderNumber : Domain.Library.Cas.PurchaseOrderNumber
    {
        public string ID { get; set; }
    }
}
