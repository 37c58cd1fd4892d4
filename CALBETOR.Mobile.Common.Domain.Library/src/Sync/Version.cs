/*
 * CasSyncTable record holding a build number, version string and schema number.
 */
namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class Version : CasSyncTable
    {
        public int BuildNo { get; set; }

        public string VersionNo { get; set; }

        public int SchemaNumber { get; set; }
    }
}
