/*
 * Holds one purchase order line. ItemExtendedCost is stored, and nothing here derives it from
 * quantity and unit cost.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Models
{
    public class SubmittedPOItem
    {
        public string ItemDescription { get; set; }
        public decimal ItemQuantity { get; set; }
        public string ItemUnitNo { get; set; }
        public decimal ItemUnitCost { get; set; }
        public decimal ItemExtendedCost { get; set; }
    }
}
