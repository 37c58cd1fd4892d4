/*
 * Empty subclass that brings the shared employee-group transaction view model into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class EmployeeGroupTransactionViewModel : Domain.Library.CloudStorage.Settings.EmployeeGroupTransactionViewModel
    {
        public EmployeeGroupTransactionViewModel()
        {}
    }
}
