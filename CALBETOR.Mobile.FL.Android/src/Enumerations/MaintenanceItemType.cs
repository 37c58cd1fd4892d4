/*
 * Item kinds for the maintenance pickers. MultiSelectActivity passes them as integers, so
 * declaration order sets each value, starting with EarnCode at 0.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum MaintenanceItemType
    {
        EarnCode,
        Employee,
        Equipment,
        ExpenseCategory,
        CostCode,
        Default,
        Item,
        ItemUnitOfMeasure,
        Job,
        NoteCategory,
        NotePriority,
        Phase,
        PurchaseOrderItem,
        PaymentType,
        Shift,
        Trade,
        UnitOfMeasure,
        UnitType,
        Vendor,
        Warehouse,
        WindDirection
    }
}
