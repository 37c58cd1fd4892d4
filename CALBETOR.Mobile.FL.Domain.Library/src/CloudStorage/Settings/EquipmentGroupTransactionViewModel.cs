/*
 * Pairs an editable Group with its equipment group transaction results, and both are created up
 * front.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EquipmentGroupTransactionViewModel
    {
        public Group GroupViewModel { get; set; } = new Group();
        public EquipmentGroupTransactionResult GroupTransactionResult { get; set; } = new EquipmentGroupTransactionResult();
    }
}
