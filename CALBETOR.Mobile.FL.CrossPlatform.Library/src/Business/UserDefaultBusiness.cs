/*
 * Turns the current user's saved UserDefault rows into prefilled records for the data-entry
 * screens, and writes those rows back. Each GetInitial method loads the rows for its own
 * UIFunction plus the shared SetDefaultJobDate rows, and pulls each field's saved text by field
 * tag. It then copies the text, parses it, or resolves it against cached lists from the
 * maintenance business, keeping a number only when the match has a non-blank description. Fields
 * are filled in a fixed order inside one outer try block, because later lookups reuse the raw job
 * and phase text that earlier steps wrote out; an exception that reaches that block's catch
 * returns a blank model. Material and purchase-order item lists are stored as camel-cased
 * WebItemModel JSON and are read back in either of two shapes. The user ID parsed from UserInfo,
 * which only the public constructor or Factory assigns, scopes every read, save and delete.
 */
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Mappers;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Constants;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CasEquipment = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.CasEquipment;
using UnitsOfMeasure = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas.UnitsOfMeasure;
using User = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User;
using CloudStorage = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Every public member reads UserInfo.UserID, so an instance is usable only after the public
    /// constructor or Factory has filled UserInfo. The parameterless constructor is private and is
    /// reached only through Factory, which assigns each field itself.
    /// </summary>
    public class UserDefaultBusiness : CommonBusiness, IUserDefaultBusiness
    {
        #region Properties
        /// <summary>
        /// Used in the shown code only by Factory, to fetch the user record over the network; the
        /// public constructor stores it without calling it.
        /// </summary>
        private IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Supplies the company settings whose flags gate trade, shift, equipment, quantity and
        /// phase-dependent cost-code defaulting. A null settings object is treated as every flag
        /// being off.
        /// </summary>
        private ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Resolves a saved group ID into an employee group view model for the clock-in and
        /// single-timecard screens.
        /// </summary>
        private IEmployeeGroupsBusiness _employeeGroupsBusiness;
        /// <summary>
        /// Resolves a saved group ID into an equipment group for the equipment screen; the group's
        /// members then filter the cached equipment list.
        /// </summary>
        private IEquipmentGroupsBusiness _equipmentGroupsBusiness;
        /// <summary>
        /// The source of every code lookup: equipment, trades, shifts, jobs, phases, cost codes,
        /// earn codes, employees, note categories and priorities, vendors, units and items. A saved
        /// default counts as valid only when this business returns a match for it.
        /// </summary>
        private IMaintenanceBusiness _maintenanceBusiness;
        private IExpenseBusiness _expenseBusiness;
        #endregion

        #region ctor
        /// <summary>
        /// Leaves every field unset. Factory fills them afterwards, including UserInfo, so nothing
        /// outside this class can get an instance without user information.
        /// </summary>
        private UserDefaultBusiness() { }

        /// <summary>
        /// UserInfo comes from the injected user information at construction, so this path makes no
        /// network call.
        /// </summary>
        public UserDefaultBusiness(IDBOperations dbObj, IUserInformation userInformation, 
            IEmployeeGroupsBusiness employeeGroupsBusiness, IEquipmentGroupsBusiness equipmentGroupsBusiness,
            IMaintenanceBusiness maintenanceBusiness, ISettingsBusiness settingsBusiness, IServicesBusiness servicesBusiness)
        {
            // _dbOperations is inherited from CommonBusiness; the private GetUserDefaultAsync,
            // SaveUserDefault and DeleteUserDefaultsByUIFunctionID all go through it.
            _dbOperations = dbObj;
            _servicesBusiness = servicesBusiness;
            _employeeGroupsBusiness = employeeGroupsBusiness;
            _equipmentGroupsBusiness = equipmentGroupsBusiness;
            _maintenanceBusiness = maintenanceBusiness;
            _settingsBusiness = settingsBusiness;
            // UserInfo.UserID must be a numeric string, since every query, save and delete in this
            // class runs it through int.Parse.
            UserInfo = userInformation.UserInfo;
        }

        /// <summary>
        /// Define all awaitable properties here and initialize them through this method.
        /// </summary>
        public static async Task<UserDefaultBusiness> Factory(IDBOperations dbObj)
        {
            // The dependencies are built one after another, each awaiting its own Factory with the
            // same database object. UserInfo comes last because it needs _servicesBusiness,
            // created two lines below, and the inherited authentication model.
            UserDefaultBusiness toReturn = new UserDefaultBusiness();
            toReturn._dbOperations = dbObj;
            // Unlike the other dependencies, ServicesBusiness has a plain constructor here, so
            // creating it needs no awaiting.
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._employeeGroupsBusiness = (await EmployeeGroupsBusiness.Factory(dbObj));
            toReturn._equipmentGroupsBusiness = (await EquipmentGroupsBusiness.Factory(dbObj));
            toReturn._maintenanceBusiness = (await MaintenanceBusiness.Factory(dbObj));
            toReturn._settingsBusiness = (await SettingsBusiness.Factory(dbObj));
            //This may throw an http request exception if called while disconnected from network.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            // If GetUserInfo throws, the exception leaves Factory and no half-built instance is
            // returned.
            return toReturn;
        }

        /// <summary>
        /// The user returned here is a Domain object from our Services Models, not a non-"DomainModel" POCO from our Results/Views.
        /// </summary>
        private User UserInfo { get; set; }

        #endregion ctor

        #region GetUserDefaults

        /// <summary>
        /// Every reader and the delete path funnel through here. Each call loads the whole
        /// UserDefault table and filters it in memory, so the cost grows with all stored rows, not
        /// just this user's. ToList builds a new list over the row objects the query returned, and
        /// callers change those objects before saving or deleting them.
        /// </summary>
        private async Task<List<UserDefault>> GetUserDefaultAsync(Func<UserDefault, bool> predicate)
        {
            // Passing a null filter returns every UserDefault row; the cast picks the expression
            // overload. The predicate is a delegate, not an expression, so it runs in memory on
            // the full table.
            var userDefaults = await _dbOperations.GetAsync((Expression<Func<UserDefault, bool>>)null);
            // An empty table gives an empty list, which the GetInitial methods treat as "no
            // defaults" through their Count checks.
            return userDefaults.Where(predicate).ToList();
        }

        /// <summary>
        /// Should return all 'active' userdefaults
        /// </summary>
        public async Task<List<UserDefault>> GetUserDefaultAsync()
        {
            // UserInfo.UserID is parsed for every row checked; a non-numeric ID throws
            // FormatException instead of returning an empty list.
            return await GetUserDefaultAsync((o) => o.UserID == int.Parse(UserInfo.UserID) && !o.IsDeleted);
        }

        /// <summary>
        /// Screens ask by enum value, while stored rows hold only the integer UIFunctionID, so the
        /// cast bridges the two. A UIFunction with no saved rows yields an empty list, not null.
        /// </summary>
        public async Task<List<UserDefault>> GetUserDefaultByUIFunctionAsync(UIFunction function)
        {
            return await GetUserDefaultByUIFunctionIDAsync((int)function);
        }

        /// <summary>
        /// Keeps only this user's rows for one function that are not flagged IsDeleted. For
        /// example, with two CICO rows of which one is deleted, a CICO request returns one row.
        /// </summary>
        public async Task<List<UserDefault>> GetUserDefaultByUIFunctionIDAsync(int functionID)
        {
            return await GetUserDefaultAsync((o) => o.UserID == int.Parse(UserInfo.UserID) && o.UIFunctionID == functionID && !o.IsDeleted);
        }

        #endregion GetUserDefaults

        #region PerformDefaulting

        #region Timecard

        /// <summary>
        /// Clock-in uses the shared SetDefaultJobDate rows only as a fallback for the job. It never
        /// sets a date, and it does not copy the defaulted employee's own earn code, trade,
        /// equipment or shift the way single timecard and expense do.
        /// </summary>
        public async Task<CloudStorage.Timecard> GetInitialClockInTimecardWithUserDefaults()
        {
            // Declared outside the Job block because the out argument there also feeds the phase
            // and cost-code lookups further down.
            string jobNo = string.Empty;
            // Starts as a plain new Timecard. Any field whose default is absent keeps the value
            // that constructor gives it.
            CloudStorage.Timecard defaultCICO = new CloudStorage.Timecard();
            List<UserDefault> cicoUserDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.CICO);
            // Clock-in also draws job and date from the shared SetDefaultJobDate defaults, and the
            // method runs if either list has entries.
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));
            // Fetched before the emptiness check, so the call runs even when no defaults exist.
            // Here it matters only for ShowTrade.
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            // With neither list holding rows, the blank timecard is returned without a single
            // maintenance lookup.
            if (cicoUserDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Equipment
                    // Each lookup sets the description even on a miss (empty string). The number
                    // is set only when a non-blank description proves the match.
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_EQUIPMENT_UIFIELDTAG, out string equipmentNo))
                    {
                        // The match ignores case, and the number stored is the cached spelling.
                        // For example, a saved "ex-10" matching cached "EX-10" sets EquipmentNo to
                        // "EX-10".
                        CasEquipment foundEquipment = (await _maintenanceBusiness.GetEquipmentAsync(true))?.FirstOrDefault(x => string.Equals(x.equipment_no, equipmentNo, StringComparison.OrdinalIgnoreCase));
                        defaultCICO.equipment_full_description = foundEquipment?.equipment_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundEquipment?.equipment_full_description))
                            defaultCICO.EquipmentNo = foundEquipment?.equipment_no;
                    }
                    #endregion Equipment

                    #region Trade
                    // With trade hidden or the settings null, a saved trade default is ignored and
                    // trade_full_description keeps its initial value instead of being set to
                    // empty.
                    if (companySettings != null && companySettings.ShowTrade)
                    {
                        if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_TRADE_UIFIELDTAG, out string tradeNo))
                        {
                            // GetTradesAsync takes no arguments, while the equipment and earn-code
                            // lookups pass true. The match is case-insensitive on trade_no.
                            Trades foundTrade = (await _maintenanceBusiness.GetTradesAsync())?.FirstOrDefault(x => string.Equals(x.trade_no, tradeNo, StringComparison.OrdinalIgnoreCase));
                            defaultCICO.trade_full_description = foundTrade?.trade_full_description ?? string.Empty;
                            if (!string.IsNullOrWhiteSpace(foundTrade?.trade_full_description))
                                defaultCICO.TradeNo = foundTrade?.trade_no;
                        }
                    }
                    #endregion Trade

                    #region Shift
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_SHIFT_UIFIELDTAG, out string shiftNo))
                    {
                        // If the shift list comes back null, the null-conditional below yields no
                        // match and the description becomes empty, with no exception.
                        var allShifts = await _maintenanceBusiness.GetShiftsAsync();
                        Shifts foundShift = allShifts?.FirstOrDefault(x => string.Equals(x.shift_no, shiftNo, StringComparison.OrdinalIgnoreCase));
                        defaultCICO.shift_full_description = foundShift?.shift_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundShift?.shift_full_description))
                            defaultCICO.ShiftNo = foundShift?.shift_no;
                    }
                    #endregion Shift

                    #region Job
                    // Short-circuit order matters here. A screen-specific job wins, and the shared
                    // SetDefaultJobDate job is read only when it is absent. If both are missing,
                    // jobNo holds whatever the second call wrote out.
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_JOB_UIFIELDTAG, out jobNo) ||
                jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        // The job is picked by passing jobNo into GetJobsAsync and taking its
                        // first result. No comparison against jobNo happens here, so which job
                        // comes back depends entirely on how GetJobsAsync filters.
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultCICO.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultCICO.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Phase
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase lookup uses the raw jobNo from the default, even when that job
                        // was not found and JobNo was left empty.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase));
                        // As with the other lookups, a miss still sets the description to empty
                        // while PhaseNo keeps its initial value.
                        defaultCICO.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultCICO.PhaseNo = foundPhase?.phase_no;
                    }
                    #endregion Phase

                    #region Cost Code
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // phaseNo is the value FindUserDefault wrote out, even when the phase
                        // default was missing or did not match, so the cost-code lookup uses the
                        // saved text rather than the resolved PhaseNo.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered:true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        // The cost-code list is fetched with isFiltered true for the raw job and
                        // phase text, then searched case-insensitively by cost_code_no.
                        defaultCICO.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultCICO.CostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion Cost Code

                    #region Earn Code
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_EARNCODE_UIFIELDTAG, out string earnCodeNo))
                    {
                        // Earn codes are matched on earn_type_no, not on a separate earn-code
                        // number.
                        EarnCodes foundEarnCode = (await _maintenanceBusiness.GetEarnCodesAsync(true))?.FirstOrDefault(x => string.Equals(x.earn_type_no, earnCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultCICO.earn_code_full_description = foundEarnCode?.earn_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundEarnCode?.earn_code_full_description))
                        {
                            defaultCICO.EarnTypeNo = foundEarnCode?.earn_type_no;
                            // The flag is copied only alongside a resolved type number, so a miss
                            // leaves both unset and they never disagree.
                            defaultCICO.earn_type_flag = foundEarnCode?.earn_type_flag;
                        }
                    }
                    #endregion Earn Code

                    #region Employee
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_EMPLOYEE_UIFIELDTAG, out string employeeNo))
                    {
                        // Fetched by number directly instead of by filtering a cached list, so the
                        // match rules are those of GetEmployeeByEmployeeNoAsync.
                        var employee = await _maintenanceBusiness.GetEmployeeByEmployeeNoAsync(employeeNo);
                        // An employee who is already clocked in is not prefilled, so a new
                        // clock-in never starts for someone with an open one.
                        if (employee != null && !employee.isClockedIn)
                        {
                            defaultCICO.employee_full_description = employee?.employee_full_description ?? string.Empty;
                            // A non-blank description is required before EmployeeNo is set. An
                            // employee with a blank description shows an empty name and no number.
                            if (!string.IsNullOrWhiteSpace(employee.employee_full_description))
                                defaultCICO.EmployeeNo = employee?.employee_no;
                        }
                    }
                    #endregion Employee

                    #region Group
                    //If group user default exists set the clock in group to the user defaulted group.
                    if (cicoUserDefaults.FindUserDefault(UserDefaultConstants.CLOCKINOUT_GROUP_UIFIELDTAG, out string groupId))
                    {
                        // The group is applied only when the lookup finds it, so a stale group ID
                        // leaves GroupID unset.
                        var group = await _employeeGroupsBusiness.GetEmployeeGroupViewModelByIdAsync(groupId);
                        if (group != null)
                        {
                            // Both the group object and GroupID come from the lookup result, not
                            // from the saved text. In the single-timecard path, by contrast,
                            // GroupID is copied from the saved text.
                            defaultCICO.TimecardGroup = group;
                            defaultCICO.GroupID = group.GroupID;
                        }
                    }
                    #endregion Group

                }
                catch (Exception)
                {
                    // Any exception in a lookup discards every default gathered so far, and the
                    // caller gets a blank timecard.
                    defaultCICO = new CloudStorage.Timecard();
                }
            }
            // The return is never null once the try is reached. An exception thrown earlier, while
            // reading the defaults or the company settings, leaves this method and reaches the
            // caller instead.
            return defaultCICO;
        }

        /// <summary>
        /// Overwrites earn code, trade, equipment and shift with the employee's own values. Fields
        /// the employee lacks end up cleared, not kept.
        /// </summary>
        private async Task SetEmployeeDefaultsFromDefaultedEmployee(CloudStorage.Timecard defaultTimecard, Employees employee, CompanySetting companySettings)
        {
            // A null employee changes nothing, not even the clearing step, so fields defaulted
            // earlier survive.
            if (employee != null)
            {
                // Clearing first means a field the employee has no value for is left empty rather
                // than holding an earlier default.
                ClearCurrentTimecardFieldValues(defaultTimecard);

                //If the default employee has these properties set, then reset all values to that employees default.
                if (!string.IsNullOrWhiteSpace(employee.earn_type_no))
                {
                    // Uses the same earn-code list call, GetEarnCodesAsync(true), as the
                    // user-default earn-code lookups.
                    var allEarnCodes = await _maintenanceBusiness.GetEarnCodesAsync(true);
                    // Throws if a cached earn code has a null earn_type_no; the caller's catch
                    // then resets the whole record.
                    EarnCodes currentEarnCode = allEarnCodes.FirstOrDefault(e => e.earn_type_no.Equals(employee.earn_type_no, StringComparison.OrdinalIgnoreCase));
                    // An earn type the cache does not know leaves the earn fields in their cleared
                    // state: null number and empty description and flag.
                    if (currentEarnCode != null)
                    {
                        string earnCodeFlag = currentEarnCode.earn_type_flag;
                        defaultTimecard.EarnTypeNo = currentEarnCode.earn_type_no;
                        defaultTimecard.earn_code_full_description = currentEarnCode.earn_code_full_description;
                        defaultTimecard.earn_type_flag = earnCodeFlag;
                    }
                }

                // The trade number and description come straight from the employee record with no
                // check against the trade list. With trade hidden, the trade fields stay cleared.
                if (companySettings != null && companySettings.ShowTrade && !string.IsNullOrWhiteSpace(employee.trade_no))
                {
                    defaultTimecard.TradeNo = employee.trade_no;
                    defaultTimecard.trade_full_description = employee.trade_full_description;
                }

                // The employee's equipment is copied without checking ShowEquipment. The
                // user-default equipment path in single timecard does require that flag.
                if (!string.IsNullOrWhiteSpace(employee.equipment_no))
                {
                    defaultTimecard.EquipmentNo = employee.equipment_no;
                    defaultTimecard.equipment_full_description = employee.equipment_full_description;
                }

                // default_shift is copied without a ShowShift check, while the user-default shift
                // path requires ShowShift to be on.
                if (!string.IsNullOrWhiteSpace(employee.default_shift))
                {
                    defaultTimecard.ShiftNo = employee.default_shift;
                    defaultTimecard.shift_full_description = employee.shift_full_description;
                }
            }
        }

        /// <summary>
        /// Clear ONLY the fields that can be set by the employee OR the employee's associated information.
        /// </summary>
        private void ClearCurrentTimecardFieldValues(CloudStorage.Timecard defaultTimecard)
        {
            // Numbers are set to null and descriptions to empty strings, the same state a failed
            // lookup leaves. Employee, group, job, phase, cost code, date and amounts are not
            // touched.
            defaultTimecard.EarnTypeNo = null;
            defaultTimecard.earn_code_full_description = string.Empty;
            defaultTimecard.earn_type_flag = string.Empty;

            defaultTimecard.TradeNo = null;
            defaultTimecard.trade_full_description = string.Empty;

            defaultTimecard.EquipmentNo = null;
            defaultTimecard.equipment_full_description = string.Empty;

            defaultTimecard.ShiftNo = null;
            defaultTimecard.shift_full_description = string.Empty;
        }
        #endregion Timecard

        #region Equipment

        /// <summary>
        /// Equipment builds one CloudStorage.Equipment record. Its cost code is gated on the
        /// resolved job and phase, and hours can come either from a stored value or from a
        /// time-in/time-out pair.
        /// </summary>
        public async Task<CloudStorage.Equipment> GetInitialEquipmentWithUserDefaults()
        {
            // Both are declared outside their blocks because the out arguments in the job and date
            // checks may come from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            CloudStorage.Equipment defaultEquipment = new CloudStorage.Equipment();
            List<UserDefault> eqDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.Equipment);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));
            // Read here only for IsPhaseEnabled, which decides whether a resolved phase is needed
            // before the cost code is defaulted.
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            if (eqDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Equipment
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_EQUIPMENT_UIFIELDTAG, out string equipmentNo))
                    {
                        // Equipment numbers match ignoring case, and a miss leaves EquipmentNo at
                        // its initial value with an empty description.
                        CasEquipment foundEquipment = (await _maintenanceBusiness.GetEquipmentAsync(true))?.FirstOrDefault(x => string.Equals(x.equipment_no, equipmentNo, StringComparison.OrdinalIgnoreCase));
                        defaultEquipment.equipment_full_description = foundEquipment?.equipment_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundEquipment?.equipment_full_description))
                            defaultEquipment.EquipmentNo = foundEquipment?.equipment_no;
                    }
                    #endregion Equipment

                    #region Group
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_GROUP_UIFIELDTAG, out string groupId))
                    {
                        // Assigned whatever the lookup returns, including null. Unlike the
                        // clock-in group, there is no null check before use.
                        defaultEquipment.EquipmentGroup = await _equipmentGroupsBusiness.GetEquipmentGroupViewModelByIdAsync(groupId);

                        // The query runs lazily at ToList. If the group lookup returned null, the
                        // null reference surfaces there, and the outer catch clears every
                        // equipment default.
                        var groupEquipment = from e in (await _maintenanceBusiness.GetEquipmentAsync(true))
                                             where defaultEquipment.EquipmentGroup.GroupMembers.Any(m => m.MemberNo == e.equipment_no)
                                             select e;
                        // The query walks every cached equipment item and keeps those whose number
                        // equals a member's MemberNo with ==, which is case-sensitive. For
                        // example, member "EQ1" keeps equipment "EQ1" but not "eq1".
                        defaultEquipment.GroupEquipmentList = groupEquipment?.ToList();
                    }
                    #endregion Group
                    
                    #region Job
                    // The equipment job wins over the shared job; only if it is absent is the
                    // SetDefaultJobDate job read.
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_JOB_UIFIELDTAG, out jobNo) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultEquipment.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultEquipment.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Date
                    // As with the job, the screen's own date wins over the shared date.
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_DATE_UIFIELDTAG, out dateValue) ||
                                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves the date at its initial value and does not
                        // raise an error.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            // DateTime.TryParse uses the current culture, so the same stored text
                            // can parse differently on devices with different regional settings.
                            defaultEquipment.EquipmentDate = dateVal;
                        }
                    }
                    #endregion Date

                    #region Phase
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase list is fetched for the raw jobNo text from the defaults, even
                        // if that job did not resolve above.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase));
                        defaultEquipment.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultEquipment.PhaseNo = foundPhase?.phase_no;
                    }
                    #endregion Phase

                    #region Cost Code
                    // With phases enabled, the cost code needs both a resolved job and a resolved
                    // phase; otherwise the job alone is enough. A cost code saved without them is
                    // skipped.
                    bool requiredFieldsFilled = false;
                    // For example, with phases enabled, a resolved job "J100" and no resolved
                    // phase, the flag stays false and a saved cost code is not looked up at all.
                    if (companySettings != null && companySettings.IsPhaseEnabled)
                        requiredFieldsFilled = !string.IsNullOrWhiteSpace(defaultEquipment.JobNo) && !string.IsNullOrWhiteSpace(defaultEquipment.PhaseNo);
                    else
                        requiredFieldsFilled = !string.IsNullOrWhiteSpace(defaultEquipment.JobNo);

                    //Job, or both Job and Phase, need to be defaulted before the Cost Code.
                    if (requiredFieldsFilled && eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // The gate above checks the resolved JobNo and PhaseNo, but the lookup
                        // itself passes the raw jobNo and phaseNo text that the defaults supplied.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered: true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultEquipment.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultEquipment.CostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion Cost Code

                    #region UnitType
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_UNITTYPE_UIFIELDTAG, out string unitTypeNo))
                    {
                        // Unit types are matched by their Value text, ignoring case; an unknown
                        // unit type leaves UnitType null.
                        var allUnitTypes = _maintenanceBusiness.GetUnitTypes();
                        // UnitType takes the list's own Value spelling, so a saved "hours"
                        // matching "Hours" stores "Hours". GetUnitTypes is synchronous here, not
                        // awaited.
                        defaultEquipment.UnitType = allUnitTypes?.FirstOrDefault(x => string.Equals(x.Value, unitTypeNo, StringComparison.OrdinalIgnoreCase))?.Value;
                    }
                    #endregion UnitType
                    
                    #region Hours
                    // HasDefaultHours marks that a usable stored value existed, which lets a
                    // stored 0 be told apart from no default.
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_HOURS_UIFIELDTAG, out string hoursVal) && decimal.TryParse(hoursVal, out decimal result))
                    {
                        defaultEquipment.HasDefaultHours = true;
                        defaultEquipment.Hours = result;
                    }

                    // Time in and time out override a stored hours default only when both exist
                    // and both parse.
                    var hasTimeInUserDefault = eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_TIMEIN_UIFIELDTAG, out string timeInVal);
                    var hasTimeOutUserDefault = eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_TIMEOUT_UIFIELDTAG, out string timeOutVal);

                    // Both finds run before this check, so a time-in default without a time-out
                    // default is ignored. The subtraction can go negative: 22:00 in and 06:00 out
                    // give -16 hours.
                    if (hasTimeInUserDefault && hasTimeOutUserDefault && DateTime.TryParse(timeInVal, out DateTime timeInResult) && DateTime.TryParse(timeOutVal, out DateTime timeOutResult))
                    {
                        defaultEquipment.TimeIn = timeInResult;
                        defaultEquipment.TimeOut = timeOutResult;
                        // Only the time of day is used, so the date parts are ignored. For
                        // example, 07:30 to 16:00 gives 8.5 hours.
                        defaultEquipment.Hours = (decimal)(timeOutResult.TimeOfDay - timeInResult.TimeOfDay).TotalHours;
                        // Set true even when there was no stored hours default, so a valid time
                        // pair by itself marks hours as defaulted.
                        defaultEquipment.HasDefaultHours = true;
                    }
                    #endregion Hours

                    #region Units
                    // Units behave like hours: a text such as "abc" fails the parse and leaves
                    // both Units and HasDefaultUnits unset.
                    if (eqDefaults.FindUserDefault(UserDefaultConstants.EQUIPMENT_UNITS_UIFIELDTAG, out string unitsVal) && decimal.TryParse(unitsVal, out decimal unitsResult))
                    {
                        defaultEquipment.HasDefaultUnits = true;
                        defaultEquipment.Units = unitsResult;
                    }
                    #endregion Units
                }
                catch (Exception)
                {
                    // The group list, job, date and numbers gathered before the exception are all
                    // discarded together.
                    defaultEquipment = new CloudStorage.Equipment();
                }
            }
            return defaultEquipment;
        }
        #endregion Equipment

        #region Geolocation

        /// <summary>
        /// The job here comes only from the geotagging default; the shared SetDefaultJobDate list
        /// only affects whether this block runs.
        /// </summary>
        public async Task<GeolocationFilter> GetInitialGeolocationFilterWithUserDefaults()
        {
            var jobNo = string.Empty;
            // Starts as a plain new filter, so any value whose default is missing or unparseable
            // keeps the filter's initial value.
            GeolocationFilter defaultGeoFilter = new GeolocationFilter();
            List<UserDefault> geoDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.Geotagging);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if (geoDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    // Only a resolved job sets JobNo; the description is set either way.
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_JOBS_UIFIELDTAG, out jobNo))
                    {
                        // Only the geotagging job is read here. A shared job stored under
                        // SetDefaultJobDate does not fill this filter.
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultGeoFilter.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultGeoFilter.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Start Date
                    // Start and end dates are set independently, each from its own parseable text;
                    // no relation between them is enforced here.
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_STARTDATE_UIFIELDTAG, out string startDateVal) && DateTime.TryParse(startDateVal, out DateTime startDateResult))
                        defaultGeoFilter.StartDate = startDateResult;
                    #endregion Start Date

                    #region End Date
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_ENDDATE_UIFIELDTAG, out string endDateVal) && DateTime.TryParse(endDateVal, out DateTime endDateResult))
                        defaultGeoFilter.EndDate = endDateResult;
                    #endregion End Date

                    #region Employees
                    // The inner try keeps a bad employee list from reaching the outer catch, so
                    // the job and dates already set are kept.
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_EMPLOYEES_UIFIELDTAG, out string employeeDefaultStringVal))
                        try
                        {
                            // Expects a JSON array of employee numbers, such as ["100","205"]. Bad
                            // JSON or a literal null is swallowed, and EmployeeNos keeps its
                            // initial value.
                            defaultGeoFilter.EmployeeNos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(employeeDefaultStringVal).ToArray();
                        }
                        catch (Exception)
                        { }
                    #endregion Employees

                    #region Show Pins inside Job
                    // Only "true" or "false" in any letter case parse. Anything else leaves the
                    // filter flag at its initial value.
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_SHOWINSIDEJOB_UIFIELDTAG, out string showPinsInsideVal))
                        if (bool.TryParse(showPinsInsideVal, out bool insideJobResult))
                            defaultGeoFilter.ShowPinsInsideJobArea = insideJobResult;
                    #endregion Show Pins inside Job

                    #region Show Pins with no location
                    // Same rule as the inside-job flag: text such as "yes" or "1" does not parse
                    // and is ignored.
                    if (geoDefaults.FindUserDefault(UserDefaultConstants.GEOTAGGING_SHOWNOLOCATION_UIFIELDTAG, out string showPinsNoLocVal))
                        if (bool.TryParse(showPinsNoLocVal, out bool noLocationResult))
                            defaultGeoFilter.ShowPinsWithNoLocation = noLocationResult;
                    #endregion Show Pins with no location
                }
                catch (Exception)
                {
                    // Reached only by exceptions outside the inner employee try, such as a failing
                    // job lookup.
                    defaultGeoFilter = new GeolocationFilter();
                }
            }
            return defaultGeoFilter;
        }

        #endregion Geolocation

        #region Material

        /// <summary>
        /// Material keeps the source (vendor or warehouse) as JSON text, sends phase and cost code
        /// into the To fields, and fills items from either stored JSON shape.
        /// </summary>
        public async Task<MaterialHeader> GetInitialMaterialWithUserDefaults()
        {
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            MaterialHeader defaultMaterial = new MaterialHeader();
            // Both lists are read up front, and the date and job may come from either of them.
            List<UserDefault> materialUserDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.Materials);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if(materialUserDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {                
                try
                {
                    #region Material Date
                    // Date is handled first here, but because no later step depends on it, its
                    // position does not matter.
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // A date that does not parse leaves MaterialDate at its initial value and
                        // goes on to the next field.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultMaterial.MaterialDate = dateVal;
                        }
                    }
                    #endregion Material Date

                    #region Material From
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_FROM_UIFIELDTAG, out string fromJsonString))
                    {                        
                        // The saved text is checked for null before Contains is called on it
                        // below.
                        if (fromJsonString != null)
                        {
                            // A saved source containing the text "vendor_no" is treated as a
                            // vendor; anything else is read as a warehouse. CategoryNo becomes "V"
                            // or "W" to match.
                            if (fromJsonString.Contains("vendor_no"))
                            {
                                try
                                {
                                    // The vendor comes straight from the stored JSON and is not
                                    // matched against the vendor cache, unlike the purchase-order
                                    // vendor default.
                                    var defaultFromVendor = Newtonsoft.Json.JsonConvert.DeserializeObject<Vendors>(fromJsonString);
                                    defaultMaterial.vendor_full_description = defaultFromVendor?.vendor_full_description ?? string.Empty;
                                    if (!string.IsNullOrWhiteSpace(defaultFromVendor?.vendor_full_description))
                                    {
                                        // FromNo takes vendor_no from the JSON only when the
                                        // JSON's description is non-blank.
                                        defaultMaterial.FromNo = defaultFromVendor?.vendor_no;
                                        defaultMaterial.CategoryNo = "V";
                                    }
                                }
                                catch (Exception)
                                { }
                            }
                            else
                            {
                                try
                                {
                                    // Any text without "vendor_no", including JSON for another
                                    // type, is read as Warehouses. Fields that do not match leave
                                    // the description blank, so FromNo stays unset.
                                    var defaultFromWarehouse = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouses>(fromJsonString);
                                    defaultMaterial.warehouse_full_description = defaultFromWarehouse?.warehouse_full_description ?? string.Empty;
                                    if (!string.IsNullOrWhiteSpace(defaultFromWarehouse?.warehouse_full_description))
                                    {
                                        defaultMaterial.FromNo = defaultFromWarehouse?.warehouse_no;
                                        defaultMaterial.CategoryNo = "W";
                                    }
                                }
                                catch (Exception)
                                { }
                            }

                            // The raw JSON is kept even when it failed to deserialize or its
                            // description was blank, so FromNo may be empty while this holds text.
                            defaultMaterial.VendorOrWarehouseJson = fromJsonString;
                        }

                    }
                    #endregion Material From

                    #region Job
                    // Job follows the same rule as on the other screens: the material job wins
                    // over the shared SetDefaultJobDate job.
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultMaterial.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultMaterial.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Phase
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase list is fetched for the raw jobNo text, even if that job did
                        // not resolve above.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase));
                        defaultMaterial.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        // Material writes the resolved phase and cost code into the ToPhaseNo and
                        // ToCostCodeNo fields, not PhaseNo and CostCodeNo.
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultMaterial.ToPhaseNo = foundPhase?.phase_no;
                    }
                    #endregion Phase

                    #region Cost Code
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // Unlike equipment and quantity complete, no setting gates this lookup on
                        // a resolved job or phase; it runs whenever a cost-code default exists.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered: true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultMaterial.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultMaterial.ToCostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion Cost Code                    

                    #region Items
                    // The nested try means an item failure never reaches the outer catch, so the
                    // job, date, source and codes set above are kept.
                    if (materialUserDefaults.FindUserDefault(UserDefaultConstants.MATERIAL_ITEM_UIFIELDTAG, out string materialItemDefaultStringVal))
                        try
                        {
                            // For example, two entries where only the first has a Unit send the
                            // whole text down the MaterialItem branch; when both have a Unit, each
                            // is mapped.
                            var defaultWebItemModelList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WebItemModel>>(materialItemDefaultStringVal);
                            var actualDefaultMaterialItemList = new List<MaterialItem>();

                            // Two stored shapes are accepted. A WebItemModel list where every
                            // entry has a Unit is mapped item by item. Otherwise the text is read
                            // directly as MaterialItem objects, which are all preselected.
                            if (defaultWebItemModelList == null || defaultWebItemModelList.Any(x => x.Unit == null))
                            {
                                //Use this deserialization if they have a list I cannot do anything with.
                                actualDefaultMaterialItemList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MaterialItem>>(materialItemDefaultStringVal);
                                // A literal JSON null yields a null list here; the inner catch
                                // absorbs the error, and MaterialItems keeps its initial value.
                                foreach (var item in actualDefaultMaterialItemList)
                                {
                                    // Items read in this shape start selected, so a restored list
                                    // is ready to submit without picking each item again.
                                    item.IsSelected = true;
                                }
                            }
                            else
                            {
                                foreach (var item in defaultWebItemModelList)
                                {
                                    // The mapper builds each MaterialItem from one WebItemModel
                                    // entry, in list order.
                                    actualDefaultMaterialItemList.Add(UserDefaultsMapper.MapWebItemModelToMaterialItem(item));
                                }
                            }
                            
                            // Item failures stay inside the inner catch, so a bad item list never
                            // discards the header defaults already set.
                            defaultMaterial.MaterialItems = actualDefaultMaterialItemList ?? new List<MaterialItem>();
                        }
                        catch (Exception)
                        {
                            //Do nothing because it's okay not to default this.
                        }
                    #endregion Items
                }
                catch(Exception)
                {
                    // Clears everything, including items already restored inside the inner try.
                    defaultMaterial = new MaterialHeader();
                }
            }

            // A partly filled header is returned whenever some fields resolved and no exception
            // reached the outer catch.
            return defaultMaterial;
        }

        #endregion Material

        #region Note

        /// <summary>
        /// Subject and note text are copied as stored; category and priority must match an existing
        /// record.
        /// </summary>
        public async Task<Note> GetInitialNoteWithUserDefaults()
        {
            // dateValue and jobNo are declared outside because the out arguments in the job and
            // date checks may come from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            Note defaultNote = new Note();
            List<UserDefault> noteDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.Notes);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if (noteDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    // The note's own job default wins; the shared job is read only when the note
                    // has none.
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultNote.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultNote.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Date
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves NoteDate at its initial value and goes on.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultNote.NoteDate = dateVal;
                        }
                    }
                    #endregion Date

                    #region Subject
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_SUBJECT_UIFIELDTAG, out string subjectVal))
                    {
                        // Free text is copied as stored, with no trimming or length check here.
                        defaultNote.Subject = subjectVal;
                    }
                    #endregion Subject

                    #region Category
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_CATEGORY_UIFIELDTAG, out string categoryNo))
                    {
                        // Categories match note_category_no ignoring case, and CategoryNo takes
                        // the cached spelling.
                        NoteCategories foundCategory = (await _maintenanceBusiness.GetNoteCategoriesAsync())?.FirstOrDefault(x => string.Equals(x.note_category_no, categoryNo, StringComparison.OrdinalIgnoreCase));
                        defaultNote.note_category_full_description = foundCategory?.note_category_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCategory?.note_category_full_description))
                            defaultNote.CategoryNo = foundCategory?.note_category_no;
                    }
                    #endregion Category

                    #region Priority
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_PRIORITY_UIFIELDTAG, out string priorityNo))
                    {
                        NotePriorities foundPriority = (await _maintenanceBusiness.GetNotePrioritiesAsync())?.FirstOrDefault(x => string.Equals(x.note_priority_no, priorityNo, StringComparison.OrdinalIgnoreCase));
                        // Unlike the other lookups, a missing priority leaves this description
                        // null rather than an empty string.
                        defaultNote.note_priority_full_description = foundPriority?.note_priority_full_description;
                        // PriorityNo is set only when the cached priority has a non-blank
                        // description.
                        if (!string.IsNullOrWhiteSpace(foundPriority?.note_priority_full_description))
                            defaultNote.PriorityNo = foundPriority?.note_priority_no;
                    }
                    #endregion Priority

                    #region Note
                    if (noteDefaults.FindUserDefault(UserDefaultConstants.NOTE_NOTE_UIFIELDTAG, out string noteVal))
                    {
                        // Copied as stored, like the subject.
                        defaultNote.NoteText = noteVal;
                    }
                    #endregion Note
                }
                catch (Exception)
                {
                    defaultNote = new Note();
                }
            }
            return defaultNote;
        }

        #endregion Note

        #region Purchase Order

        /// <summary>
        /// Format and description are copied as stored; the vendor must match a cached vendor.
        /// </summary>
        public async Task<PurchaseOrderHeader> GetInitialPurchaseOrderWithUserDefaults()
        {
            // jobNo and dateValue live outside their blocks because the out arguments may come
            // from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            PurchaseOrderHeader defaultPO = new PurchaseOrderHeader();
            List<UserDefault> poDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.PurchaseOrder);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if (poDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    // The PO job wins over the shared job, which is read only when the PO has
                    // none.
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultPO.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultPO.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region PO Date
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves PurchaseOrderDate at its initial value.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultPO.PurchaseOrderDate = dateVal;
                        }
                    }
                    #endregion PO Date

                    #region Vendor
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_VENDOR_UIFIELDTAG, out string vendorNo))
                    {
                        // GetVendorsAsync takes no arguments, and the match ignores case on
                        // vendor_no.
                        Vendors foundVendor = (await _maintenanceBusiness.GetVendorsAsync())?.FirstOrDefault(x => string.Equals(x.vendor_no, vendorNo, StringComparison.OrdinalIgnoreCase));
                        defaultPO.vendor_full_description = foundVendor?.vendor_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundVendor?.vendor_full_description))
                            defaultPO.VendorNo = foundVendor?.vendor_no;
                    }
                    #endregion Vendor

                    #region Amount
                    // HasDefaultAmount is set only when the text parses as a decimal, so the
                    // screen can tell a saved 0 from no default at all.
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_AMOUNT_UIFIELDTAG, out string amountVal) && decimal.TryParse(amountVal, out decimal amountResult))
                    {
                        defaultPO.HasDefaultAmount = true;
                        defaultPO.Amount = amountResult;
                    }
                    #endregion Amount

                    #region Description
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_DESCRIPTION_UIFIELDTAG, out string descriptionVal))
                    {
                        // Description is free text copied as stored.
                        defaultPO.Description = descriptionVal;
                    }
                    #endregion Description

                    #region Items
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_ITEMS_UIFIELDTAG, out string purchaseOrderItemsJson))
                        try
                        {
                            // This expects the camel-cased WebItemModel text written by
                            // ConvertPOItemsToUserDefaultSerializedString; any entry missing a
                            // Unit sends the whole text down the PurchaseOrderItem branch.
                            var defaultWebItemModelList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WebItemModel>>(purchaseOrderItemsJson);
                            var actualDefaultPurchaseOrderItemList = new List<PurchaseOrderItem>();

                            // Same two-shape rule as material items. Without a Unit on every
                            // entry, the text is read directly as PurchaseOrderItem objects and
                            // each is preselected.
                            if (defaultWebItemModelList == null || defaultWebItemModelList.Any(x => x.Unit == null))
                            {
                                //Use this deserialization if they have a list I cannot do anything with.
                                actualDefaultPurchaseOrderItemList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PurchaseOrderItem>>(purchaseOrderItemsJson);
                                foreach (var item in actualDefaultPurchaseOrderItemList)
                                {
                                    item.IsSelected = true;
                                }
                            }
                            else
                            {
                                foreach (var item in defaultWebItemModelList)
                                {
                                    // Each WebItemModel entry is mapped to one PurchaseOrderItem,
                                    // in list order.
                                    actualDefaultPurchaseOrderItemList.Add(UserDefaultsMapper.MapWebItemModelToPOItem(item));
                                }
                            }
                            
                            // A JSON literal null in the second branch makes the foreach above
                            // throw, and the inner catch leaves PurchaseOrderItems untouched.
                            defaultPO.PurchaseOrderItems = actualDefaultPurchaseOrderItemList ?? new List<PurchaseOrderItem>();
                        }
                        catch (Exception)
                        {
                            //Do nothing because it's okay not to default this.
                        }
                    #endregion Items

                    #region Format
                    // Format is copied as stored; no list of valid formats is checked here.
                    if (poDefaults.FindUserDefault(UserDefaultConstants.PURCHASEORDER_FORMAT_UIFIELDTAG, out string format))
                    {
                        defaultPO.Format = format;
                    }
                    #endregion Format
                }
                catch (Exception)
                {
                    // Items restored in the inner try are discarded along with the header fields.
                    defaultPO = new PurchaseOrderHeader();
                }
            }
            return defaultPO;
        }

        #endregion Purchase Order

        #region QuantityComplete

        /// <summary>
        /// Quantity complete needs company settings for the phase gate on cost code. Its job, date,
        /// phase and cost code otherwise follow the equipment pattern.
        /// </summary>
        public async Task<QuantityComplete> GetInitialQuantityCompleteWithUserDefaults()
        {
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            QuantityComplete defaultQC = new QuantityComplete();
            List<UserDefault> qcDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.QuantityComplete);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));
            // Only IsPhaseEnabled is read from these settings in this method.
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            if (qcDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        // The first job returned for the raw text is taken, as on the other
                        // screens.
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultQC.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultQC.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Date
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves QuantityDate at its initial value.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultQC.QuantityDate = dateVal;
                        }
                    }
                    #endregion Date

                    #region Phase
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase list is fetched for the raw jobNo text, resolved or not.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase));
                        defaultQC.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultQC.PhaseNo = foundPhase?.phase_no;
                    }
                    #endregion Phase

                    #region Cost Code
                    // Same gating as equipment: the cost code needs the job, and the phase too
                    // when phases are enabled.
                    bool requiredFieldsFilled = false;
                        // For example, with phases disabled and JobNo resolved to "J100", the flag
                        // is true even when no phase default exists.
                        if (companySettings != null && companySettings.IsPhaseEnabled)
                            requiredFieldsFilled = !string.IsNullOrWhiteSpace(defaultQC.JobNo) && !string.IsNullOrWhiteSpace(defaultQC.PhaseNo);
                        else
                            requiredFieldsFilled = !string.IsNullOrWhiteSpace(defaultQC.JobNo);

                    //Job, or both Job and Phase, need to be defaulted before the Cost Code.
                    if (requiredFieldsFilled && qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // The lookup passes the raw job and phase text, while the gate above
                        // checked the resolved values.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered: true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultQC.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultQC.CostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion Cost Code
                    
                    #region Quanity
                    // HasDefaultQuantity is set only when the saved text parses, so a saved 0
                    // still counts as a default.
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_QUANTITY_UIFIELDTAG, out string quantityVal) && decimal.TryParse(quantityVal, out decimal quantityResult))
                    {
                        defaultQC.HasDefaultQuantity = true;
                        defaultQC.Quantity = quantityResult;
                    }
                    #endregion Quanity

                    #region UnitOfMeasure
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_UNITOFMEASURE_UIFIELDTAG, out string unitsOfMeasureNo))
                    {
                        // Called with no item filter and the enum's zero value as the source, then
                        // searched case-insensitively by unit_no.
                        UnitsOfMeasure foundUnitOfMeasure = (await _maintenanceBusiness.GetUnitsOfMeasureAsync(null, default(AppConfigurationFL.TransactionSource)))?.FirstOrDefault(x => string.Equals(x.unit_no, unitsOfMeasureNo, StringComparison.OrdinalIgnoreCase));
                        defaultQC.unit_of_measure_full_description = foundUnitOfMeasure?.unit_of_measure_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundUnitOfMeasure?.unit_of_measure_full_description))
                            defaultQC.UnitNo = foundUnitOfMeasure?.unit_no;
                    }
                    #endregion UnitOfMeasure

                    #region Note
                    if (qcDefaults.FindUserDefault(UserDefaultConstants.QUANTITYCOMPLETE_NOTE_UIFIELDTAG, out string noteVal))
                    {
                        // The note is copied as stored.
                        defaultQC.Note = noteVal;
                    }
                    #endregion Note
                }
                catch (Exception)
                {
                    // Everything gathered so far is dropped when the outer catch runs.
                    defaultQC = new QuantityComplete();
                }
            }
            return defaultQC;
        }

        #endregion QuantityComplete

        #region RFC

        /// <summary>
        /// Estimated income, cost, quantity and units are parsed as decimals; a value that does not
        /// parse is skipped without error.
        /// </summary>
        public async Task<Rfc> GetInitialRFCWithUserDefaults()
        {
            // RFC has no code lookups besides the job; every other field is copied or parsed.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            Rfc defaultRfc = new Rfc();
            List<UserDefault> rfcDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.RFC);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if (rfcDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    // The RFC job wins over the shared job.
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultRfc.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultRfc.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region RFC Date
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves RFCDate at its initial value.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultRfc.RFCDate = dateVal;
                        }
                    }
                    #endregion RFC Date

                    #region RespondBy Date
                    // Respond-by has no shared fallback; only the RFC's own default is read.
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_RESPONDBYDATE_UIFIELDTAG, out string respondByDateVal) && DateTime.TryParse(respondByDateVal, out DateTime respondByDateResult))
                        defaultRfc.RespondByDate = respondByDateResult;
                    #endregion RespondBy Date

                    #region Estimated Income
                    // Unlike the PO amount, no Has flag is set, so a parsed 0 cannot be told apart
                    // from no default.
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_ESTIMATEDINCOME_UIFIELDTAG, out string estIncomeVal) && decimal.TryParse(estIncomeVal, out decimal estIncomeResult))
                        defaultRfc.EstimatedIncome = estIncomeResult;
                    #endregion Estimated Income

                    #region Estimated Cost
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_ESTIMATEDCOST_UIFIELDTAG, out string estCostVal) && decimal.TryParse(estCostVal, out decimal estCostResult))
                        defaultRfc.EstimatedCost = estCostResult;
                    #endregion Estimated Cost

                    #region Quantity
                    // Quantity and units are parsed separately, and one failing does not affect
                    // the other.
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_QUANTITY_UIFIELDTAG, out string quantityVal) && decimal.TryParse(quantityVal, out decimal quantityResult))
                        defaultRfc.Quantity = quantityResult;
                    #endregion Quantity

                    #region Units
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_UNITS_UIFIELDTAG, out string unitsVal) && decimal.TryParse(unitsVal, out decimal unitsResult))
                        defaultRfc.Units = unitsResult;
                    #endregion Units

                    #region Description
                    if (rfcDefaults.FindUserDefault(UserDefaultConstants.RFC_DESCRIPTION_UIFIELDTAG, out string descriptionVal))
                    {
                        // Copied as stored.
                        defaultRfc.Description = descriptionVal;
                    }
                    #endregion Description
                }
                catch (Exception)
                {
                    defaultRfc = new Rfc();
                }
            }
            return defaultRfc;
        }

        #endregion RFC

        #region Timecards

        /// <summary>
        /// Fields are filled in a fixed order: group, employee, job, date, phase, cost code, then
        /// the employee-owned fields, amounts and times.
        /// </summary>
        public async Task<CloudStorage.Timecard> GetInitialSingleTimecardWithUserDefaults()
        {
            // Both are declared outside their blocks because the out arguments in the job and date
            // checks may come from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            // Starts blank; any field whose default is missing, or fails its lookup or parse,
            // keeps its initial value.
            CloudStorage.Timecard defaultTimecard = new CloudStorage.Timecard();
            List<UserDefault> singleTimecardUserDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.SingleTimecard);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));
            // Gates trade, shift, equipment and quantity, and is passed on to the employee step,
            // where ShowTrade decides whether the employee's trade is copied.
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            if (singleTimecardUserDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Group
                    // GroupID takes the saved text even when the group lookup returns null.
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_GROUP_UIFIELDTAG, out string groupId))
                    {
                        defaultTimecard.GroupID = groupId;
                        // The view model may be null while GroupID still holds the saved text.
                        defaultTimecard.TimecardGroup = await _employeeGroupsBusiness.GetEmployeeGroupViewModelByIdAsync(groupId);
                    }
                    #endregion Group

                    #region Employee
                    // The employee is resolved before earn code, trade, shift and equipment. This
                    // lets the employee's own values fill those fields first, and the user
                    // defaults below only fill what is still blank.
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_EMPLOYEE_UIFIELDTAG, out string employeeNo))
                    {
                        var employee = await _maintenanceBusiness.GetEmployeeByEmployeeNoAsync(employeeNo);
                        defaultTimecard.employee_full_description = employee?.employee_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(employee?.employee_full_description))
                        {
                            defaultTimecard.EmployeeNo = employee?.employee_no;
                            // This clears earn code, trade, equipment and shift, then refills them
                            // from the employee, so the later blocks see blanks only where the
                            // employee has no value.
                            await SetEmployeeDefaultsFromDefaultedEmployee(defaultTimecard, employee, companySettings);
                        }
                    }
                    #endregion Employee

                    #region Job
                    // The timecard job wins over the shared job.
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_JOB_UIFIELDTAG, out jobNo) || 
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultTimecard.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultTimecard.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Date
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_DATE_UIFIELDTAG, out dateValue) ||
                        jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves TimecardDate at its initial value.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultTimecard.TimecardDate = dateVal;
                        }
                    }
                    #endregion Date

                    #region Phase
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase list is fetched for the raw jobNo text, resolved or not.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase) );
                        defaultTimecard.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultTimecard.PhaseNo = foundPhase?.phase_no;
                    }

                    #endregion Phase

                    #region Cost Code
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // Unlike equipment, no setting gates this lookup on a resolved job or
                        // phase.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered: true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultTimecard.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultTimecard.CostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion Cost Code

                    #region Earn Code
                    //For Single Timecard, this should only be set from the employee default.  
                    //So unless the employee default has been set and returned nothing, then set from the user default, otherwise skip.
                    if (string.IsNullOrWhiteSpace(defaultTimecard.EarnTypeNo) &&
                        singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_EARNCODE_UIFIELDTAG, out string earnCodeNo))
                    {
                        // For example, if the employee's earn type "REG" resolved, EarnTypeNo is
                        // non-blank and this block is skipped; if the employee had none, the
                        // cleared null lets the saved earn code apply.
                        EarnCodes foundEarnCode = (await _maintenanceBusiness.GetEarnCodesAsync(true))?.FirstOrDefault(x => string.Equals(x.earn_type_no, earnCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultTimecard.earn_code_full_description = foundEarnCode?.earn_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundEarnCode?.earn_code_full_description))
                        {
                            defaultTimecard.EarnTypeNo = foundEarnCode?.earn_type_no;
                            // foundEarnCode is known to be non-null here, because the description
                            // check just above passed.
                            defaultTimecard.earn_type_flag = foundEarnCode.earn_type_flag;
                        }
                    }
                    #endregion Earn Code

                    #region Trade
                    //For Single Timecard, this should only be set from the employee default.  
                    //So unless the employee default has been set and returned nothing, then set from the user default, otherwise skip.
                    if (string.IsNullOrWhiteSpace(defaultTimecard.TradeNo) && companySettings != null && companySettings.ShowTrade)
                    {
                        // Both a blank TradeNo and ShowTrade are required, so with trade hidden no
                        // trade default is applied.
                        if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_TRADE_UIFIELDTAG, out string tradeNo))
                        {
                            Trades foundTrade = (await _maintenanceBusiness.GetTradesAsync())?.FirstOrDefault(x => string.Equals(x.trade_no, tradeNo, StringComparison.OrdinalIgnoreCase));
                            defaultTimecard.trade_full_description = foundTrade?.trade_full_description ?? string.Empty;
                            if (!string.IsNullOrWhiteSpace(foundTrade?.trade_full_description))
                                defaultTimecard.TradeNo = foundTrade?.trade_no;
                        }
                    }
                    #endregion Trade

                    #region Shift
                    //For Single Timecard, this should only be set from the employee default.  
                    //So unless the employee default has been set and returned nothing, then set from the user default, otherwise skip.
                    if (string.IsNullOrWhiteSpace(defaultTimecard.ShiftNo) && companySettings != null && companySettings.ShowShift)
                    {
                        // This path requires ShowShift, while the employee's default_shift was
                        // copied without it.
                        if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_SHIFT_UIFIELDTAG, out string shiftNo))
                        {
                            Shifts foundShift = (await _maintenanceBusiness.GetShiftsAsync())?.FirstOrDefault(x => string.Equals(x.shift_no, shiftNo, StringComparison.OrdinalIgnoreCase));
                            defaultTimecard.shift_full_description = foundShift?.shift_full_description ?? string.Empty;
                            if (!string.IsNullOrWhiteSpace(foundShift?.shift_full_description))
                                defaultTimecard.ShiftNo = foundShift?.shift_no;
                        }
                    }
                    #endregion Shift

                    #region Equipment
                    //For Single Timecard, this should only be set from the employee default.  
                    //So unless the employee default has been set and returned nothing, then set from the user default, otherwise skip.
                    if (string.IsNullOrWhiteSpace(defaultTimecard.EquipmentNo) && companySettings != null && companySettings.ShowEquipment)
                    {
                        // Runs only when the employee supplied no equipment and equipment is
                        // shown.
                        if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_EQUIPMENT_UIFIELDTAG, out string eqNo))
                        {
                            CasEquipment foundEquipment = (await _maintenanceBusiness.GetEquipmentAsync(true))?.FirstOrDefault(x => string.Equals(x.equipment_no, eqNo, StringComparison.OrdinalIgnoreCase));
                            defaultTimecard.equipment_full_description = foundEquipment?.equipment_full_description ?? string.Empty;
                            if (!string.IsNullOrWhiteSpace(foundEquipment?.equipment_full_description))
                                defaultTimecard.EquipmentNo = foundEquipment?.equipment_no;
                        }
                    }
                    #endregion Equipment

                    #region Amount
                    // HasDefaultAmount is set only when the text parses, so a saved 0 is kept as a
                    // real default.
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_AMOUNT_UIFIELDTAG, out string amountVal) && decimal.TryParse(amountVal, out decimal amountResult))
                    {
                        defaultTimecard.HasDefaultAmount = true;
                        defaultTimecard.Amount = amountResult;
                    }
                    #endregion Amount

                    #region Hours
                    // This hours value can be replaced below when a valid time-in and time-out
                    // pair exists.
                    if (singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_HOURS_UIFIELDTAG, out string hoursVal) && decimal.TryParse(hoursVal, out decimal result))
                    {
                        defaultTimecard.HasDefaultHours = true;
                        defaultTimecard.Hours = result;
                    }
                    #endregion Hours

                    #region Quantity
                    // With ShowQuantity off, a stored quantity is ignored.
                    if ((companySettings != null && companySettings.ShowQuantity) && singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_QUANTITY_UIFIELDTAG, out string quantityVal) && decimal.TryParse(quantityVal, out decimal quantityResult))
                        defaultTimecard.JCQuantity = quantityResult;
                    #endregion Quantity

                    #region Time In/Out
                    // Both finds run before the combined check, so a lone time-in or time-out
                    // default sets nothing.
                    var hasTimeInUserDefault = singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_TIMEIN_UIFIELDTAG, out string timeInVal);
                    var hasTimeOutUserDefault = singleTimecardUserDefaults.FindUserDefault(UserDefaultConstants.TIMECARD_TIMEOUT_UIFIELDTAG, out string timeOutVal);

                    // When both times parse, Hours is recomputed from them and replaces any stored
                    // hours default. HasDefaultHours is left as the hours block set it.
                    if (hasTimeInUserDefault && hasTimeOutUserDefault && DateTime.TryParse(timeInVal, out DateTime timeInResult) && DateTime.TryParse(timeOutVal, out DateTime timeOutResult))
                    {
                        defaultTimecard.StartTime = timeInResult;
                        defaultTimecard.StopTime = timeOutResult;
                        // Only the time of day counts: 08:00 in and 17:30 out give 9.5 hours
                        // whatever dates the texts carry.
                        defaultTimecard.Hours = (decimal)(timeOutResult.TimeOfDay - timeInResult.TimeOfDay).TotalHours;
                    }
                    #endregion Time In/Out

                    #region Description
                    // Assigned unconditionally: with no description default, TCDescription becomes
                    // null. The value is taken as stored, first match only.
                    defaultTimecard.TCDescription = singleTimecardUserDefaults.FirstOrDefault(x => x.FieldTag == UserDefaultConstants.TIMECARD_DESCRIPTION_UIFIELDTAG)?.Value;
                    #endregion Description

                }
                catch (Exception)
                {
                    // The outer catch drops every value set so far, including those from the
                    // employee step.
                    defaultTimecard = new CloudStorage.Timecard();
                }
            }
            // Exceptions thrown before the try, while reading defaults or settings, propagate
            // instead of returning a blank timecard.
            return defaultTimecard;
        }

        #endregion Timecards

        #region Weather

        /// <summary>
        /// Temperature, humidity and wind speed are parsed as whole numbers; conditions, direction
        /// and note are copied as stored.
        /// </summary>
        public async Task<Weather> GetInitialWeatherWithUserDefaults()
        {
            // Both are declared outside their blocks because the out arguments in the job and date
            // checks may come from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            Weather defaultWeather = new Weather();
            List<UserDefault> weatherDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.Weather);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));

            if (weatherDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Job
                    // The weather job wins over the shared job.
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_JOB_UIFIELDTAG, out jobNo) || 
                               jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultWeather.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultWeather.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Weather Date
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_DATE_UIFIELDTAG, out dateValue) ||
                                       jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        // An unparseable date leaves WeatherDate at its initial value.
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultWeather.WeatherDate = dateVal;
                        }
                    }
                    #endregion Weather Date

                    #region Weather Time
                    // Only the time part is meaningful to a time field; TryParse fills the date
                    // with today when the text has none.
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_TIME_UIFIELDTAG, out string timeVal) && DateTime.TryParse(timeVal, out DateTime timeResult))
                        defaultWeather.WeatherTime = timeResult;
                    #endregion Weather Time

                    #region Conditions
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_CONDITIONS_UIFIELDTAG, out string conditionsVal))
                    {
                        // Conditions are free text copied as stored.
                        defaultWeather.GeneralConditions = conditionsVal;
                    }
                    #endregion Conditions

                    #region Temp
                    // Whole numbers only: text like "72.5" fails int.TryParse and leaves the field
                    // unset.
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_TEMPERATURE_UIFIELDTAG, out string tempVal) && int.TryParse(tempVal, out int tempResult))
                        defaultWeather.Temperature = tempResult;
                    #endregion Temp

                    #region Humidity
                    // Humidity follows the temperature rule: whole numbers only, and text such as
                    // "55%" is skipped.
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_HUMIDITY_UIFIELDTAG, out string humidityVal) && int.TryParse(humidityVal, out int humidityResult))
                        defaultWeather.Humidity = humidityResult;
                    #endregion Humidity

                    #region WindSpeed
                    // Wind speed takes whole numbers only; a failed parse leaves it unset.
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_WINDSPEED_UIFIELDTAG, out string windSpeedVal) && int.TryParse(windSpeedVal, out int windSpeedRes))
                        defaultWeather.WindSpeed = windSpeedRes;
                    #endregion WindSpeed

                    #region WindDirection
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_WINDDIRECTION_UIFIELDTAG, out string windDirectionVal))
                    {
                        // Direction is free text, not checked against any list.
                        defaultWeather.WindDirection = windDirectionVal;
                    }
                    #endregion WindDirection

                    #region Note
                    if (weatherDefaults.FindUserDefault(UserDefaultConstants.WEATHER_NOTE_UIFIELDTAG, out string noteVal))
                    {
                        // Copied as stored.
                        defaultWeather.WeatherNote = noteVal;
                    }
                    #endregion Note
                }
                catch (Exception)
                {
                    // Any exception reaching this catch resets every weather field at once.
                    defaultWeather = new Weather();
                }
            }
            return defaultWeather;
        }

        #endregion Weather

        #region Expenses

        /// <summary>
        /// Expenses reuse the Timecard model, so several expense values land in timecard fields.
        /// </summary>
        public async Task<CloudStorage.Timecard> GetInitialExpenseWithUserDefaults()
        {
            // Both are declared outside their blocks because the out arguments in the job and date
            // checks may come from either list.
            string jobNo = string.Empty;
            string dateValue = string.Empty;
            CloudStorage.Timecard defaultExpense = new CloudStorage.Timecard();
            List<UserDefault> expenseUserDefaults = await GetUserDefaultByUIFunctionAsync(UIFunction.ExpenseTracking);
            List<UserDefault> jobAndDateUserDefaults = await GetUserDefaultByUIFunctionAsync((UIFunction.SetDefaultJobDate));
            // Used only by the employee step, where ShowTrade decides whether the employee's trade
            // is copied.
            CompanySetting companySettings = await _settingsBusiness.GetCompanySettingsAsync();

            if (expenseUserDefaults.Count > 0 || jobAndDateUserDefaults.Count > 0)
            {
                try
                {
                    #region Timecard Date
                    // Date comes first here, with the shared date as fallback when the expense has
                    // none.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_DATE_UIFIELDTAG, out dateValue) ||
                                       jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.DATE_UIFIELDTAG, out dateValue))
                    {
                        if (DateTime.TryParse(dateValue, out DateTime dateVal))
                        {
                            defaultExpense.TimecardDate = dateVal;
                        }
                    }
                    #endregion Timecard Date

                    #region Employee
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_EMPLOYEE_UIFIELDTAG, out string employeeNo))
                    {
                        var employee = await _maintenanceBusiness.GetEmployeeByEmployeeNoAsync(employeeNo);
                        defaultExpense.employee_full_description = employee?.employee_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(employee?.employee_full_description))
                        {
                            defaultExpense.EmployeeNo = employee?.employee_no;
                            // Runs only when the employee lookup found a non-blank description, so
                            // an unknown employee number changes no other fields.
                            await SetEmployeeDefaultsFromDefaultedEmployee(defaultExpense, employee, companySettings);
                        }
                    }
                    #endregion Employee

                    #region ExpenseCategory
                    // The category is stored as its numeric ID; non-integer text is ignored.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_EXPENSECATEGORY_UIFIELDTAG, out string expenseCategoryVal) && int.TryParse(expenseCategoryVal, out int expenseCategoryResult))
                        defaultExpense.ExpenseCategoryID = expenseCategoryResult;
                    #endregion ExpenseCategory

                    #region Rate Quantity
                    // If both a fixed-rate amount and a mileage value parse, mileage is read
                    // second and wins.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_FIXEDRATEAMOUNT_UIFIELDTAG, out string fixedRateVal) && decimal.TryParse(fixedRateVal, out decimal fixedRateResult))
                        defaultExpense.RateQuantity = fixedRateResult;

                    // For example, a fixed rate of "25" and a mileage of "40" leave RateQuantity
                    // at 40.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_MILAGE_UIFIELDTAG, out string mileageVal) && decimal.TryParse(mileageVal, out decimal mileageResult))
                        defaultExpense.RateQuantity = mileageResult;
                    #endregion Rate Quantity

                    #region Amount
                    // The begin-odometer value is stored in Amount. A parsed amount default
                    // further down overwrites it.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_BEGINODOMETER_UIFIELDTAG, out string beginOdoVal) && decimal.TryParse(beginOdoVal, out decimal beginOdoResult))
                        defaultExpense.Amount = beginOdoResult;
                    #endregion Amount

                    #region End Odometer
                    // The end odometer has its own field, so it is never overwritten by the amount
                    // default.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_ENDODOMETER_UIFIELDTAG, out string endOdoVal) && decimal.TryParse(endOdoVal, out decimal endOdoResult))
                        defaultExpense.EndOdometer = endOdoResult;
                    #endregion End Odometer

                    #region Job
                    // The expense job wins over the shared job.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_JOB_UIFIELDTAG, out jobNo) || 
                                       jobAndDateUserDefaults.FindUserDefault(UserDefaultConstants.JOB_UIFIELDTAG, out jobNo))
                    {
                        Jobs foundJob = (await _maintenanceBusiness.GetJobsAsync(true, jobNo))?.FirstOrDefault();
                        defaultExpense.job_full_description = foundJob?.job_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundJob?.job_full_description))
                            defaultExpense.JobNo = foundJob?.job_no;
                    }
                    #endregion Job

                    #region Phase
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_PHASE_UIFIELDTAG, out string phaseNo))
                    {
                        // The phase list is fetched for the raw jobNo text, resolved or not.
                        Phases foundPhase = (await _maintenanceBusiness.GetPhasesAsync(true, jobNo))?.FirstOrDefault(x => string.Equals(x.phase_no, phaseNo, StringComparison.OrdinalIgnoreCase));
                        defaultExpense.phase_full_description = foundPhase?.phase_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundPhase?.phase_full_description))
                            defaultExpense.PhaseNo = foundPhase?.phase_no;
                    }

                    #endregion Phase

                    #region CostCode
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_COSTCODE_UIFIELDTAG, out string costCodeNo))
                    {
                        // No setting gates this lookup on a resolved job or phase.
                        CostCodes foundCostCode = (await _maintenanceBusiness.GetCostCodesAsync(jobNo, phaseNo, isFiltered: true))?.FirstOrDefault(x => string.Equals(x.cost_code_no, costCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultExpense.cost_code_full_description = foundCostCode?.cost_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundCostCode?.cost_code_full_description))
                            defaultExpense.CostCodeNo = foundCostCode?.cost_code_no;
                    }
                    #endregion CostCode

                    #region EarnCode
                    //For Expenses, this should only be set from the employee default.  
                    //So unless the employee default has been set and returned nothing, then set from the user default, otherwise skip.
                    if (string.IsNullOrWhiteSpace(defaultExpense.EarnTypeNo) &&
                        expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_EARNCODE_UIFIELDTAG, out string earnCodeNo))
                    {
                        // Reached only when the employee step left EarnTypeNo blank, or no
                        // employee was defaulted.
                        EarnCodes foundEarnCode = (await _maintenanceBusiness.GetEarnCodesAsync(true))?.FirstOrDefault(x => string.Equals(x.earn_type_no, earnCodeNo, StringComparison.OrdinalIgnoreCase));
                        defaultExpense.earn_code_full_description = foundEarnCode?.earn_code_full_description ?? string.Empty;
                        if (!string.IsNullOrWhiteSpace(foundEarnCode?.earn_code_full_description))
                        {
                            defaultExpense.EarnTypeNo = foundEarnCode?.earn_type_no;
                            // foundEarnCode is known to be non-null here, because the description
                            // check just above passed.
                            defaultExpense.earn_type_flag = foundEarnCode.earn_type_flag;
                        }
                    }
                    #endregion EarnCode

                    #region Amount
                    // Read after the begin odometer, so a valid amount default replaces the
                    // odometer value in Amount.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_AMOUNT_UIFIELDTAG, out string amountVal) && decimal.TryParse(amountVal, out decimal amountResult))
                    {
                        // Only this amount path sets HasDefaultAmount. An odometer value left in
                        // Amount does not set the flag.
                        defaultExpense.HasDefaultAmount = true;
                        defaultExpense.Amount = amountResult;
                    }
                    #endregion Amount

                    #region Description
                    // Assigned unconditionally, so with no description default TCDescription
                    // becomes null; only the first matching row is used.
                    defaultExpense.TCDescription = expenseUserDefaults.FirstOrDefault(x => x.FieldTag == UserDefaultConstants.EXPENSETRACKING_DESCRIPTION_UIFIELDTAG)?.Value;
                    #endregion Description

                    #region Payment Method
                    // The payment type must parse as a byte, 0 to 255; anything else leaves
                    // ExpensePaymentTypeID unset.
                    if (expenseUserDefaults.FindUserDefault(UserDefaultConstants.EXPENSETRACKING_PAYMENTTYPE_UIFIELDTAG, out string paymentTypeVal) && byte.TryParse(paymentTypeVal, out byte paymentTypeResult))
                        defaultExpense.ExpensePaymentTypeID = paymentTypeResult;
                    #endregion Payment Method
                }
                catch (Exception)
                {
                    // Discards the employee-derived fields too, so the caller gets a plain blank
                    // Timecard.
                    defaultExpense = new CloudStorage.Timecard();
                }
            }
            return defaultExpense;
        }

        #endregion Expenses

        #endregion PerformDefaulting

        #region Convert Items to Defaultable Strings

        /// <summary>
        /// JobNo is required because items and units are looked up per job. It is checked before
        /// the item list, so a header with no items still throws when JobNo is blank.
        /// </summary>
        public async Task<string> ConvertMaterialItemsToUserDefaultSerializedString(MaterialHeader materialHeaderModel)
        {
            // Checked before the item list, so this throws even for a header with no items.
            if (string.IsNullOrWhiteSpace(materialHeaderModel.JobNo))
                throw new ArgumentNullException("JobNo must have a value in order to save MaterialItem defaults.");

            // No items means nothing to store, so an empty string is returned without any lookups.
            if (materialHeaderModel?.MaterialItems == null || !materialHeaderModel.MaterialItems.Any())
                return string.Empty;

            // Items not found for the job are passed to the mapper as null.
            var allItemsFromJob = await _maintenanceBusiness.GetItemsAsync(materialHeaderModel.JobNo);
            // Built in the same order as MaterialItems, so the stored JSON keeps the on-screen
            // item order.
            var webItemModelList = new List<WebItemModel>();
            // Each item awaits its own units call in turn, so the number of lookups grows with the
            // number of items.
            foreach (var materialItem in materialHeaderModel.MaterialItems)
            {
                // Units depend on where the material comes from: vendor units when CategoryNo is
                // the vendor code, warehouse units for anything else.
                var unitsModelList = UserDefaultsMapper.MapUnitsToAvailableUnitsListForWebItemModel(await _maintenanceBusiness.GetUnitsOfMeasureAsync(materialItem.ItemNo,
                    materialHeaderModel.CategoryNo == FLBusinessHelper.VENDOR_CATEGORY_NO ? AppConfigurationFL.TransactionSource.Vendor : AppConfigurationFL.TransactionSource.Warehouse));

                // Items are matched to the job's list with ==, which is case-sensitive, and the
                // first match is used.
                webItemModelList.Add(UserDefaultsMapper.MapMaterialItemCasItemModelAndUnitsToWebItemModel(materialItem, allItemsFromJob.FirstOrDefault(x => x.item_no == materialItem.ItemNo), unitsModelList));
            }

            // Camel-cased keys; Newtonsoft matches property names without regard to case when
            // reading, so GetInitialMaterialWithUserDefaults can read this text back as
            // WebItemModel.
            var resolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            };

            // For example, WebItemModel's Unit property is written under the key "unit". Indented
            // formatting only adds whitespace to the stored text.
            return JsonConvert.SerializeObject(webItemModelList, new JsonSerializerSettings
            {
                ContractResolver = resolver,
                Formatting = Formatting.Indented
            });
        }

        /// <summary>
        /// Unlike material, PO items always use vendor units, and jobNo is not checked before the
        /// item lookup.
        /// </summary>
        public async Task<string> ConvertPOItemsToUserDefaultSerializedString(List<PurchaseOrderItem> poItems, string jobNo)
        {
            // An empty or null list yields an empty string rather than "[]".
            if (poItems == null || !poItems.Any())
                return string.Empty;

            // jobNo is passed through as given, even when blank.
            var allItemsFromJob = await _maintenanceBusiness.GetItemsAsync(jobNo);
            var webItemModelList = new List<WebItemModel>();
            foreach (var poItem in poItems)
            {
                // Vendor is always the source here, whatever the purchase order's own settings.
                var unitsModelList = UserDefaultsMapper.MapUnitsToAvailableUnitsListForWebItemModel(await _maintenanceBusiness.GetUnitsOfMeasureAsync(poItem.ItemNo, AppConfigurationFL.TransactionSource.Vendor));
                // A case-sensitive == match against the job's items; a miss gives the mapper null.
                webItemModelList.Add(UserDefaultsMapper.MapPOItemCasItemModelAndUnitsToWebItemModel(poItem, allItemsFromJob.FirstOrDefault(x => x.item_no == poItem.ItemNo), unitsModelList));
            }

            // Same camel-case settings as the material path, so both screens store item JSON in
            // one shape.
            var resolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            };

            // The PO items are read back by GetInitialPurchaseOrderWithUserDefaults as
            // WebItemModel entries.
            return JsonConvert.SerializeObject(webItemModelList, new JsonSerializerSettings
            {
                ContractResolver = resolver,
                Formatting = Formatting.Indented
            });
        }

        #endregion Convert Items to Defaultable Strings

        #region SetUserDefaults

        /// <summary>
        /// Replaces the stored defaults: every row of this user for each UIFunctionID in the batch is deleted
        /// first, then the new rows are saved. So a screen's defaults never mix old and new
        /// entries.
        /// </summary>
        public async Task<List<UserDefault>> SaveUserDefault(List<UserDefault> userDefaults)
        {
            // A null or empty batch is rejected before anything is deleted, so an empty save
            // cannot wipe existing defaults.
            if (FLBusinessHelper.IsNullOrEmpty(userDefaults))
                throw new ArgumentException("UserDefault parameter was null or empty.");

            // Each function ID is deleted once, even when several of the incoming defaults share
            // it.
            var distinctIDs = userDefaults.Select(o => o.UIFunctionID).Distinct();

            // For example, a batch of three Notes rows and one Weather row deletes the stored
            // Notes and Weather rows, then saves all four new ones.
            foreach (var id in distinctIDs)
            {
                // Each delete is awaited before the next starts, and all of them finish before any
                // new row is stamped or saved.
                await DeleteUserDefaultsByUIFunctionID(id);
            }

            foreach (var userDefault in userDefaults)
            {
                // Stamped on every row, replacing whatever value the caller set.
                userDefault.ProductCode = FLBusinessHelper.FIELD_LOG_PRODUCT_CODE;
                // The current user is forced onto every row, so a caller cannot save defaults for
                // another user ID.
                userDefault.UserID = int.Parse(UserInfo.UserID);
                // IsSynced false marks each row for a later upload, like the rows marked in the
                // delete path.
                userDefault.IsSynced = false;
                // Same instant as DateTime.UtcNow; stored in UTC.
                userDefault.UpdateDate = DateTime.Now.ToUniversalTime();
            }

            // Whatever SaveAsync returns goes straight back to the caller.
            return await _dbOperations.SaveAsync(userDefaults);
        }

        /// <summary>
        /// Matches on the current user and UIFunctionID, so it picks up rows already marked deleted as well as
        /// active ones.
        /// </summary>
        public async Task<bool> DeleteUserDefaultsByUIFunctionID(int uiFunctionID)
        {
            // The user ID is parsed for each row checked, the same as in the readers.
            var userDefaultsToDelete = await GetUserDefaultAsync((o) => o.UserID == int.Parse(UserInfo.UserID) && o.UIFunctionID == uiFunctionID);

            foreach (var userDefault in userDefaultsToDelete)
            {
                // Stamped on the same objects that DeleteAsync then receives, so the marks travel
                // with the delete.
                userDefault.IsSynced = false;
                userDefault.UpdateDate = DateTime.Now.ToUniversalTime();
            }

            // The rows are marked unsynced and stamped just before DeleteAsync receives them.
            await _dbOperations.DeleteAsync(userDefaultsToDelete);
            // True is the only value returned; a failed delete shows up as an exception from
            // DeleteAsync.
            return true;
        }
        #endregion SetUserDefaults
    }
}
