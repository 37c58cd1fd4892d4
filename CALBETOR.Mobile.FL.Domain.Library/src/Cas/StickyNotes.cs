using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class StickyNotes : CasSyncTable
    {
        /// <summary>
        /// Sticky note rows of a company, carried in the sync payload only.
        /// </summary>
        public int company_no { get; set; }
    }
}
