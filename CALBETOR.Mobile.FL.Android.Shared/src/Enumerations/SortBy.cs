/*
 * Named sort keys with fixed integer values 0 through 8, one per sortable field.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum SortBy
    {
        Site = 0,
        Date = 1,
        Job = 2,
        Employee = 3,
        Equipment = 4,
        Item = 5,
        PONumber = 6,
        Vendor = 7,
        ExpenseCategory = 8
    }
}
