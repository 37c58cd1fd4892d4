/*
 * Turns the per-user dashboard settings into Android view models by resolving each setting's
 * TileName string to resource IDs. ToDashboardItem gives a single tile its title, icon and colour.
 * GetSettingsTitleResourceID gives the title for a setting on the settings screens.
 * ToManageDashboardItemList sorts the whole settings list into fixed categories through
 * CreateManageDashboardItem. The two switches and the category lists all key on the same literal
 * tile names, so a tile name added or renamed in one place has to be matched in the others, or it
 * falls to a not_found default or drops out of the manage list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;
using CALBETOR.Mobile.FL.Android.ViewModels.Settings.Dashboard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    /// <summary>
    /// Holds static extension methods only and keeps no state, so each call recomputes its mapping
    /// from the tile name.
    /// </summary>
    public static class DashboardExtensions
    {
        /// <summary>
        /// Returns an Android string resource ID for the title of one setting, chosen from its
        /// TileName. Matching uses the ordinal, case-sensitive comparison of a C# string switch, so
        /// "timecardsingle" does not match. A null setting throws NullReferenceException when
        /// TileName is read, and a null TileName falls to the default branch.
        /// </summary>
        public static int GetSettingsTitleResourceID(this DashboardSetting setting)
        {
            // The 0 is never returned, because every path through the switch, including default,
            // assigns a resource ID.
            int titleStringID = 0;
            switch (setting.TileName)
            {
                case "TimecardSingle":
                    titleStringID = Resource.String.page_title_TimecardSingle;
                    break;
                case "TimecardReview":
                    titleStringID = Resource.String.page_title_TimecardReview;
                    break;
                case "TimecardClock":
                    titleStringID = Resource.String.page_title_TimecardClock;
                    break;
                case "TimecardApprovals":
                    titleStringID = Resource.String.page_title_TimecardApprovals;
                    break;
                case "TimecardRejected":
                    titleStringID = Resource.String.page_title_TimecardRejected;
                    break;
                case "ExpenseTrackingEnter":
                    titleStringID = Resource.String.page_title_ExpenseTrackingEnter;
                    break;
                case "ExpenseTrackingReview":
                    titleStringID = Resource.String.page_title_ExpenseTrackingReview;
                    break;
                case "ExpenseTrackingApprovals":
                    titleStringID = Resource.String.page_title_ExpenseTrackingApprovals;
                    break;
                case "ExpenseTrackingRejected":
                    titleStringID = Resource.String.page_title_ExpenseTrackingRejected;
                    break;
                case "Geotagging":
                    titleStringID = Resource.String.page_title_Geotagging;
                    break;
                case "ReportsDailyLog":
                    titleStringID = Resource.String.page_title_ReportsDailyLog;
                    break;
                case "ReportsSubmittedTime":
                    titleStringID = Resource.String.page_title_ReportsSubmittedTime;
                    break;
                case "ReportsSubmittedExpense":
                    titleStringID = Resource.String.page_title_ReportsSubmittedExpense;
                    break;
                case "ReportsPurchaseOrder":
                    titleStringID = Resource.String.page_title_reports_purchase_order;
                    break;
                case "TimecardSignatures":
                    titleStringID = Resource.String.page_title_timecard_signatures;
                    break;
                // The Enter tiles of these seven categories share one generic title resource, so
                // the title alone does not tell EquipmentEnter from NoteEnter.
                case "EquipmentEnter":
                case "MaterialEnter":
                case "NoteEnter":
                case "PurchaseOrderEnter":
                case "QuantityEnter":
                case "RFCEnter":
                case "WeatherEnter":
                    titleStringID = Resource.String.page_title_Enter;
                    break;
                // The seven Review tiles likewise share one generic Review title.
                case "EquipmentReview":
                case "MaterialReview":
                case "NoteReview":
                case "PurchaseOrderReview":
                case "QuantityReview":
                case "RFCReview":
                case "WeatherReview":
                    titleStringID = Resource.String.page_title_Review;
                    break;
                case "WeatherForecast":
                    titleStringID = Resource.String.page_title_WeatherForecast;
                    break;
                // Any tile name without a case here lands on not_found. That includes JobFiles,
                // SubmitRecords, SetDefaultJobDate, Settings and SignOut, which
                // ToManageDashboardItemList and ToDashboardItem do handle.
                default:
                    titleStringID = Resource.String.not_found;
                    break;
            }

            return titleStringID;
        }

        /// <summary>
        /// Groups the flat settings list into one ManageDashboardViewModel per category, in the
        /// fixed order of the calls below, and skips any category with no matching tile in the
        /// list. Settings whose TileName belongs to no category are dropped. A null list yields an
        /// empty result, not an exception, because CreateManageDashboardItem null-propagates it.
        /// Example: settings for TimecardClock, Geotagging and TimecardSingle give two items:
        /// Timecard, holding TimecardSingle then TimecardClock, followed by Geotagging.
        /// </summary>
        public static List<ManageDashboardViewModel> ToManageDashboardItemList(this List<DashboardSetting> dashboardSettings)
        {
            var result = new List<ManageDashboardViewModel>();

            // The tile names passed here fix both which settings belong to the item and their
            // order inside it, so reordering these arguments reorders the timecard tiles within
            // the category.
            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Timecard, out var timecardItem,
                                          "TimecardSingle", "TimecardReview", "TimecardClock", "TimecardApprovals", "TimecardRejected", "TimecardSignatures"))
            {
                result.Add(timecardItem);
            }

            // Approvals and Rejected are listed before Review here, so Review comes last within
            // this item, unlike its position in the two switches.
            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_ExpenseTracking, out var expenseTrackingItem,
                                          "ExpenseTrackingEnter", "ExpenseTrackingApprovals", "ExpenseTrackingRejected", "ExpenseTrackingReview"))
            {
                result.Add(expenseTrackingItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_PurchaseOrder, out var purchaseOrderItem,
                                          "PurchaseOrderEnter", "PurchaseOrderReview"))
            {
                result.Add(purchaseOrderItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Equipment, out var equipmentItem,
                                          "EquipmentEnter", "EquipmentReview"))
            {
                result.Add(equipmentItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Material, out var materialItem,
                                          "MaterialEnter", "MaterialReview"))
            {
                result.Add(materialItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Note, out var noteItem,
                                          "NoteEnter", "NoteReview"))
            {
                result.Add(noteItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Quantity, out var quantityItem,
                                          "QuantityEnter", "QuantityReview"))
            {
                result.Add(quantityItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Weather, out var weatherItem,
                                          "WeatherEnter", "WeatherReview"))
            {
                result.Add(weatherItem);
            }

            // WeatherForecast is its own category, apart from the Weather item above, even though
            // ToDashboardItem gives it the weather colour and icon.
            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_WeatherForecast, out var weatherForecastItem,
                                          "WeatherForecast"))
            {
                result.Add(weatherForecastItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_RFC, out var rfcItem,
                                          "RFCEnter", "RFCReview"))
            {
                result.Add(rfcItem);
            }

            // ReportsPurchaseOrder sits in the Reports item, not in the PurchaseOrder item.
            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Reports, out var reportsItem,
                                          "ReportsDailyLog", "ReportsSubmittedTime", "ReportsSubmittedExpense", "ReportsPurchaseOrder"))
            {
                result.Add(reportsItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Geotagging, out var geotaggingItem,
                                          "Geotagging"))
            {
                result.Add(geotaggingItem);
            }

            // From here on each category holds a single tile name, so the item is added exactly
            // when that one tile is present in the list.
            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_JobFiles, out var jobFilesItem,
                                          "JobFiles"))
            {
                result.Add(jobFilesItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_SubmitRecords, out var submitRecordsItem,
                                          "SubmitRecords"))
            {
                result.Add(submitRecordsItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_SetDefaultJobDate, out var setDefaultJobDateItem,
                                          "SetDefaultJobDate"))
            {
                result.Add(setDefaultJobDateItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_Settings, out var settingsItem,
                                          "Settings"))
            {
                result.Add(settingsItem);
            }

            if (CreateManageDashboardItem(dashboardSettings, Resource.String.manage_dashboard_SignOut, out var signOutItem,
                                          "SignOut"))
            {
                result.Add(signOutItem);
            }

            // The result follows the call order above, not the order of the input list.
            return result;
        }

        /// <summary>
        /// Filters dashboardSettings to those whose TileName is among tileNames, sorts them by
        /// position in tileNames, and wraps them with the category title. Returns true only when at
        /// least one setting matched. Because item is an out parameter it is assigned on every
        /// path, so callers must check the return value rather than the item.
        /// </summary>
        private static bool CreateManageDashboardItem(List<DashboardSetting> dashboardSettings, int titleResourceID, out ManageDashboardViewModel item, params string[] tileNames)
        {
            // The null-conditional makes settings null for a null list instead of throwing.
            // Duplicate tile names are all kept, and OrderBy is a stable sort, so they keep their
            // input order among themselves. Example with tileNames {"NoteEnter","NoteReview"}: the
            // inputs NoteReview, Weather, NoteEnter filter to NoteReview, NoteEnter, get keys 1
            // and 0, and come out as NoteEnter, NoteReview.
            var settings = dashboardSettings?.Where(x => tileNames.Contains(x.TileName))
                                             .OrderBy(x => Array.IndexOf(tileNames, x.TileName))
                                             .ToList();

            // The view model is built even when nothing matched, holding a null or empty list, and
            // the caller then discards it.
            item = new ManageDashboardViewModel(titleResourceID, settings);

            // Returns false for both the null-list case and the no-match case.
            return settings != null && settings.Any();
        }

        /// <summary>
        /// Maps one setting to the tile shown on the dashboard: a title string, an icon drawable
        /// and a colour resource, all chosen from TileName by ordinal, case-sensitive matching.
        /// Unlike GetSettingsTitleResourceID, this switch gives every Enter and Review tile its own
        /// title. It also covers JobFiles, SubmitRecords, SetDefaultJobDate, Settings and SignOut.
        /// </summary>
        public static DashboardItemViewModel ToDashboardItem(this DashboardSetting setting)
        {
            // These zeros are overwritten on every branch, including default.
            int titleStringID = 0;
            int iconID = 0;
            int colorID = 0;

            switch (setting.TileName)
            {
                // All six timecard tiles share the timecard colour and icon; only the title
                // differs.
                case "TimecardSingle":
                    titleStringID = Resource.String.dashboard_item_TimecardSingle;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                case "TimecardReview":
                    titleStringID = Resource.String.dashboard_item_TimecardReview;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                case "TimecardClock":
                    titleStringID = Resource.String.dashboard_item_TimecardClock;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                case "TimecardApprovals":
                    titleStringID = Resource.String.dashboard_item_TimecardApprovals;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                case "TimecardRejected":
                    titleStringID = Resource.String.dashboard_item_TimecardRejected;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                case "TimecardSignatures":
                    titleStringID = Resource.String.dashboard_item_TimecardSignatures;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_timecard;
                    break;
                // The expense tiles share one colour, but each has its own icon.
                case "ExpenseTrackingEnter":
                    titleStringID = Resource.String.dashboard_item_ExpenseTrackingEnter;
                    colorID = Resource.Color.dashboard_ExpenseTracking;
                    iconID = Resource.Drawable.ic_expense_enter;
                    break;
                case "ExpenseTrackingReview":
                    titleStringID = Resource.String.dashboard_item_ExpenseTrackingReview;
                    colorID = Resource.Color.dashboard_ExpenseTracking;
                    iconID = Resource.Drawable.ic_expense_review;
                    break;
                case "ExpenseTrackingApprovals":
                    titleStringID = Resource.String.dashboard_item_ExpenseTrackingApprovals;
                    colorID = Resource.Color.dashboard_ExpenseTracking;
                    iconID = Resource.Drawable.ic_expense_approvals;
                    break;
                case "ExpenseTrackingRejected":
                    titleStringID = Resource.String.dashboard_item_ExpenseTrackingRejected;
                    colorID = Resource.Color.dashboard_ExpenseTracking;
                    iconID = Resource.Drawable.ic_expense_rejected;
                    break;
                case "Geotagging":
                    titleStringID = Resource.String.dashboard_item_Geotagging;
                    colorID = Resource.Color.dashboard_Geotagging;
                    iconID = Resource.Drawable.ic_geotagging;
                    break;
                case "ReportsDailyLog":
                    titleStringID = Resource.String.dashboard_item_ReportsDailyLog;
                    colorID = Resource.Color.dashboard_Reports;
                    iconID = Resource.Drawable.ic_reports;
                    break;
                case "ReportsSubmittedTime":
                    titleStringID = Resource.String.dashboard_item_ReportsSubmittedTime;
                    colorID = Resource.Color.dashboard_Reports;
                    iconID = Resource.Drawable.ic_reports;
                    break;
                // ReportsSubmittedExpense is the only reports tile with a different icon; the
                // others use ic_reports.
                case "ReportsSubmittedExpense":
                    titleStringID = Resource.String.dashboard_item_ReportsSubmittedExpense;
                    colorID = Resource.Color.dashboard_Reports;
                    iconID = Resource.Drawable.ic_expense_report;
                    break;
                case "ReportsPurchaseOrder":
                    titleStringID = Resource.String.dashboard_item_ReportsPurchaseOrder;
                    colorID = Resource.Color.dashboard_Reports;
                    iconID = Resource.Drawable.ic_reports;
                    break;
                case "EquipmentEnter":
                    titleStringID = Resource.String.dashboard_item_EquipmentEnter;
                    colorID = Resource.Color.dashboard_Equipment;
                    iconID = Resource.Drawable.ic_equipment;
                    break;
                case "MaterialEnter":
                    titleStringID = Resource.String.dashboard_item_MaterialEnter;
                    colorID = Resource.Color.dashboard_Material;
                    iconID = Resource.Drawable.ic_material;
                    break;
                case "NoteEnter":
                    titleStringID = Resource.String.dashboard_item_NoteEnter;
                    colorID = Resource.Color.dashboard_Note;
                    iconID = Resource.Drawable.ic_note;
                    break;
                case "QuantityEnter":
                    titleStringID = Resource.String.dashboard_item_QuantityEnter;
                    colorID = Resource.Color.dashboard_Quantity;
                    iconID = Resource.Drawable.ic_quantity;
                    break;
                case "RFCEnter":
                    titleStringID = Resource.String.dashboard_item_RFCEnter;
                    colorID = Resource.Color.dashboard_RFC;
                    iconID = Resource.Drawable.ic_rfc;
                    break;
                case "WeatherEnter":
                    titleStringID = Resource.String.dashboard_item_WeatherEnter;
                    colorID = Resource.Color.dashboard_Weather;
                    iconID = Resource.Drawable.ic_weather;
                    break;
                case "EquipmentReview":
                    titleStringID = Resource.String.dashboard_item_EquipmentReview;
                    colorID = Resource.Color.dashboard_Equipment;
                    iconID = Resource.Drawable.ic_equipment;
                    break;
                case "MaterialReview":
                    titleStringID = Resource.String.dashboard_item_MaterialReview;
                    colorID = Resource.Color.dashboard_Material;
                    iconID = Resource.Drawable.ic_material;
                    break;
                case "NoteReview":
                    titleStringID = Resource.String.dashboard_item_NoteReview;
                    colorID = Resource.Color.dashboard_Note;
                    iconID = Resource.Drawable.ic_note;
                    break;
                case "QuantityReview":
                    titleStringID = Resource.String.dashboard_item_QuantityReview;
                    colorID = Resource.Color.dashboard_Quantity;
                    iconID = Resource.Drawable.ic_quantity;
                    break;
                // Both purchase order tiles use the timecard colour resource, paired with their
                // own purchase order icon.
                case "PurchaseOrderEnter":
                    titleStringID = Resource.String.dashboard_item_PurchaseOrderEnter;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_purchase_order;
                    break;
                case "PurchaseOrderReview":
                    titleStringID = Resource.String.dashboard_item_PurchaseOrderReview;
                    colorID = Resource.Color.dashboard_Timecard;
                    iconID = Resource.Drawable.ic_purchase_order;
                    break;
                case "RFCReview":
                    titleStringID = Resource.String.dashboard_item_RFCReview;
                    colorID = Resource.Color.dashboard_RFC;
                    iconID = Resource.Drawable.ic_rfc;
                    break;
                case "WeatherReview":
                    titleStringID = Resource.String.dashboard_item_WeatherReview;
                    colorID = Resource.Color.dashboard_Weather;
                    iconID = Resource.Drawable.ic_weather;
                    break;
                // WeatherForecast reuses the weather colour and icon; only its title differs from
                // the other weather tiles.
                case "WeatherForecast":
                    titleStringID = Resource.String.dashboard_item_WeatherForecast;
                    colorID = Resource.Color.dashboard_Weather;
                    iconID = Resource.Drawable.ic_weather;
                    break;
                case "JobFiles":
                    titleStringID = Resource.String.dashboard_item_JobFiles;
                    colorID = Resource.Color.dashboard_JobFiles;
                    iconID = Resource.Drawable.ic_job_files;
                    break;
                case "SubmitRecords":
                    titleStringID = Resource.String.dashboard_item_SubmitRecords;
                    colorID = Resource.Color.dashboard_SubmitRecords;
                    iconID = Resource.Drawable.ic_submit_records;
                    break;
                case "SetDefaultJobDate":
                    titleStringID = Resource.String.dashboard_item_SetDefaultJobDate;
                    colorID = Resource.Color.dashboard_SetDefaultJobDate;
                    iconID = Resource.Drawable.ic_set_default_job_date;
                    break;
                case "Settings":
                    titleStringID = Resource.String.dashboard_item_Settings;
                    colorID = Resource.Color.dashboard_Settings;
                    iconID = Resource.Drawable.ic_settings;
                    break;
                case "SignOut":
                    titleStringID = Resource.String.dashboard_item_SignOut;
                    colorID = Resource.Color.dashboard_SignOut;
                    iconID = Resource.Drawable.ic_sign_out;
                    break;
                // Unknown or null tile names still produce a tile, with the not_found title and
                // the default colour and icon, so callers get one item for every setting.
                default:
                    titleStringID = Resource.String.not_found;
                    colorID = Resource.Color.dashboard_default;
                    iconID = Resource.Drawable.ic_default;
                    break;
            }

            // The constructor takes title, icon, colour, which is not the order the locals are
            // declared in, so match the arguments by name when changing this call.
            return new DashboardItemViewModel(titleStringID, iconID, colorID);
        }
    }
}
