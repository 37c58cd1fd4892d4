/*
 * Stores a role's filters for employees, equipment, jobs and expense categories, each as a method
 * code paired with a list string.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class RoleFilter : CloudSyncTable, IBaseTable
    {
        public int RoleID { get; set; }
        /// <summary>
        /// This is an int, while the other three method codes are bytes, so assigning this value to
        /// one of them needs a cast.
        /// </summary>
        public int EmployeeFilterMethod { get; set; }
        public string EmployeeFilterList { get; set; }
        public byte EqFilterMethod { get; set; }
        public string EqFilterList { get; set; }
        public byte JobFilterMethod { get; set; }
        public string JobFilterList { get; set; }
        public byte ExpenseCategoryFilterMethod { get; set; }
        public string ExpenseCategoryFilterList { get; set; }
    }
}
