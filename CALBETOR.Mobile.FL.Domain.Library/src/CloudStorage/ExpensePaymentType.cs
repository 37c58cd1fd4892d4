/*
 * Sync table row that carries only a description, on top of CloudSyncTable and IBaseTable.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ExpensePaymentType : CloudSyncTable, IBaseTable
    {
        public string Description { get; set; }
    }
}
