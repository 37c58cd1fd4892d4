/*
 * Tracks one earn code entry of a grid timecard and whether it has been deleted.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridEarnCodeInstance
    {
        public string Id { get; set; }
        public string OrigionalId { get; set; }
        public string EarnCodeNo { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// True only when Id parses as an int: "7" gives true, while "x7" or null gives false.
        /// </summary>
        public bool IsInCloudStorage => int.TryParse(Id, out int i);
    }
}
