/*
 * Empty subclass that brings the shared equipment-group transaction view model into this
 * namespace.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class EquipmentGroupTransactionViewModel : Domain.Library.CloudStorage.Settings.EquipmentGroupTransactionViewModel
    {
        public EquipmentGroupTransactionViewModel()
        {}
    }
}
