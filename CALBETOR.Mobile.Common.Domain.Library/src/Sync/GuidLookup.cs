/*
 * Record pairing its inherited ID with a separate ServerID string.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class GuidLookup : BaseTable
    {
        public string ServerID { get; set; }
    }
}
