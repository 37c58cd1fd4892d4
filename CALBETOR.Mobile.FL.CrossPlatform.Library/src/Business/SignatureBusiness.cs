/*
 * Builds the queue of timecards that are waiting for employee signatures, and stores signed
 * timecards for upload. GetSignaturesQueue first pushes any signed timecards saved on the device.
 * It then replaces the local unsigned timecards with a fresh server download and groups them by
 * employee and by the daily or weekly periods that the company settings select. GetSignatureMethod
 * counts the employees who must sign, using the company's employee signature method, the
 * per-employee configuration, the role filter and the active employee list. SubmitSignatures saves
 * one signed timecard locally and syncs it at once when the device is connected.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature;
using Newtonsoft.Json.Linq;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class SignatureBusiness : CommonBusiness, ISignatureBusiness
    {
        private IServicesBusiness ServicesBusiness { get; set; }
        private ISettingsBusiness SettingsBusiness { get; set; }
        private IMaintenanceBusiness MaintenanceBusiness { get; set; }
        private User UserInfo { get; set; }

        /// <summary>
        /// Takes no arguments so that Factory can create the instance and fill every property
        /// itself afterwards.
        /// </summary>
        SignatureBusiness()
        {

        }

        public SignatureBusiness(IDBOperations dbObj,
            IUserInformation userInformation,
            IMaintenanceBusiness maintenanceBusiness,
            ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            this.UserInfo = userInformation.UserInfo;
            this.MaintenanceBusiness = maintenanceBusiness;
            this.SettingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// Builds the instance asynchronously. The user is fetched first because the settings
        /// factory takes that user, and then maintenance and settings are created from the same
        /// database operations.
        /// </summary>
        public static async Task<SignatureBusiness> Factory(IDBOperations dbOperations)
        {
            var result = new SignatureBusiness
            {
                ServicesBusiness = new ServicesBusiness(dbOperations)
            };

            User userInfo = await result.ServicesBusiness.GetUserInfo(result._authModel.UserID, result._authModel.AccessToken);
            result.UserInfo = userInfo;

            result.MaintenanceBusiness = await CALBETOR.Mobile.FL.CrossPlatform.Library.Business.MaintenanceBusiness.Factory(dbOperations);
            result.SettingsBusiness = await CALBETOR.Mobile.FL.CrossPlatform.Library.Business.SettingsBusiness.Factory(dbOperations, userInfo);
            result._dbOperations = dbOperations;

            return result;
        }

        /// <summary>
        /// Returns one entry per employee who has unsigned timecards, each holding only the periods
        /// that contain at least one of them. Loading throws NotSupportedException when offline. An
        /// employee whose timecards all fall outside the computed periods still gets an entry, with
        /// an empty PayPeriods list. A weeks value of zero or less yields no periods at all.
        /// </summary>
        public async Task<IEnumerable<Library.DomainModel.CloudStorage.Signature.EmployeeQueue>> GetSignaturesQueue(int weeks)
        {
            List<UnsignedTimecard> unsignedTimecardsList = await LoadUnsignedTimecardsAndPushSignedTimecards(weeks);

            // Groups are keyed by a QueueEmployee built from each timecard's number, first name,
            // last name and suffix, and that key becomes the queue entry's Employee.
            IEnumerable<(QueueEmployee Key, List<UnsignedTimecard> Timecards)> timecardsByEmployees = unsignedTimecardsList
                .GroupBy(
                    tc => new QueueEmployee
                    {
                        EmployeeNo = tc.EmployeeNo,
                        FirstName = tc.FirstName,
                        LastName = tc.LastName,
                        Suffix = tc.Suffix
                    }).Select(g => (Key: g.Key, Timecards: g.ToList()));

            List<(DateTime startDate, DateTime? endDate)> payPeriodRange = (await GetPayPeriodRange(weeks)).ToList();
            List<EmployeeQueue> employeeQueues = new List<EmployeeQueue>();
            foreach (var timecardsByEmployee in timecardsByEmployees.Where(x => x.Timecards.Any()))
            {
                var payPeriods = new List<PayPeriod>();

                foreach (var (startDate, endDate) in payPeriodRange)
                {
                    // A null end date marks a single day from the daily list, and a set end date
                    // marks a weekly range.
                    if (endDate != null)
                    {
                        var payPeriod = GetWeeklyPayPeriods(startDate, endDate.Value, timecardsByEmployee.Timecards);
                        if (payPeriod.UnsignedTimecards.Any())
                        {
                            payPeriods.Add(payPeriod);
                        }
                    }
                    else
                    {
                        var payPeriod = GetDailyPayPeriods(startDate, timecardsByEmployee.Timecards);
                        if (payPeriod.UnsignedTimecards.Any())
                        {
                            payPeriods.Add(payPeriod);
                        }
                    }
                }

                var employeeQueue = new EmployeeQueue
                {
                    Employee = timecardsByEmployee.Key,
                    PayPeriods = payPeriods
                };
                employeeQueues.Add(employeeQueue);
            }

            return employeeQueues;
        }

        /// <summary>
        /// Maps the number of employees requiring signatures to a method: none gives
        /// NoEmployeesFound, exactly one gives SingleUser and more gives MultiUser. For example,
        /// IncludeAll outside self-entry mode with two other active employees yields three numbers
        /// and MultiUser.
        /// </summary>
        public async Task<SignatureMethod> GetSignatureMethod()
        {
            // The user's number is padded to ten characters, and that padded form is what gets
            // compared with the configured and active employee numbers.
            var employeeNo = FLBusinessHelper.ApplyPadding(UserInfo.EmployeeNo, 10);
            List<string> signingEmployees = (await GetEmployeesRequiringSignatures(employeeNo)).ToList();

            if (FLBusinessHelper.IsNullOrEmpty(signingEmployees))
            {
                return SignatureMethod.NoEmployeesFound;
            }

            return signingEmployees.Count == 1 ? SignatureMethod.SingleUser : SignatureMethod.MultiUser;
        }

        /// <summary>
        /// Returns nothing when timecard signatures are disabled or no employee signature method is
        /// set. With a self-entry-only role filter only the user can qualify. Otherwise the active
        /// employees plus the user are filtered by the configured method, and an unrecognised
        /// method value gives an empty result.
        /// </summary>
        private async Task<IEnumerable<string>> GetEmployeesRequiringSignatures(string employeeNo)
        {
            CompanySetting companySettings = await SettingsBusiness.GetCompanySettingsAsync();
            if (SignaturesDisabledOrNotConfigured(companySettings))
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable<SignatureEmployee> signatureEmployeeConfiguration = await SettingsBusiness.GetSignatureEmployeeConfiguration();
            if (RolesAreConfiguredAndSelfSubmission(await SettingsBusiness.GetRoleFiltersAsync()))
            {
                return GetSingleSignEmployeesRequiringSignature(employeeNo, companySettings.EmployeeSignatureMethod, signatureEmployeeConfiguration);
            }

            // The user's own number is appended to the active employees, so IncludeAll always
            // yields at least one entry. A user who is also active appears once.
            List<string> allActiveEmployeeNumbers = (await MaintenanceBusiness.GetEmployeesAsync(true)).Select(e => e.employee_no).Concat(new[] { employeeNo }).Distinct().ToList();

            // The nullable method is compared as an int. A null value never reaches this point,
            // because the disabled check above has already returned.
            switch ((int?)companySettings.EmployeeSignatureMethod)
            {
                case (int)EmployeeSignatureMethod.IncludeAll:
                    return allActiveEmployeeNumbers;
                case (int)EmployeeSignatureMethod.IncludeAllExcept:
                    // IncludeAllExcept keeps only employees absent from the signature configuration.
                    return allActiveEmployeeNumbers.Where(ve => !signatureEmployeeConfiguration.Any(sec => sec.EmployeeNo.Equals(ve)));
                case (int)EmployeeSignatureMethod.IncludeOnly:
                    // IncludeOnly keeps only employees present in the signature configuration.
                    return allActiveEmployeeNumbers.Where(ve => signatureEmployeeConfiguration.Any(sec => sec.EmployeeNo.Equals(ve)));
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Applies the same three methods to the user alone, so the result holds either the user's
        /// number or nothing. int.Equals receives the nullable boxed, so a null method matches no
        /// branch and the result is empty.
        /// </summary>
        private IEnumerable<string> GetSingleSignEmployeesRequiringSignature(string userEmployeeNo,
            int? configuredSignatureMethod,
            IEnumerable<SignatureEmployee> signatureEmployeeConfiguration)
        {
            if (((int)EmployeeSignatureMethod.IncludeAll).Equals(configuredSignatureMethod))
            {
                return new List<string>() { userEmployeeNo };
            }
            else if (((int)EmployeeSignatureMethod.IncludeAllExcept).Equals(configuredSignatureMethod))
            {
                var unrestrictedEmployee = !signatureEmployeeConfiguration.Any(sec => sec.EmployeeNo.Equals(userEmployeeNo));

                if (unrestrictedEmployee)
                {
                    return new List<string>() { userEmployeeNo };
                }

                return Enumerable.Empty<string>();
            }
            else if (((int)EmployeeSignatureMethod.IncludeOnly).Equals(configuredSignatureMethod))
            {
                var conditionalEmployee = signatureEmployeeConfiguration.Any(sec => sec.EmployeeNo.Equals(userEmployeeNo));
                return conditionalEmployee ? new List<string>() { userEmployeeNo } : Enumerable.Empty<string>();
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Daily signing returns one entry per day with a null end. Any other setting returns
        /// weekly ranges built from the company's week start and end days, whose Value throws
        /// InvalidOperationException if unset. Both lists are sorted oldest first.
        /// </summary>
        private async Task<IEnumerable<(DateTime startDate, DateTime? endDate)>> GetPayPeriodRange(int weeks)
        {
            CompanySetting companySettings = await SettingsBusiness.GetCompanySettingsAsync();

            if (TimecardSignatureMethod.Daily.Equals((TimecardSignatureMethod)companySettings.TimecardSignatureMethod))
            {
                return GetPayPeriod(weeks).OrderBy(pp => pp).ToList();
            }

            return GetPayPeriod((DayOfWeek)companySettings.WeekStart.Value, (DayOfWeek)companySettings.WeekEnd.Value, weeks).OrderBy(pp => pp.startDate).ToList();
        }

        /// <summary>
        /// Builds one range per week, stepping back seven days from today for each week number, so
        /// the list comes out newest first. The end is the matching end day on or after the
        /// reference date and the start is the matching start day on or before it. Seven
        /// consecutive days contain each weekday once, so both are always found. Example: on a
        /// Wednesday with start Sunday and end Saturday, week 0 runs from three days back to three
        /// days ahead, and week 1 is that range shifted back seven days.
        /// </summary>
        private IEnumerable<(DateTime startDate, DateTime? endDate)> GetPayPeriod(DayOfWeek startDay, DayOfWeek endDay, int weeks)
        {
            var payPeriods = new List<(DateTime startDate, DateTime? endDate)>();

            for (var weekNumber = 0; weekNumber < weeks; weekNumber++)
            {
                var currentDate = DateTime.Now.Date.AddDays(weekNumber * -7);
                var endOfWeek = DateTime.MinValue;
                var startOfWeek = DateTime.MinValue;

                for (var dayInWeek = 0; dayInWeek <= 6; dayInWeek++)
                {
                    var selectedDate = currentDate.AddDays(dayInWeek);
                    if (selectedDate.DayOfWeek == endDay)
                    {
                        endOfWeek = selectedDate;
                    }
                }

                for (var dayInWeek = 0; dayInWeek >= -6; dayInWeek--)
                {
                    var selectedDate = currentDate.AddDays(dayInWeek);
                    if (selectedDate.DayOfWeek == startDay)
                    {
                        startOfWeek = selectedDate;
                    }
                }
                payPeriods.Add((startDate: startOfWeek, endDate: endOfWeek));
            }

            return payPeriods;
        }

        /// <summary>
        /// The day starts 7 × weeks days ago and is advanced before each add, so the list runs from
        /// 7 × weeks − 1 days ago through today. Example: weeks 1 on the 10th gives the 4th through
        /// the 10th, which is seven days.
        /// </summary>
        private IEnumerable<(DateTime startDate, DateTime? endDate)> GetPayPeriod(int weeks)
        {
            var day = DateTime.Now.AddDays(-7 * weeks).Date;

            var payPeriods = new List<(DateTime startDate, DateTime? endDate)>();

            while (day < DateTime.Now.Date)
            {
                day = day.AddDays(1);
                payPeriods.Add((startDate: day, endDate: null));
            }

            return payPeriods;
        }

        /// <summary>
        /// Keeps timecards whose date equals the given day. The day is already a midnight value
        /// from the daily list, so only the timecard date needs truncating. No end date is set on
        /// the period.
        /// </summary>
        private PayPeriod GetDailyPayPeriods(DateTime startDate, IEnumerable<UnsignedTimecard> timecardsToGroup)
        {
            var timecardsInGroup = timecardsToGroup.Where(tc => tc.TimecardDate.Date == startDate).ToList();

            var payPeriod = new PayPeriod
            {
                Hours = timecardsInGroup.Sum(unsignedTimecard => unsignedTimecard.Hours),
                UnsignedTimecards = timecardsInGroup.ToList(),
                PayPeriodDate = startDate
            };

            return payPeriod;
        }

        /// <summary>
        /// Includes timecards dated within the range, with both ends inclusive, comparing dates
        /// only.
        /// </summary>
        private PayPeriod GetWeeklyPayPeriods(DateTime startDate, DateTime endDate, IEnumerable<UnsignedTimecard> timecardsToGroup)
        {
            var timecardsInGroup = timecardsToGroup.Where(tc => startDate.Date <= tc.TimecardDate.Date && endDate.Date >= tc.TimecardDate.Date).ToList();

            var payPeriod = new PayPeriod
            {
                Hours = timecardsInGroup.Sum(unsignedTimecard => unsignedTimecard.Hours),
                UnsignedTimecards = timecardsInGroup.ToList(),
                PayPeriodDate = startDate,
                PayPeriodEndDate = endDate
            };

            return payPeriod;
        }

        /// <summary>
        /// A null role filter counts as not self-entry.
        /// </summary>
        private static bool RolesAreConfiguredAndSelfSubmission(RoleFilter roleFilters)
        {
            return roleFilters != null && roleFilters.EmployeeFilterMethod == (int)AppConfigurationFL.EmployeeFilterMethod.SelfEntryOnly;
        }

        /// <summary>
        /// Returns true when timecard signatures are Disabled or the employee signature method has
        /// no value. In either case no employee needs to sign.
        /// </summary>
        private static bool SignaturesDisabledOrNotConfigured(CompanySetting companySettings)
        {
            return TimecardSignatureMethod.Disabled.Equals((TimecardSignatureMethod)companySettings.TimecardSignatureMethod) || !companySettings.EmployeeSignatureMethod.HasValue;
        }

        /// <summary>
        /// Saves the signed timecard locally before any upload, so an offline submit leaves it
        /// stored for the push made on the next queue load. Returns true whenever no exception
        /// escapes, including when the device is offline and nothing was sent.
        /// </summary>
        public async Task<bool> SubmitSignatures(SignedTimecard signedTimecard)
        {
            // The unsigned timecard data is kept on the record as a JSON string.
            signedTimecard.UnsignedTimecardsSerializedString = JsonConvert.SerializeObject(signedTimecard.UnsignedTimecardData);

            if (string.IsNullOrWhiteSpace(signedTimecard.EmployeeSignatureDeclineFlag))
            {
                signedTimecard.EmployeeSignatureDeclineFlag = "N";
            }

            // Statement flags are upper-cased, and a null flag stays null because of the
            // null-conditional call.
            signedTimecard.StatementFlag1 = signedTimecard.StatementFlag1?.ToUpper();
            signedTimecard.StatementFlag2 = signedTimecard.StatementFlag2?.ToUpper();
            signedTimecard.StatementFlag3 = signedTimecard.StatementFlag3?.ToUpper();
            signedTimecard.IsSynced = false;
            await _dbOperations.SaveAsync(signedTimecard);

            await PushSignaturesToServer();
            return true;
        }

        /// <summary>
        /// Does nothing without a connection. The token check runs before the sync service is built
        /// for the current user, and signed timecards are posted to the SubmitSignatures route.
        /// </summary>
        private async Task PushSignaturesToServer()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await CheckTokenExpiry();
                var syncService =
                    new SyncService<SignedTimecard>(_dbOperations, UserInfo, AppConfigurationCommon.syncApiUrl)
                    {
                        ApiPostRoute = "Signatures/SubmitSignatures"
                    };

                await syncService.StartSync();
            }
        }

        /// <summary>
        /// After the token check, an offline state throws NotSupportedException before any local
        /// data changes.
        /// </summary>
        private async Task<List<UnsignedTimecard>> LoadUnsignedTimecardsAndPushSignedTimecards(int weeks)
        {
            await CheckTokenExpiry();

            if (!IsOnline())
            {
                throw new NotSupportedException();
            }

            // The signed rows are read before the push. They are deleted only after a push that
            // succeeded; a push error is discarded and leaves them for the next push.
            List<SignedTimecard> signedTimecards = await _dbOperations.GetAsync<SignedTimecard>();
            try
            {
                await PushSignaturesToServer();

                if (signedTimecards.Count > 0 && CrossConnectivity.Current.IsConnected)
                {
                    await _dbOperations.PermanentDeleteAsync<SignedTimecard>();
                }
            }
            catch (Exception)
            {
            }

            // The whole local unsigned table is cleared and refilled from the server response for
            // the requested number of weeks, so the returned list reflects only this download.
            // This runs whether or not the push above failed.
            await _dbOperations.PermanentDeleteAsync<UnsignedTimecard>();

            APIService<UnsignedTimecard> apiService = new APIService<UnsignedTimecard>(UserInfo);
            var unsignedTimecardsFromApi = await apiService.GetByDateTime(DateTime.MinValue.ToString(), "Signatures/UnsignedTimecards", new Dictionary<string, List<string>> { { "weeks", new List<string> { weeks.ToString() } } });

            return await _dbOperations.SaveAsync(unsignedTimecardsFromApi);
        }
    }
}
