/*
 * Group kinds parsed by name from an intent extra, with Default as the fallback.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum GroupType
    {
        Default,
        Employees,
        Equipment
    }
}
