/*
 * Holds separate transaction results for equipment group rows and their member rows, and each is
 * created empty so neither starts null.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class EquipmentGroupTransactionResult
    {
        public MultiTransactionResult<EquipmentGroup> EquipmentGroupResult { get; set; } = new MultiTransactionResult<EquipmentGroup>();
        public MultiTransactionResult<EquipmentGroupMember> EquipmentGroupMemberResult { get; set; } = new MultiTransactionResult<EquipmentGroupMember>();
    }
}
