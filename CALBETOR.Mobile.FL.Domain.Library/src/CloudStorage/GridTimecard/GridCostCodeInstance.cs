/*
 * Tracks one cost code entry of a grid timecard and whether it has been deleted.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridCostCodeInstance
    {
        public string Id { get; set; }
        public string OrigionalId { get; set; }
        public string CostCodeNo { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// True only when Id parses as an int: "42" gives true, while "a1b" or null gives false.
        /// </summary>
        public bool IsInCloudStorage => int.TryParse(Id, out int i);
    }
}
