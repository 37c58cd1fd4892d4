/*
 * Builds the navigation menu from the company, role and client-module settings, the user's
 * signature method and the approver flag. InitializeAsync rebuilds the menu, and GetMenuItems
 * hands out the same list instance, which every rebuild clears and refills in place. Until
 * InitializeAsync has run, that list is empty. Most entries appear only when the client module
 * offers a feature and the role enables it. The time card, expense and reports entries are groups
 * with child items.
 */
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Navigation
{
	public class NavigationService : INavigationService
	{
		#region Private Members

		private ISettingsService _settingsService;
		private ITimecardSignatureService _signaturesService;
		/// <summary>
		/// Created once in the constructor and never replaced, so any reference obtained from
		/// GetMenuItems stays current across rebuilds.
		/// </summary>
		private List<MenuItemViewModel> _menuItems;

		#endregion

		#region Constructor

		public NavigationService(ISettingsService settingsService, ITimecardSignatureService signaturesService)
		{
			_settingsService = settingsService;
			_signaturesService = signaturesService;
			_menuItems = new List<MenuItemViewModel>();
		}

		#endregion

		#region INavigationService

		public async Task InitializeAsync()
		{
			await RebuildMenuAsync();
		}

		#endregion

		#region Private Helpers

		private async Task RebuildMenuAsync()
		{
			// All five values are awaited before the list is cleared. If one of these calls
			// throws, the previous menu stays as it was.
			CompanySetting companySettings = await _settingsService.GetCompanySettingsAsync();
			RoleSetting roleSettings = await _settingsService.GetRoleSettingsAsync();
			ClientModule clientModule = await _settingsService.GetClientModuleAsync();
			CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.SignatureMethod signatureMethod = await _signaturesService.GetSignatureMedthodAsync();
			var isApprover = await _settingsService.IsUserTimeCardApproverAsync();

			_menuItems.Clear();

			// Logout, then the dashboard, always come first, whatever the settings are.
			_menuItems.Add(new MenuItemViewModel(Resource.Id.signOut, Resource.String.mf_logOut_button_text, Resource.Drawable.signout));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.dashboard, Resource.String.mf_dashboard_button_text));

			// If any of the three settings is missing, only logout, the dashboard and the fixed items at the end
			// are shown.
			if (companySettings != null && roleSettings != null && clientModule != null)
			{
				// Example: Timecard is licensed and enabled, only IsCICOEnabled is set, approval
				// is off and the signature method is Disabled. The group then holds just the clock
				// in/out child.
				if (clientModule.Timecard && roleSettings.IsTimecardEnabled)
				{
					// Unlike the reports group, this group is added even when none of its children
					// qualify.
					MenuItemViewModel timeCardMenu = new MenuItemViewModel(Resource.Id.nav_menu_timecard, Resource.String.mf_timecard_button_text, Resource.Drawable.timecard);

					if (roleSettings.IsCICOEnabled)
					{
						timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.clockInOut, Resource.String.mf_clockinout_button_text));
					}

					if (roleSettings.IsSingleTCEnabled)
					{
						timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.timeCard, Resource.String.mf_single_timecard_button_text));
					}

					// Approvals are offered only to approvers. The submitted/rejections entry goes
					// to every user once the company enables approval.
					if (companySettings.IsTCApprovalEnabled)
					{
						if (isApprover)
						{
							timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.timeCardApprovals, Resource.String.mf_approvals_button_text));
						}

						timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.timeCardRejections, Resource.String.mf_submitted_timecard_button_text));
					}

					if (roleSettings.IsGridEnabled)
					{
						timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.gridTimeCard, Resource.String.mf_geolocation_button_text));
					}

					// The signature entry needs both a company method other than Disabled and a user
					// signature method other than NoEmployeesFound.
					if (companySettings.TimecardSignatureMethod != (byte)TimecardSignatureMethod.Disabled && signatureMethod != CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.SignatureMethod.NoEmployeesFound)
					{
						timeCardMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.signaturesEmployeeQueue, Resource.String.mf_timecard_signature_button_text));
					}

					_menuItems.Add(timeCardMenu);
				}

				if (clientModule.ExpenseTracking && roleSettings.IsExpenseTrackingEnabled)
				{
					MenuItemViewModel expenseTrackingMenu = new MenuItemViewModel(Resource.Id.nav_menu_expense_tracking, Resource.String.mf_expense_tracking_button_text, Resource.Drawable.expense);

					// Add expense is the one child that is always present once the expense group
					// exists.
					expenseTrackingMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.expense, Resource.String.mf_add_expense_button_text));

					// Expense approvals follow the same company time card approval flag and
					// approver check as the time card group.
					if (companySettings.IsTCApprovalEnabled)
					{
						if (isApprover)
						{
							expenseTrackingMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.expenseApproval, Resource.String.mf_expense_approvals_button_text));
						}

						expenseTrackingMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.expenseRejection, Resource.String.mf_submitted_expense_button_text));
					}

					_menuItems.Add(expenseTrackingMenu);
				}

				// Each item in this run of single entries requires both the client-module flag and
				// the matching role flag, and is added in this fixed order.
				if (clientModule.Geotagging && roleSettings.IsGeotaggingReportEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.geotagging, Resource.String.mf_geotag_report_button_text, Resource.Drawable.place));
				}

				if (clientModule.Imaging && roleSettings.IsJobFilesEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.jobFiles, Resource.String.mf_jobPhotos_button_text, Resource.Drawable.photos));
				}

				if (clientModule.Equipment && roleSettings.IsEquipmentEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.equipment, Resource.String.mf_addEq_button_text, Resource.Drawable.equipment));
				}

				if (clientModule.Material && roleSettings.IsMaterialEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.material, Resource.String.mf_addMat_button_text, Resource.Drawable.purchase_order));
				}

				if (clientModule.PurchaseOrder && roleSettings.IsPurchaseOrderEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.purchaseOrder, Resource.String.mf_AddPO_button_text, Resource.Drawable.purchase_order_alt));
				}

				if (clientModule.Notes && roleSettings.IsJobNoteEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.note, Resource.String.mf_addJobNote_button_text, Resource.Drawable.notes));
				}

				if (clientModule.Quantity && roleSettings.IsQuantityEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.quantityComplete, Resource.String.mf_addQty_button_text, Resource.Drawable.quantity));
				}

				if (clientModule.Weather && roleSettings.IsWeatherEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.weather, Resource.String.mf_addWeather_button_text, Resource.Drawable.weather));
				}

				if (clientModule.Rfc && roleSettings.IsRFCEnabled)
				{
					_menuItems.Add(new MenuItemViewModel(Resource.Id.rfc, Resource.String.mf_addRFC_button_text, Resource.Drawable.rfc));
				}

				// The reports group is built up first and added only if at least one report
				// qualifies.
				MenuItemViewModel reportsMenu = new MenuItemViewModel(Resource.Id.nav_menu_reports, Resource.String.mf_reports_button_text, Resource.Drawable.reports);

				if (roleSettings.IsDailyLogEnabled)
				{
					reportsMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.dailyLogReports, Resource.String.mf_daily_log_report_button_text));
				}

				if (roleSettings.IsSubmitedTimeEnabled)
				{
					reportsMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.submittedTimeReports, Resource.String.mf_how_you_been_spending_button_text));
				}

				// The PO report requires the module, the report permission and the PO feature
				// itself for the role, so turning off PO entry also hides its report.
				if (clientModule.PurchaseOrder && roleSettings.IsPOReportEnabled && roleSettings.IsPurchaseOrderEnabled)
				{
					reportsMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.purchaseOrderReports, Resource.String.mf_purchase_order_report_button_text));
				}

				// The expense report follows the same triple rule as the PO report, using the
				// expense module and role flags.
				if (clientModule.ExpenseTracking && roleSettings.IsExpenseTrackingReportEnabled && roleSettings.IsExpenseTrackingEnabled)
				{
					reportsMenu.MenuItems.Add(new MenuItemViewModel(Resource.Id.submittedExpenseReports, Resource.String.mf_expense_report_button_text));
				}

				// Example: a role with only IsDailyLogEnabled gives one child, so the group is
				// added; a role with no report flags gives none, so it is skipped.
				if (reportsMenu.MenuItems.Any())
				{
					_menuItems.Add(reportsMenu);
				}
			}

			// These fixed entries always close the menu in this order, whatever the settings are
			// or whether they loaded at all.
			_menuItems.Add(new MenuItemViewModel(Resource.Id.submitRecords, Resource.String.mf_sent_box_button_text, Resource.Drawable.inbox));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.syncData, Resource.String.mf_sync_button_text, Resource.Drawable.sync));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.nav_menu_app_updates, Resource.String.mf_app_update_button_text, Resource.Drawable.updates));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.nav_menu_messages, Resource.String.mf_message_button_text, Resource.Drawable.message));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.nav_menu_causal_events, Resource.String.mf_causal_events_button_text, Resource.Drawable.speedCauseCode));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.setDefaultJobDate, Resource.String.dashboard_item_SetDefaultJobDate, Resource.Drawable.ic_set_default_job_date));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.settings, Resource.String.mf_settings_button_text, Resource.Drawable.settings));
			_menuItems.Add(new MenuItemViewModel(Resource.Id.accessSystemLog, Resource.String.system_log_access_dialog_title));
		}

		/// <summary>
		/// Returns the live list, not a copy. Caller changes alter the service's state, and the
		/// next rebuild clears them.
		/// </summary>
		public List<MenuItemViewModel> GetMenuItems()
		{
			return _menuItems;
		}

		#endregion
	}
}
