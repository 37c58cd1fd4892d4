/*
 * Per-company control row holding a PhaseFlag string, with PascalCase property names.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    public class ControlJc:CasSyncTable
    {
        public int CompanyNo { get; set; }
        public string PhaseFlag { get; set; }
    }
}
