/*
 * Holds three settings enums with implicit values from 0, so IncludeAll, Basic and Disabled are
 * each type's default value.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    /// <summary>
    /// EmployeeSignatureMethod
    /// </summary>
    public enum EmployeeSignatureMethod
    {
        IncludeAll,
        IncludeAllExcept,
        IncludeOnly
    }

    /// <summary>
    /// PurchaseOrderFormat
    /// </summary>
    public enum PurchaseOrderFormat
    {
        Basic,
        Detailed,
        /// <summary>
        /// Both is its own value, 2, not a flag combination of Basic and Detailed.
        /// </summary>
        Both
    }

    /// <summary>
    /// TimecardSignatureMethod
    /// </summary>
    public enum TimecardSignatureMethod
    {
        Disabled,
        Daily,
        Weekly
    }
}
