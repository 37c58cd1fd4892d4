/*
 * Gathers dashboard tile names as string constants, each spelled the same as its identifier. Most
 * names pair a feature with an action such as Enter, Review, Approvals or Rejected, and report
 * tiles carry a Reports prefix. These are const fields, so their strings are copied into callers
 * at compile time, and changing a value needs a rebuild of every assembly that uses it.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.Constants
{
    public static class DashboardSettingTileName
    {
        /// <summary>
        /// Timecard tiles share the Timecard prefix; Single, Clock, Grid and Signatures sit beside
        /// the review, approval and rejection tiles.
        /// </summary>
        public const string TimecardSingle = "TimecardSingle";
        public const string TimecardReview = "TimecardReview";
        public const string TimecardClock = "TimecardClock";
        public const string TimecardApprovals = "TimecardApprovals";
        public const string TimecardRejected = "TimecardRejected";
        public const string TimecardGrid = "TimecardGrid";
        public const string TimecardSignatures = "TimecardSignatures";
        public const string Geotagging = "Geotagging";
        /// <summary>
        /// Equipment, material, weather, note and quantity each get an Enter tile and a Review
        /// tile, in that order.
        /// </summary>
        public const string EquipmentEnter = "EquipmentEnter";
        public const string EquipmentReview = "EquipmentReview";
        public const string MaterialEnter = "MaterialEnter";
        public const string MaterialReview = "MaterialReview";
        public const string WeatherEnter = "WeatherEnter";
        public const string WeatherReview = "WeatherReview";
        public const string NoteEnter = "NoteEnter";
        public const string NoteReview = "NoteReview";
        public const string QuantityEnter = "QuantityEnter";
        public const string QuantityReview = "QuantityReview";
        public const string ReportsDailyLog = "ReportsDailyLog";
        public const string ReportsPurchaseOrder = "ReportsPurchaseOrder";
        public const string ReportsSubmittedTime = "ReportsSubmittedTime";
        public const string ReportsSubmittedExpense = "ReportsSubmittedExpense";
        public const string RFCEnter = "RFCEnter";
        public const string RFCReview = "RFCReview";
        public const string SubmitRecords = "SubmitRecords";
        public const string SetDefaultJobDate = "SetDefaultJobDate";
        public const string Settings = "Settings";
        public const string SignOut = "SignOut";
        public const string Map = "Map";
        public const string WeatherForecast = "WeatherForecast";
        public const string JobFiles = "JobFiles";
        public const string PurchaseOrderEnter = "PurchaseOrderEnter";
        public const string PurchaseOrderReview = "PurchaseOrderReview";
        /// <summary>
        /// Expense tracking adds Approvals and Rejected tiles, like the timecard set.
        /// </summary>
        public const string ExpenseTrackingEnter = "ExpenseTrackingEnter";
        public const string ExpenseTrackingReview = "ExpenseTrackingReview";
        public const string ExpenseTrackingApprovals = "ExpenseTrackingApprovals";
        public const string ExpenseTrackingRejected = "ExpenseTrackingRejected";
    }
}
