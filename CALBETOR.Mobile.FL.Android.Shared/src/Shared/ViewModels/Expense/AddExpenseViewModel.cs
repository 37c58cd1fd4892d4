/*
 * Holds the state of the add/edit expense screen: the chosen expense category, company settings,
 * payment types, odometer readings and the expense's image list. LoadScreenData must finish before
 * the category or payment-type lookups, because those search the lists it fills. Most read-only
 * properties are derived from the selected category and fall back to zero, empty or false when
 * none is set. For saving, BuildAzureImageModels pairs each image with a local file stream.
 * SaveExpensesAsync hands the expense and those models to the expense service, and
 * UploadImagesToAzureAsync sends the streams through the same service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Arch.Lifecycle;
using Android.Content;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Shared.Utils;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using ExpenseCategory = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.ExpenseCategory;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense
{
    public class AddExpenseViewModel : ViewModel
    {
        /// <summary>
        /// The selected category, which stays null until SetExpenseCategoryByID finds a match; the
        /// category-derived properties read it with a null fallback.
        /// </summary>
        private ExpenseCategory _expenseCategory;
        /// <summary>
        /// Filled by LoadScreenData and null before that.
        /// </summary>
        private List<ExpenseCategory> _fullExpenceCategoryList;
        private CompanySetting _companySettings;
        /// <summary>
        /// Images of the expense being edited; null until set or loaded, and it can include items
        /// flagged IsDeleted.
        /// </summary>
        private List<TimecardImage> _timecardImageList;
        private List<ExpensePaymentType> _paymentTypeList;
        private IExpenseService _expenseService;
        private IMaintenanceService _maintenanceService;
        private ISettingsService _settingsService;

        public decimal BeginOdometerValue { get; private set; }
        public decimal EndOdometerValue { get; private set; }
        public bool IsEditing { get; private set; }

        public AddExpenseViewModel(IExpenseService expenseService, IMaintenanceService maintenanceService,
            ISettingsService settingsService)
        {
            _expenseService = expenseService;
            _maintenanceService = maintenanceService;
            _settingsService = settingsService;

            BeginOdometerValue = decimal.Zero;
            EndOdometerValue = decimal.Zero;
        }

        public string GetExpenseCategoryDescription => _expenseCategory?.Name ?? "";
        /// <summary>
        /// True only when both readings are above zero, so a begin of 100 with an end still at 0
        /// counts as having no readings.
        /// </summary>
        public bool HasOdometerValues => (BeginOdometerValue > decimal.Zero && EndOdometerValue > decimal.Zero);
        public bool IsOdometerEnabled => _expenseCategory?.IsOdometerEnabled ?? false;
        public bool IsOdometerRequired => _expenseCategory?.IsOdometerRequired ?? false;
        public bool HasExpenseCategory => _expenseCategory != null;
        public int GetExpenseCategoryID => _expenseCategory?.ExpenseCategoryID ?? 0;
        public int GetCategoryTypeID => _expenseCategory?.ExpenseCategoryTypeID ?? 0;
        public string GetRateQuantityLabel => _expenseCategory?.RateQuantityLabel ?? "";
        /// <summary>
        /// Uses the current culture's currency format, e.g. rate 0.58 and unit label mile give
        /// $0.58/mile under en-US; with no category both parts are empty and the result is just
        /// "/".
        /// </summary>
        public string UnitLabel => $"{_expenseCategory?.RateAmount?.ToString("C")}/{_expenseCategory?.RateUnitLabel}";
        /// <summary>
        /// Counts images whose IsDeleted is false or null, and gives 0 when no list has been set.
        /// </summary>
        public int TimecardImageCount => GetNotDeletedTimecardImageList()?.Count() ?? 0;
        public bool IsJobProtected => _expenseCategory?.IsJobProtected ?? false;
        public bool IsPhaseProtected => _expenseCategory?.IsPhaseProtected ?? false;
        public bool IsCostCodeProtected => _expenseCategory?.IsCostCodeProtected ?? false;
        public bool IsEarnCodeProtected => _expenseCategory?.IsEarnTypeProtected ?? false;
        public bool IsPhaseEnabled => _companySettings?.IsPhaseEnabled ?? false;
        
        public void UpdateOdometerValues(decimal begin, decimal end)
        {
            BeginOdometerValue = begin;
            EndOdometerValue = end;
        }

        private async Task ReloadCompanySettingsAsync()
        {
            _companySettings = await _settingsService.GetCompanySettingsAsync();
        }

        /// <summary>
        /// The category list must be loaded first, or Find throws on a null list. Returns false and
        /// keeps the current category when no ID matches.
        /// </summary>
        public bool SetExpenseCategoryByID(string categoryID)
        {
            var hasMatch = false;
            
            // Compares the integer ID's text form with the argument, so "7" matches ID 7 but "07"
            // or " 7" does not.
            var result = _fullExpenceCategoryList.Find(
                x => x.ExpenseCategoryID.ToString() == categoryID);

            if (result != null)
            {
                _expenseCategory = result;
                hasMatch = true;
            }

            return hasMatch;
        }

        private async Task LoadExpenseCategoryList()
        {
            _fullExpenceCategoryList = await _expenseService.GetExpenseCategoriesAsync();
        }
        
        public async Task LoadScreenData()
        {
            // The three loads run one after another; if one throws, the lists loaded after it stay
            // unset.
            await ReloadCompanySettingsAsync();

            await LoadExpenseCategoryList();
            
            await GetPaymentTypeList();
        }

        private async Task GetPaymentTypeList()
        {
            _paymentTypeList = await _expenseService.GetExpensePaymentTypesAsync();
        }
        
        public void ResetMileage()
        {
            BeginOdometerValue = decimal.Zero;
            EndOdometerValue = decimal.Zero;
        }

        public ExpensePaymentType GetExpensePaymentTypeByID(int id)
        {
            // Matches the payment type's string ID against the integer's text, and throws if
            // LoadScreenData has not filled the list, whereas the category lookup below returns
            // null in that case.
            return _paymentTypeList.Find(x => x.ID == id.ToString());
        }
            
        public ExpenseCategory GetExpenseCatagoryByID(int id)
        {
            return _fullExpenceCategoryList?.Find(x => x.ExpenseCategoryID == id);
        }

        /// <summary>
        /// Returns the quantity times the category rate, rounded to two places; for example "12.5"
        /// at a rate of 0.58 gives "7.25". Text that does not parse, no category, or a category
        /// with no rate amount gives "0.0".
        /// </summary>
        public string CalculateAmount(string quantity)
        {
            var result = 0.0M;
            
            var success = decimal.TryParse(quantity, out var outputNumber);
            if (success && _expenseCategory != null && _expenseCategory.RateAmount.HasValue)
            {
                // decimal.Round sends a midpoint to the even digit: quantity 1.5 at rate 0.67 is
                // 1.005, which becomes 1.00, while 1.015 would become 1.02.
                result = decimal.Round(outputNumber * _expenseCategory.RateAmount.Value, 2);
            }
        
            // ToString and the TryParse above both use the current culture, so the decimal
            // separator can be a comma.
            return result.ToString();
        }

        public async Task<Jobs> GetDefaultExpenseCategoryJobAsync()
        {
            // Requires a selected category, since _expenseCategory is dereferenced directly; with
            // no default job number the result is null, otherwise the lookup receives the negation
            // of IsJobProtected.
            Jobs job = null;
            if (!string.IsNullOrEmpty(_expenseCategory.DefaultJobNo))
            {
                job = await _maintenanceService.GetJobByNoAsync(_expenseCategory.DefaultJobNo, !IsJobProtected);
            }
            return job;
        }

        public async Task<Phases> GetDefaultExpenseCategoryPhaseAsync()
        {
            Phases phase = null;
            // The lookup runs whenever a default job number exists, and passes the job and phase
            // numbers along with the negation of IsPhaseProtected.
            if (!string.IsNullOrEmpty(_expenseCategory.DefaultJobNo))
            {
                phase = await _maintenanceService.GetPhaseByNoAsync(_expenseCategory.DefaultJobNo, _expenseCategory.DefaultPhaseNo, !IsPhaseProtected);
            }
            return phase;
        }

        public async Task<CostCodes> GetDefaultExpenseCategoryCostCodeAsync()
        {
            CostCodes costCode = null;
            if (!string.IsNullOrEmpty(_expenseCategory.DefaultCostCodeNo))
            {
                // The cost code is looked up under the category's default job and phase numbers,
                // with the negation of IsCostCodeProtected as the last argument.
                costCode = await _maintenanceService.GetCostCodeByNoAsync(_expenseCategory.DefaultJobNo, 
                    _expenseCategory.DefaultPhaseNo, _expenseCategory.DefaultCostCodeNo, !IsCostCodeProtected);
            }
            return costCode;
        }

        public async Task<EarnCodes> GetDefaultExpenseCategoryEarnCodeAsync()
        {
            EarnCodes earnCode = null;
            // Runs the lookup only when the category has a default earn type number; otherwise the
            // result is null.
            if (!string.IsNullOrEmpty(_expenseCategory.DefaultEarnTypeNo))
            {
                earnCode = await _maintenanceService.GetEarnCodeByNoAsync(_expenseCategory.DefaultEarnTypeNo, false, !IsEarnCodeProtected);
            }
            return earnCode;
        }

        public async Task<string> GetPaymentTypeByIDAsync(string paymentTypeID)
        {
            // Reads Description directly from the service result.
            return (await _expenseService.GetExpensePaymentTypeByIDAsync(paymentTypeID)).Description;
        }

        public void SetViewModelIsEditing()
        {
            IsEditing = true;
        }
        public List<TimecardImage> GetTimecardImageList()
        {
            return _timecardImageList;
        }
        public List<TimecardImage> GetNotDeletedTimecardImageList()
        {
            // Builds a new filtered list on each call, so adding to or removing from it does not
            // change the stored list, though the image objects themselves are shared.
            return _timecardImageList?.Where(i => i.IsDeleted != true).ToList();
        }

        public void SetTimecardImageList(List<TimecardImage> timecardImages)
        {
            // Creates the list on first use, then refills that same instance instead of replacing
            // it, so a reference obtained earlier from GetTimecardImageList sees the new contents.
            if(_timecardImageList == null)
            {
                _timecardImageList = new List<TimecardImage>();
            }
            _timecardImageList.Clear();
            _timecardImageList.AddRange(timecardImages);
        }

        public void ClearTimecardImageList()
        {
            // Leaves the field null when no list was ever set.
            _timecardImageList?.Clear();
        }

        public List<AzureTimecardImageModel> BuildAzureImageModels(Context context, Timecard expense)
        {
            var imageList = new List<AzureTimecardImageModel>();

            // Uses the full list, so images flagged IsDeleted also get a model and a stream.
            var imageObjectList = GetTimecardImageList();
            if (imageObjectList?.Count > 0)
            {
                foreach (var imageObject in imageObjectList)
                {
                    // Stamps the expense's RecordID onto each stored image object, which changes
                    // the objects held by this view model and not copies of them.
                    imageObject.TimecardRecordID = expense.RecordID;

                    var stream = ExpenseImageUtils.GetLocalImageStream(imageObject);

                    imageList.Add(
                        new AzureTimecardImageModel
                        {
                            TimecardImage = imageObject,
                            FileStream = stream
                        }
                    );
                }
            }

            return imageList;
        }
        
        public async Task<bool> SaveExpensesAsync(Timecard expense, List<AzureTimecardImageModel> imageList)
        {
			return await _expenseService.SaveExpenseAsync(expense, imageList);
        }
        
        public async Task<bool> UploadImagesToAzureAsync(List<AzureTimecardImageModel> imageList)
        {
            var imageSucceeded = false;
            // A null or empty list, or one in which every stream is null, counts as success
            // without calling the service.
            if (imageList?.Count > 0 && imageList.Any(x => x.FileStream != null))
            {
                imageSucceeded = await _expenseService.UploadImagesToAzureAsync(imageList);
            }
            else
            {
                imageSucceeded = true;
            }

            return imageSucceeded;
        }
        
        public async Task BuildTimecardImageList(Guid expenseId)
        {
            // Replaces the field with the service's list, unlike SetTimecardImageList, which
            // refills the existing instance.
            _timecardImageList = await _expenseService.GetTimecardImageListAsync(expenseId);
        }
        
        public void DeleteTempImages()
        {
            ImageUtils.DeleteTempImages();
        }
    }
}
