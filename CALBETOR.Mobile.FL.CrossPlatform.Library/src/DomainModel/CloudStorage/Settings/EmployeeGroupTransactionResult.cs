/*
 * Empty subclass that brings the shared employee-group transaction result into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class EmployeeGroupTransactionResult : Domain.Library.CloudStorage.Settings.EmployeeGroupTransactionResult
    {
        public EmployeeGroupTransactionResult()
        {
        }
    }
}
