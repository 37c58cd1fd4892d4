/*
 * Four report kinds, numbered from zero in declared order.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum ReportType
    {
        DailyLog,
        SubmittedTime,
        SubmittedPurchaseOrders,
        SubmittedExpense
    }
}
