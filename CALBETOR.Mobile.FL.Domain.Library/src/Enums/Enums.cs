/*
 * Defines three enums; TimecardImageStatus and TimecardType start at 1, so their default value 0
 * matches no named member.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Enums
{
    /// <summary>
    /// TimecardImageStatus
    /// </summary>
    public enum TimecardImageStatus
    {
        Local = 1,
        /// <summary>
        /// Server takes the next implicit value, 2.
        /// </summary>
        Server
    }

    /// <summary>
    /// TimecardType
    /// </summary>
    public enum TimecardType
    {
        Timecard = 1,
        Expense = 2,
    }

    /// <summary>
    /// UIFunction
    /// </summary>
    public enum UIFunction
    {
        Global = 0,
        SingleTimecard = 1,
        /// <summary>
        /// Members from CICO on count up from 1, so SignOut ends at 20.
        /// </summary>
        CICO,
        Dashboard,
        Menu,
        ApproveTimecards,
        RejectedTimecards,
        GridTimecards,
        JobFiles,
        Equipment,
        Materials,
        Notes,
        QuantityComplete,
        Weather,
        RFC,
        Reports,
        SubmitRecords,
        SetDefaultJobDate,
        SyncData,
        Settings,
        SignOut,
        /// <summary>
        /// Later members carry explicit values, leaving gaps after 20.
        /// </summary>
        Geotagging = 55,
        PurchaseOrder = 58,
        ExpenseTracking = 108
    }
}
