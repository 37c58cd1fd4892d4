/*
 * Pairs an editable Group with its employee group transaction results, and both are created up
 * front.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EmployeeGroupTransactionViewModel
    {
        public Group GroupViewModel { get; set; } = new Group();
        public EmployeeGroupTransactionResult GroupTransactionResult { get; set; } = new EmployeeGroupTransactionResult();
    }
}
