/*
 * Holds the state for editing one rejected expense timecard. InitializePageData stores the
 * rejection and loads every expense category. It then picks the rejection's category from that
 * list and fetches its payment type, its images when it has any, and the company settings. The
 * many read-only properties format those loaded objects for the view, turning missing values into
 * empty strings, false or zero. Later calls change the shared rejection in place, such as odometer
 * edits and image list resets, while the default-lookup methods ask the maintenance service for
 * the job, phase, cost code or earn code named by the current category.
 */
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Runtime;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class EditExpenseRejectionsViewModel : ViewModel
    {
        //Properties
        Timecard _activeExpenseRejection;
        /// <summary>
        /// Chosen from _fullExpenseCategoryList by SetExpenseCategory; while it is null every
        /// category-based property falls back to its default.
        /// </summary>
        ExpenseCategory _currentExpenseCategory;
        ExpensePaymentType _currentPaymentType;
        /// <summary>
        /// Null until SetImageList or ResetTimecardImageList first runs; after that the same list
        /// instance is cleared and refilled rather than replaced.
        /// </summary>
        List<TimecardImage> _imageList;
        CompanySetting _companySettings;
        /// <summary>
        /// Created once in the constructor and refilled by GetAllExpenseCategoriesAsync, so
        /// SetExpenseCategory only finds categories loaded before it runs.
        /// </summary>
        List<ExpenseCategory> _fullExpenseCategoryList;

        public Timecard GetActiveExpenseRejection { get { return _activeExpenseRejection; } }

        public List<TimecardImage> GetImageList { get { return _imageList; } }

        /// <summary>
        /// Empty when there is no rejection or no date; otherwise the short date in the current
        /// culture.
        /// </summary>
        public string TimecardDate { get { return _activeExpenseRejection?.TimecardDate?.ToShortDateString() ?? ""; } }

        public string EmployeeDescription { get { return _activeExpenseRejection?.employee_full_description; } }

        public string EmployeeNumber { get { return _activeExpenseRejection?.EmployeeNo?.ToString() ?? ""; } }

        public string RateQuantity { get { return _activeExpenseRejection?.RateQuantity?.ToString() ?? ""; } }

        public string FullJobDescription { get { return _activeExpenseRejection?.job_full_description; } }

        public string JobNumber { get { return _activeExpenseRejection?.JobNo?.ToString() ?? ""; } }

        public string PhaseNumber { get { return _activeExpenseRejection?.PhaseNo?.ToString() ?? ""; } }

        public string FullPhaseDescription { get { return _activeExpenseRejection?.phase_full_description; } }

        public string CostCodeNumber { get { return _activeExpenseRejection?.CostCodeNo?.ToString() ?? ""; } }

        public string FullCostCodeDescription { get { return _activeExpenseRejection?.cost_code_full_description; } }

        public string EarnCodeNumber { get { return _activeExpenseRejection?.EarnTypeNo?.ToString() ?? ""; } }

        public string FullEarnCodeDescription { get { return _activeExpenseRejection?.earn_code_full_description; } }

        /// <summary>
        /// Two decimal places, e.g. an Amount of 12.5 shows as "12.50"; a null Amount or no
        /// rejection gives an empty string through the interpolation.
        /// </summary>
        public string ExpenseAmount { get { return $"{_activeExpenseRejection?.Amount:0.00}" ?? ""; } }

        public string ExpenseDescription { get { return _activeExpenseRejection?.TCDescription; } }

        /// <summary>
        /// Reads the rejection without a null check, so it needs an active rejection; a count of 3
        /// shows as "3 Attachment(s)".
        /// </summary>
        public string AttachmentCount { get { return $"{_activeExpenseRejection.TimecardImageCount} Attachment(s)"; } }

        public int GetAttachmentCount { get { return _activeExpenseRejection?.TimecardImageCount ?? 0; } }

        public string GetRejectionNoteText { get { return "Note: " + _activeExpenseRejection.EditNote; } }

        public decimal? StartOdometerValue { get { return _activeExpenseRejection?.StartOdometer; } }

        public decimal? EndOdometerValue { get { return _activeExpenseRejection?.EndOdometer; } }

        /// <summary>
        /// This getter and the flag getters below read the rejection directly, so they also need an
        /// active rejection; a flag left null reads as false.
        /// </summary>
        public bool DateFlag { get { return _activeExpenseRejection.TimecardDateFlag ?? false; } }

        public bool EmployeeFlag { get { return _activeExpenseRejection.EmployeeFlag ?? false; } }

        public bool ExpenseCategoryFlag { get { return _activeExpenseRejection.ExpenseCategoryFlag ?? false; } }

        public bool JobFlag { get { return _activeExpenseRejection.JobFlag ?? false; } }

        public bool PhaseFlag { get { return _activeExpenseRejection.PhaseFlag ?? false; } }

        public bool CostCodeFlag { get { return _activeExpenseRejection.CostCodeFlag ?? false; } }

        public bool EarnCodeFlag { get { return _activeExpenseRejection.EarnTypeFlag ?? false; } }

        public bool RateQuantityFlag { get { return _activeExpenseRejection.RateQuantityFlag ?? false; } }

        public bool AmountFlag { get { return _activeExpenseRejection.AmountFlag ?? false; } }

        public bool DescriptionFlag { get { return _activeExpenseRejection.TCDescriptionFlag ?? false; } }

        public bool PaymentTypeFlag { get { return _activeExpenseRejection.ExpensePaymentTypeFlag ?? false; } }

        /// <summary>
        /// The lifted comparisons give false when either reading is null, so both must be present
        /// and above zero, e.g. start 100 and end null gives false.
        /// </summary>
        public bool HasOdometerValues { get { return (_activeExpenseRejection?.StartOdometer > 0 && _activeExpenseRejection?.EndOdometer > 0); } }

        public string RateAmount { get { return _currentExpenseCategory?.RateAmount?.ToString() ?? ""; } }

        public string ExpenseCategoryStatusDescription { get { return _currentExpenseCategory?.Name ?? ""; } }

        public string ExpenseCategoryFullDescription { get { return _currentExpenseCategory?.Description ?? ""; } }

        public int ExpenseCategoryID { get { return _currentExpenseCategory?.ExpenseCategoryID ?? 0; } }

        public int ExpenseCategoryTypeID { get { return _currentExpenseCategory?.ExpenseCategoryTypeID ?? 0; } }

        public bool IsJobProtected { get { return _currentExpenseCategory?.IsJobProtected ?? false; } }

        public bool IsPhaseProtected { get { return _currentExpenseCategory?.IsPhaseProtected ?? false; } }

        public bool IsCostCodeProtected { get { return _currentExpenseCategory?.IsCostCodeProtected ?? false; } }

        public bool IsEarnCodeProtected { get { return _currentExpenseCategory?.IsEarnTypeProtected ?? false; } }

        public bool IsOdometerEnabled { get { return _currentExpenseCategory?.IsOdometerEnabled ?? false; } }

        public bool IsOdometerRequired { get { return _currentExpenseCategory?.IsOdometerRequired ?? false; } }

        public string RateQuantityLabel { get { return _currentExpenseCategory?.RateQuantityLabel ?? ""; } }

        /// <summary>
        /// Rate in currency format, a slash, then the unit label; with no category both parts are
        /// null and the result is only "/".
        /// </summary>
        public string UnitLabel { get { return _currentExpenseCategory?.RateAmount?.ToString("C") + "/" + _currentExpenseCategory?.RateUnitLabel; } }

        public string PaymentTypeDescription { get { return _currentPaymentType?.Description; } }

        public string PaymentTypeID { get  {return _currentPaymentType?.ID?.ToString() ?? "";} }

        /// <summary>
        /// False until LoadCompanySettings has run as the last step of InitializePageData.
        /// </summary>
        public bool IsPhaseEnabled { get { return _companySettings?.IsPhaseEnabled ?? false; } }

        //Fields

        IExpenseService _expenseService;
        IMaintenanceService _maintenanceService;
        ISettingsService _settingService;

        //C'tor
        public EditExpenseRejectionsViewModel(IExpenseService expenseService, IMaintenanceService maintenanceService, ISettingsService settingService) : base()
        {
            _expenseService = expenseService;
            _settingService = settingService;
            _maintenanceService = maintenanceService;
            _fullExpenseCategoryList = new List<ExpenseCategory>();
        }

        /// <summary>
        /// The order matters: the rejection must be stored before the steps that read it, and
        /// categories must be loaded before SetExpenseCategory searches them. A null argument keeps
        /// any rejection already held.
        /// </summary>
        public async Task InitializePageData(Timecard rejectedExpenseModel)
        {
            SetActiveRejection(rejectedExpenseModel);
            await GetAllExpenseCategoriesAsync();
            SetExpenseCategory(_activeExpenseRejection?.ExpenseCategoryID);
            await SetPaymentType();
            await SetImageList(_activeExpenseRejection);
            await LoadCompanySettings();
        }

        /// <summary>
        /// Setting both readings to null makes HasOdometerValues false.
        /// </summary>
        public void ClearStartEndMiles()
        {
            _activeExpenseRejection.StartOdometer = null;
            _activeExpenseRejection.EndOdometer = null;
        }

        public void UpdateOdometerValues(decimal startCount, decimal endCount)
        {
            _activeExpenseRejection.StartOdometer = startCount;
            _activeExpenseRejection.EndOdometer = endCount;
        }

        /// <summary>
        /// Does nothing without an active rejection, so the previous payment type stays.
        /// </summary>
        public async Task SetPaymentType()
        {
            if (_activeExpenseRejection != null)
            {
                _currentPaymentType = await _expenseService.GetExpensePaymentTypeByIDAsync(_activeExpenseRejection.ExpensePaymentTypeID.ToString());
            }
        }

        //Private
        async Task LoadCompanySettings()
        {
            _companySettings = await _settingService.GetCompanySettingsAsync();
        }

        private void SetActiveRejection(Timecard expenseModel)
        {
            // A null model is ignored, leaving the current rejection as it was.
            if (expenseModel != null)
            {
                _activeExpenseRejection = expenseModel;
            }
        }

        private async Task SetImageList(Timecard expenseModel)
        {
            if (expenseModel != null)
            {
                // With no images counted, no service call is made and _imageList keeps its earlier
                // contents, or stays null if never set.
                if (expenseModel.TimecardImageCount > 0)
                {
                    ResetTimecardImageList(await _expenseService.GetTimecardImageListAsync(expenseModel.RecordID));
                }
            }
        }

        /// <summary>
        /// Replaces the held images with the given ones and recounts the rejection's
        /// TimecardImageCount from images not marked deleted, e.g. three images with one deleted
        /// gives 2. It writes to the active rejection, so one must be set.
        /// </summary>
        public void ResetTimecardImageList(List<TimecardImage> timecardImages)
        {
            if (_imageList == null)
            {
                _imageList = new List<TimecardImage>();
            }

            _imageList.Clear();
            _imageList.AddRange(timecardImages);
            _activeExpenseRejection.TimecardImageCount = _imageList?.Where(x => !x.IsDeleted)?.Count();
        }

        public void SetExpenseCategory(int? expCatID)
        {
            // A null ID leaves the current category unchanged; an ID not in the loaded list sets
            // it to null, because List.Find returns null when nothing matches.
            if (expCatID != null)
            {
                _currentExpenseCategory = _fullExpenseCategoryList.Find(x => x.ExpenseCategoryID == expCatID.Value);
            }
        }

        /// <summary>
        /// Returns quantity times the category rate rounded to two places, e.g. "3" at rate 0.575
        /// gives "1.72" (banker's rounding via decimal.Round). Unparseable input, no category or a
        /// category with a null rate gives "0.00".
        /// </summary>
        public string CalculateAmount(string quantity)
        {
            decimal calculatedValue = 0;

            if (decimal.TryParse(quantity, out decimal decQuantity))
            {
                if (_currentExpenseCategory != null && _currentExpenseCategory.RateAmount.HasValue)
                {
                    calculatedValue = decimal.Round(decQuantity * (_currentExpenseCategory.RateAmount.Value), 2);
                }
            }

            return $"{calculatedValue:0.00}";
        }

        /// <summary>
        /// This lookup and the three below use the current category without a null check, so
        /// SetExpenseCategory must have found one. Each returns null without calling the service
        /// when the number it checks is empty, and passes the category's negated protection flag as
        /// the last argument.
        /// </summary>
        public async Task<Jobs> GetExpenseApprovalCategoryExpenseCategoryJobAsync()
        {
            Jobs jobToSet = null;
            if (!String.IsNullOrEmpty(_currentExpenseCategory.DefaultJobNo))
            {
                jobToSet = await _maintenanceService.GetJobByNoAsync(_currentExpenseCategory.DefaultJobNo, !_currentExpenseCategory.IsJobProtected);
            }
            return jobToSet;
        }

        public async Task<Phases> GetExpenseApprovalCategoryExpenseCategoryPhaseAsync()
        {
            Phases phaseToSet = null;
            if (!String.IsNullOrEmpty(_currentExpenseCategory.DefaultJobNo))
            {
                phaseToSet = await _maintenanceService.GetPhaseByNoAsync(_currentExpenseCategory.DefaultJobNo, _currentExpenseCategory.DefaultPhaseNo, !_currentExpenseCategory.IsPhaseProtected);
            }
            return phaseToSet;
        }

        public async Task<CostCodes> GetExpenseApprovalCategoryExpenseCategoryCostCodeAsync()
        {
            CostCodes costCodeToSet = null;
            if (!String.IsNullOrEmpty(_currentExpenseCategory.DefaultCostCodeNo))
            {
                // The cost code is looked up by the category's default job, phase and cost code
                // numbers together.
                costCodeToSet = await _maintenanceService.GetCostCodeByNoAsync(_currentExpenseCategory.DefaultJobNo, _currentExpenseCategory.DefaultPhaseNo, _currentExpenseCategory.DefaultCostCodeNo, !_currentExpenseCategory.IsCostCodeProtected);
            }
            return costCodeToSet;
        }

        public async Task<EarnCodes> GetExpenseApprovalCategoryExpenseCategoryEarnCodeAsync()
        {
            EarnCodes earnCodeToSet = null;
            if (!String.IsNullOrEmpty(_currentExpenseCategory.DefaultEarnTypeNo))
            {
                earnCodeToSet = await _maintenanceService.GetEarnCodeByNoAsync(_currentExpenseCategory.DefaultEarnTypeNo, false, !_currentExpenseCategory.IsEarnTypeProtected);
            }
            return earnCodeToSet;
        }

        public async Task GetAllExpenseCategoriesAsync()
        {
            // Clearing before refilling keeps a repeat call from duplicating categories.
            _fullExpenseCategoryList.Clear();
            _fullExpenseCategoryList.AddRange(await _expenseService.GetExpenseCategoriesAsync());
        }

        /// <summary>
        /// Returns an empty list when no images are held. Every held image is included, including
        /// any marked deleted, and each is stamped with the given expense's RecordID before being
        /// paired with its local stream.
        /// </summary>
        public List<AzureTimecardImageModel> BuildAzureImageModels(Context context, Timecard expense)
        {
            var azureImageModels = new List<AzureTimecardImageModel>();
            if (_imageList?.Count > 0)
            {
                foreach (var image in _imageList)
                {
                    image.TimecardRecordID = expense.RecordID;
                    var stream = ExpenseImageUtils.GetLocalImageStream(image);
                    azureImageModels.Add(new AzureTimecardImageModel { TimecardImage = image, FileStream = stream });
                }
            }
            return azureImageModels;
        }

        /// <summary>
        /// Delegates to ImageUtils.DeleteTempImages; nothing held by this view model is changed.
        /// </summary>
        public void DeleteTempImages()
        {
            ImageUtils.DeleteTempImages();
        }
    }
}
