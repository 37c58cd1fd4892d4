/*
 * Sync table row with a description and a nested enum of the three expense category kinds.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ExpenseCategoryType : CloudSyncTable, IBaseTable
    {
        public string Description { get; set; }
        /// <summary>
        /// Numbering starts at 1, so default(Value), which is 0, names no member.
        /// </summary>
        public enum Value
        {
            Mileage = 1,
            FixedRate = 2,
            VariableAmount = 3
        }
    }
}
