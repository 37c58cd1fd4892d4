/*
 * Empty subclass of BaseTable that CasSyncTable builds on.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;

namespace CALBETOR.Mobile.Common.Domain.Library.Sync
{
    public class CasBaseTable : BaseTable, IBaseTable
    {
    }
}
