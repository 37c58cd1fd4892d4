/*
 * Holds the state behind an expense-approval edit screen: one approval record, the expense
 * category and payment type it refers to, its attached images, and the company settings.
 * InitializePageData must be awaited before the bindings are used. It stores the record, loads the
 * full category list, picks the category whose ID matches the record, and then fetches the payment
 * type, the images and the settings through the injected services, in that order. Most bound
 * properties read straight through to the record or the chosen category and fall back to an empty
 * string, zero or false when either is missing. Afterwards callers can change the category with
 * SetExpenseCategory, recompute the amount, edit the odometer readings and look up the category's
 * default job, phase, cost code and earn code.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using static CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using Android.Arch.Lifecycle;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals
{
    public class EditExpenseApprovalViewModel : ViewModel
    {
        /// <summary>
        /// Stays null until SetActiveApproval receives a non-null model. Several members below
        /// dereference it without a null check, so they may only be used after InitializePageData.
        /// </summary>
        private ApprovalVoteExpenseModel _activeExpenseApproval;

        /// <summary>
        /// Taken from _fullExpenseCategoryList by ID. It is null when that ID is not in the list or
        /// when the list has not been loaded yet.
        /// </summary>
        private ExpenseCategory _currentExpenseCategory;

        private ExpensePaymentType _currentPaymentType;

        private CompanySetting _companySettings;

        /// <summary>
        /// Assigned only when the record has an approval vote and ImageCount is above zero.
        /// Otherwise it keeps its earlier value, which is null on a new instance.
        /// </summary>
        private List<TimecardImage> _imageList;

        /// <summary>
        /// Created empty in the constructor, so Find and Clear never meet a null list.
        /// GetAllExpenseCategoriesAsync refills it.
        /// </summary>
        List<ExpenseCategory> _fullExpenseCategoryList;


        IExpenseService _expenseService;
        IMaintenanceService _maintenanceService;
        IApprovalsService _approvalsService;
        ISettingsService _settingService;

        public EditExpenseApprovalViewModel(IExpenseService expenseService, IApprovalsService approvalsService, IMaintenanceService maintenanceService, ISettingsService settingService)
        {
            _expenseService = expenseService;
            _approvalsService = approvalsService;
            _settingService = settingService;
            _maintenanceService = maintenanceService;
            _fullExpenseCategoryList = new List<ExpenseCategory>();
        }

        public ApprovalVoteExpenseModel GetActiveExpenseApproval { get { return _activeExpenseApproval; } }

        public List<TimecardImage> GetImageList
        {
            get { return _imageList; }
        }

        #region Expense Approval Data Bindings

        /// <summary>
        /// A formatted date time string (short date)
        /// </summary>
        public string TimecardDate
        {
            // ToShortDateString formats the date with the current culture. A missing record, vote
            // or date gives an empty string.
            get { return _activeExpenseApproval?.ApprovalVote?.TimecardDate?.ToShortDateString() ?? ""; }
        }

        /// <summary>
        /// The employee description of the employee for this expense
        /// </summary>
        public string EmployeeDescription
        {
            get { return _activeExpenseApproval?.ApprovalVote?.employee_full_description; }
        }

        /// <summary>
        /// The employee number of this expense
        /// </summary>
        public string EmployeeNumber
        {
            get { return _activeExpenseApproval?.ApprovalVote?.EmployeeNo?.ToString() ?? ""; }
        }

        public string RateQuantity
        {
            get{ return _activeExpenseApproval?.ApprovalVote?.RateQuantity?.ToString() ?? "";}
        }

        public string FullJobDescription
        {
            // A null active approval makes the whole chain null. An active approval whose
            // ApprovalVote is null would throw here and in the job, phase, cost code and earn code
            // bindings that follow.
            get { return _activeExpenseApproval?.ApprovalVote.job_full_description; }
        }

        public string JobNumber
        {
            get { return _activeExpenseApproval?.ApprovalVote.JobNo?.ToString() ?? ""; }
        }

        public string PhaseNumber
        {
            get { return _activeExpenseApproval?.ApprovalVote.PhaseNo?.ToString() ?? ""; }
        }

        public string FullPhaseDescription
        {
            get { return _activeExpenseApproval?.ApprovalVote.phase_full_description; }
        }

        public string CostCodeNumber
        {
            get { return _activeExpenseApproval?.ApprovalVote.CostCodeNo?.ToString() ?? ""; }
        }

        public string FullCostCodeDescription
        {
            get { return _activeExpenseApproval?.ApprovalVote.cost_code_full_description; }
        }

        public string EarnCodeNumber
        {
            get { return _activeExpenseApproval?.ApprovalVote.EarnTypeNo?.ToString() ?? ""; }
        }

        public string FullEarnCodeDescription
        {
            get { return _activeExpenseApproval?.ApprovalVote.earn_code_full_description; }
        }

        /// <summary>
        /// The Expense amount (cost)
        /// </summary>
        public string ExpenseAmount
        {
            // String.Format renders a null argument as empty text. A value of 12.5 gives "12.50".
            get { return String.Format("{0:0.00}", _activeExpenseApproval?.ApprovalVote.Amount) ?? ""; }
        }

        /// <summary>
        /// The timecard description for this apporval vote record
        /// </summary>
        public string ExpenseDescription
        {
            get { return _activeExpenseApproval?.ApprovalVote?.TCDescription; }
        }

        public string SubmittedBy
        {
            // When the record or CreatedBy is null, the concatenation still yields the bare prefix
            // "Submitted By: ".
            get { return "Submitted By: " + _activeExpenseApproval?.ApprovalVote?.CreatedBy; }
        }

        /// <summary>
        /// The Status on this expense row
        /// </summary>
        public byte Status
        {
            get { return _activeExpenseApproval?.ApprovalVote?.Status ?? 0; }
        }

        public string AttachmentCount
        {
            // Reads ImageCount without a null check. GetAttachmentCount below returns 0 instead
            // when there is no record.
            get { return $"{_activeExpenseApproval.ImageCount} Attachment(s)"; }
        }

        public int GetAttachmentCount => _activeExpenseApproval?.ImageCount ?? 0;

        public decimal? StartOdometerValue => _activeExpenseApproval?.ApprovalVote?.StartOdometer;

        public decimal? EndOdometerValue => _activeExpenseApproval?.ApprovalVote?.EndOdometer;

        /// <summary>
        /// These flag bindings need a non-null active approval. Only a missing ApprovalVote falls
        /// back to false.
        /// </summary>
        public bool DateFlag => _activeExpenseApproval.ApprovalVote?.TimecardDateFlag ?? false;

        public bool EmployeeFlag => _activeExpenseApproval.ApprovalVote?.EmployeeFlag ?? false;

        public bool ExpenseCategoryFlag => _activeExpenseApproval.ApprovalVote?.ExpenseCategoryFlag ?? false;

        public bool JobFlag => _activeExpenseApproval.ApprovalVote?.JobFlag ?? false;

        public bool PhaseFlag => _activeExpenseApproval.ApprovalVote?.PhaseFlag ?? false;

        public bool CostCodeFlag => _activeExpenseApproval.ApprovalVote?.CostCodeFlag ?? false;

        public bool EarnCodeFlag => _activeExpenseApproval.ApprovalVote?.EarnTypeFlag ?? false;

        public bool RateQuantityFlag => _activeExpenseApproval.ApprovalVote?.RateQuantityFlag ?? false;

        public bool AmountFlag => _activeExpenseApproval.ApprovalVote?.AmountFlag ?? false;

        public bool DescriptionFlag => _activeExpenseApproval.ApprovalVote?.TCDescriptionFlag ?? false;

        public bool PaymentTypeFlag => _activeExpenseApproval.ApprovalVote?.ExpensePaymentTypeFlag ?? false;

        /// <summary>
        /// A lifted comparison against null is false, so this is true only when both readings are
        /// present and above zero. For example, start 100 with end null gives false.
        /// </summary>
        public bool HasOdometerValues => (
                                            _activeExpenseApproval?.ApprovalVote?.StartOdometer > 0 &&
                                            _activeExpenseApproval?.ApprovalVote?.EndOdometer > 0
                                          );

        #endregion

        #region Expense Category Data Bindings
        /// <summary>
        /// The rate for the current expense approval based on the selected expense category
        /// </summary>
        public string RateAmount
        {
            get { return _currentExpenseCategory?.RateAmount?.ToString() ?? ""; }
        }

        public string ExpenseCategoryStatusDescription
        {
            get { return _currentExpenseCategory?.Name?? ""; }
        }

        public string ExpenseCategoryFullDescription
        {
            get { return _currentExpenseCategory?.Description ?? ""; }
        }

        public int ExpenseCategoryID
        {
            get { return _currentExpenseCategory?.ExpenseCategoryID ?? 0; }
        }

        public int ExpenseCategoryTypeID
        {
            get { return _currentExpenseCategory?.ExpenseCategoryTypeID ?? 0; }
        }

        public bool IsJobProtected
        {
            get { return _currentExpenseCategory?.IsJobProtected?? false; }
        }

        public bool IsPhaseProtected
        {
            get { return _currentExpenseCategory?.IsPhaseProtected ?? false; }
        }

        public bool IsCostCodeProtected
        {
            get { return _currentExpenseCategory?.IsCostCodeProtected ?? false; }
        }

        public bool IsEarnCodeProtected
        {
            get { return _currentExpenseCategory?.IsEarnTypeProtected ?? false; }
        }

        public bool IsOdometerEnabled
        {
            get { return _currentExpenseCategory?.IsOdometerEnabled ?? false; }
        }

        public bool IsOdometerRequired
        {
            get { return _currentExpenseCategory?.IsOdometerRequired ?? false; }
        }

        /// <summary>
        /// The label for the rate quantity (Miles, hours, days etc) for the currently selected expense category
        /// </summary>
        public string RateQuantityLabel
        {
            get { return _currentExpenseCategory?.RateQuantityLabel ?? ""; }
        }

        /// <summary>
        /// The "C" format uses the current culture's currency. With no category loaded the result
        /// is just "/".
        /// </summary>
        public string UnitLabel => $"{_currentExpenseCategory?.RateAmount?.ToString("C")}/{_currentExpenseCategory?.RateUnitLabel}";

        #endregion

        #region Payment Type Data Bindings
        public string PaymentTypeDescription
        {
            get { return _currentPaymentType?.Description; }
        }

        /// <summary>
        /// String of the ID of the current payment type
        /// </summary>
        public string PaymentTypeID
        {
            get { return _currentPaymentType?.ID?.ToString() ?? ""; }
        }
        #endregion

        /// <summary>
        /// Stays false until LoadCompanySettings has completed.
        /// </summary>
        public bool IsPhaseEnabled => _companySettings?.IsPhaseEnabled ?? false;

        /// <summary>
        /// The order matters. The category list must be loaded before SetExpenseCategory searches
        /// it, and the later steps read _activeExpenseApproval. The model must be non-null on the
        /// first call, because SetImageList dereferences it directly.
        /// </summary>
        public async Task InitializePageData(ApprovalVoteExpenseModel approvalExpenseModel)
        {
            // Set the active approval
            SetActiveApproval(approvalExpenseModel);

            // Pull the expense categories for calculating rates
            await GetAllExpenseCategoriesAsync();

            // Set the current expense category based on the current expense approval
            SetExpenseCategory(_activeExpenseApproval?.ApprovalVote?.ExpenseCategoryID);

            // Set the current payment type
            await SetPaymentType();

            // Set the current image list
            await SetImageList(_activeExpenseApproval);

            //load the company settings (get isPhaseEnabled)
            await LoadCompanySettings();
        }

        /// <summary>
        /// A null model is ignored, so any approval set earlier stays active.
        /// </summary>
        private void SetActiveApproval(ApprovalVoteExpenseModel expenseModel)
        {
            // Set the expense approval to a variable for easy accessibility in the UI
            if (expenseModel != null)
                _activeExpenseApproval = expenseModel;
        }


        /// <summary>
        /// This will go get the image data and load it into the image list
        /// </summary>
        private async Task SetImageList(ApprovalVoteExpenseModel expenseModel)
        {
            // Skips the service call when there is no vote or no image, which leaves the earlier
            // list in place.
            if(expenseModel.ApprovalVote != null && expenseModel.ImageCount > 0)
                _imageList = await _expenseService.GetTimecardImageListAsync(expenseModel.ApprovalVote.TimecardRecordID);
        }

        public string GetStatusDescription(Context context)
        {
            string status = string.Empty;

            // Maps the record's overall status to a localized string. Any status other than these
            // three cases returns an empty string.
            switch (_activeExpenseApproval.ApprovalVote.Status)
            {
                case (byte)StatusOfApprovalRecord.Unreviewed:
                    status = context.GetString(Resource.String.Unreviewed);
                    break;
                case (byte)StatusOfApprovalRecord.PendingRejected:
                    status = context.GetString(Resource.String.Rejected);
                    break;
                case (byte)StatusOfApprovalRecord.PendingApproval:
                    status = context.GetString(Resource.String.Approved);
                    break;
            }

            return status;
        }

        public string GetVoteCount()
        {
            // For example, 1 approval out of 3 required approvers gives "1/3".
            return $"{_activeExpenseApproval.ApprovalVote.TotalApprovals}/{_activeExpenseApproval.ApprovalVote.TotalRequiredApprovers}";
        }

        public bool ShowVoteCount()
        {
            // True only under AllMustApprove with more than one required approver.
            return _activeExpenseApproval.ApprovalVote.ApprovalVoteMethod == (int)ApprovalVoteMethod.AllMustApprove &&
                _activeExpenseApproval.ApprovalVote.TotalRequiredApprovers > 1;
        }

        public string GetRejectionNoteText()
        {
            // Checks the current user's own status, not the overall Status. The note appears only
            // when that user's status is PendingRejected.
            return _activeExpenseApproval.ApprovalVote.CurrentUserStatus == (byte)StatusOfApprovalRecord.PendingRejected ? 
                $"Note: {_activeExpenseApproval.ApprovalVote.EditNote}" : string.Empty;
        }

        public bool GetStatusEnabled()
        {
            bool res = true;

            // AllMustApprove disables the status control whatever the status is. Otherwise
            // PendingApproval and PendingRejected disable it, and any other status, such as
            // Unreviewed, leaves it enabled.
            if (_activeExpenseApproval.ApprovalVote.ApprovalVoteMethod == (int)ApprovalVoteMethod.AllMustApprove)
                return false;

            switch (_activeExpenseApproval.ApprovalVote.Status)
            {
                case (byte)StatusOfApprovalRecord.PendingApproval:
                case (byte)StatusOfApprovalRecord.PendingRejected:
                    res = false;
                    break;
            }

            return res;
        }

        public void ClearStartEndMiles()
        {
            // Clearing both readings makes HasOdometerValues false and the odometer value bindings
            // null.
            _activeExpenseApproval.ApprovalVote.StartOdometer = null;

            _activeExpenseApproval.ApprovalVote.EndOdometer = null;
        }

        public void UpdateOdometerValues(decimal startCount, decimal endCount)
        {
            // Writes directly into the shared approval record, so every binding that reads the
            // odometer values sees the change at once.
            _activeExpenseApproval.ApprovalVote.StartOdometer = startCount;

            _activeExpenseApproval.ApprovalVote.EndOdometer = endCount;
        }

        /// <summary>
        /// This will set the payment type item of this classes properties based off the payment type
        /// </summary>
        private async Task SetPaymentType()
        {
            // Set the payment type of the current expense approval
            if (_activeExpenseApproval != null)
            {
                // The ID is passed as a string. When the record has no ApprovalVote, the
                // null-conditional chain passes null.
                _currentPaymentType = await _expenseService.GetExpensePaymentTypeByIDAsync(_activeExpenseApproval.ApprovalVote?.ExpensePaymentTypeID.ToString());
            }
        }

        private async Task LoadCompanySettings()
        {
            _companySettings = await _settingService.GetCompanySettingsAsync();
        }

        /// <summary>
        /// This will set the expense category item of this view model based on the expense category ID
        /// </summary>
        public void SetExpenseCategory(int? expCatID)
        {
            // A null ID keeps the current category. An ID that matches nothing sets it to null,
            // because Find returns the default value. If IDs are duplicated, the first match wins.
            if(expCatID != null)
                _currentExpenseCategory = _fullExpenseCategoryList.Find(x => x.ExpenseCategoryID == expCatID.Value);
        }

        /// <summary>
        /// Calculates the amount from the quantity and the rate of the current expense category
        /// </summary>
        /// <param name="quantity">String of the quantity from the edit text</param>
        public string CalculateAmount(string quantity)
        {
            decimal amount = 0;
            // Parsing uses the current culture. Text that cannot be parsed, or a category without
            // a rate, gives "0.00". Decimal.Round rounds half to even, so a quantity of "3" at a
            // rate of 0.575 gives 1.725, which becomes "1.72".
            if (Decimal.TryParse(quantity, out Decimal parsedQuantity))
            {
                if (_currentExpenseCategory != null && _currentExpenseCategory.RateAmount.HasValue)
                    amount = Decimal.Round(parsedQuantity * _currentExpenseCategory.RateAmount.Value, 2);
            }

            return string.Format("{0:0.00}", amount);
        }

        public async Task<Jobs> GetExpenseApprovalCategoryExpenseCategoryJobAsync()
        {
            Jobs job = null;
            // Needs a current category, since it is dereferenced directly. The final argument is
            // the negation of IsJobProtected.
            if (_currentExpenseCategory.DefaultJobNo != string.Empty && _currentExpenseCategory.DefaultJobNo != null)
            {
                job = await _maintenanceService.GetJobByNoAsync(_currentExpenseCategory.DefaultJobNo, !_currentExpenseCategory.IsJobProtected);
            }
            return job;
        }

        public async Task<Phases> GetExpenseApprovalCategoryExpenseCategoryPhaseAsync()
        {
            Phases phase = null;
            // The lookup runs whenever a default job exists, not only when a default phase does.
            // DefaultPhaseNo is passed as it is.
            if (!string.IsNullOrEmpty(_currentExpenseCategory.DefaultJobNo))
            {
                phase = await _maintenanceService.GetPhaseByNoAsync(_currentExpenseCategory.DefaultJobNo, _currentExpenseCategory.DefaultPhaseNo, !_currentExpenseCategory.IsPhaseProtected);
            }
            return phase;
        }

        public async Task<CostCodes> GetExpenseApprovalCategoryExpenseCategoryCostCodeAsync()
        {
            CostCodes costCode = null;
            // Only a default cost code triggers this lookup, but the default job and phase are
            // passed along with it.
            if (!string.IsNullOrEmpty(_currentExpenseCategory.DefaultCostCodeNo))
            {
                costCode = await _maintenanceService.GetCostCodeByNoAsync(_currentExpenseCategory.DefaultJobNo, _currentExpenseCategory.DefaultPhaseNo, _currentExpenseCategory.DefaultCostCodeNo, !_currentExpenseCategory.IsCostCodeProtected);
            }
            return costCode;
        }

        public async Task<EarnCodes> GetExpenseApprovalCategoryExpenseCategoryEarnCodeAsync()
        {
            EarnCodes earnCode = null;
            if (!string.IsNullOrEmpty(_currentExpenseCategory.DefaultEarnTypeNo))
            {
                // The second argument is always false. The third is the negation of
                // IsEarnTypeProtected.
                earnCode = await _maintenanceService.GetEarnCodeByNoAsync(_currentExpenseCategory.DefaultEarnTypeNo, false, !_currentExpenseCategory.IsEarnTypeProtected);
            }
            return earnCode;
        }

        public async Task GetAllExpenseCategoriesAsync()
        {
            // Clearing first means repeated calls replace the list instead of adding to it.
            // AddRange throws if the service returns null.
            _fullExpenseCategoryList.Clear();
            _fullExpenseCategoryList.AddRange(await _expenseService.GetExpenseCategoriesAsync());
        }
    }
}
