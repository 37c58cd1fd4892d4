/*
 * Empty subclass that brings the shared equipment-group transaction result into this namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class EquipmentGroupTransactionResult : Domain.Library.CloudStorage.Settings.EquipmentGroupTransactionResult
    {
        public EquipmentGroupTransactionResult()
        {
        }
    }
}
