/*
 * Holds separate transaction results for employee group rows and their member rows, and each is
 * created empty so neither starts null.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
	public class EmployeeGroupTransactionResult
	{
        public MultiTransactionResult<EmployeeGroup> EmployeeGroupResult { get; set; } = new MultiTransactionResult<EmployeeGroup>();
        public MultiTransactionResult<EmployeeGroupMember> EmployeeGroupMemberResult { get; set; } = new MultiTransactionResult<EmployeeGroupMember>();
    }
}
