/*
 * Holds shared constants, enums and helper methods for the field-log business layer.
 * GetDefaultUserPredicate and the two UpdateCloudRecord methods work on ICloudRecord rows: the
 * predicate filters a user's non-deleted records by company, client and user, and the update
 * methods stamp the same identity fields plus sync and date fields before saving.
 * getJobsKeyValuePairForNotesRowNo reads Jobs rows through IDBOperations and pairs each job number
 * with its numeric ID. The remaining helpers are stateless checks and string formatting with no
 * required call order.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public static class FLBusinessHelper
    {
        #region Business Constants

        internal static readonly string JOB_BUDGETED_COST_CODE_METHOD = "2";

        public static readonly int FOUNDATION_MD_USER_LENGTH_CONSTRAINT = 10;
        public static readonly int MAX_RECENTLY_USED_ITEMS = 3;
        public static readonly string DEFAULT_PHASE_NUMBER = CALBETOR.Mobile.Common.Domain.Library.DomainHelper.DEFAULT_PHASE;
        public static readonly string VENDOR_CATEGORY_NO = "V";
        public static readonly string WAREHOUSE_CATEGORY_NO = "W";

        public static readonly string PURCHASE_ORDER_MOBILE_SOURCE_FLAG = "M";
        public static readonly string PURCHASE_ORDER_FORMAT_FLAG_BASIC = "B";
        public static readonly string PURCHASE_ORDER_FORMAT_FLAG_DETAILED = "D";
        public static readonly string MOBILE_APPROVAL_STATUS = CALBETOR.Mobile.Common.Domain.Library.DomainHelper.MOBILE_APPROVAL_STATUS;
        public static readonly string EARN_CODE_TYPE_ADDITIONAL = "A";
        public static readonly string EARN_CODE_TYPE_NON_MONETARY_FRINGE = "F";

        public static readonly string FIELD_LOG_PRODUCT_CODE = "FL";

        #endregion

        #region Business Enums

        /// <summary>
        /// Members have implicit values 0 to 4 in declaration order, so reordering or inserting
        /// members changes the number behind each status.
        /// </summary>
        public enum StatusOfApprovalRecord
        {
            Unreviewed,
            PendingApproval,
            Approved,
            PendingRejected,
            Rejected
        }

        public enum ApprovalVoteMethod
        {
            AllMustApprove,
            OneMustApprove
        }

        /// <summary>
        /// The Description attributes carry display text that the member names alone don't give.
        /// </summary>
        public enum MobileApprovalAssignmentMethod
        {
            [System.ComponentModel.Description("Employee Book No")]
            Employee,
            [System.ComponentModel.Description("Job No")]
            Job,
            [System.ComponentModel.Description("User No")]
            User
        }

        /// <summary>
        /// Values start at 1, so default(TimecardEntryFormat), which is 0, matches no member.
        /// </summary>
        public enum TimecardEntryFormat
        {
            [System.ComponentModel.Description("Single Entry")]
            SingleEntry = 1,
            [System.ComponentModel.Description("Multi Entry")]
            MultiEntry = 2,
            [System.ComponentModel.Description("Grid Entry")]
            GridEntry = 3
        }

        public enum WeatherType
        {
            [System.ComponentModel.Description("Current Weather")]
            CurrentWeather = 1,
            [System.ComponentModel.Description("Forecast")]
            Forecast = 2
        }


        #endregion

        #region Business Methods

        #region Expressions

        /// <summary>
        /// Builds o =&gt; o.CompanyRowID == user.CompanyRowID &amp;&amp; o.ClientNo ==
        /// user.ClientID &amp;&amp; o.UserNo == user.UserName &amp;&amp; !o.IsDeleted, then joins
        /// it to PredicateBuilder.True with PredicateBuilder.And.
        /// </summary>
        internal static Expression<Func<T, bool>> GetDefaultUserPredicate<T>(User UserInfo) where T : ICloudRecord
        {
            var expression = PredicateBuilder.True<T>();

            // The parameter is cast to ICloudRecord so the interface getters resolve for any T.
            // Expression.Equal needs matching operand types on each side, or building the tree
            // throws.
            var param = Expression.Parameter(typeof(T), "o");
            var exp = Expression.Lambda<Func<T, bool>>(Expression.AndAlso(Expression.AndAlso(Expression.AndAlso(
                        Expression.Equal(Expression.Property(Expression.Convert(param, typeof(ICloudRecord)), typeof(ICloudRecord).GetMethod("get_CompanyRowID")),
                        Expression.Property(Expression.Constant(UserInfo), typeof(User).GetMethod("get_CompanyRowID"))),
                        Expression.Equal(Expression.Property(Expression.Convert(param, typeof(ICloudRecord)), typeof(ICloudRecord).GetMethod("get_ClientNo")),
                        Expression.Property(Expression.Constant(UserInfo), typeof(User).GetMethod("get_ClientID")))),
                        Expression.Equal(Expression.Property(Expression.Convert(param, typeof(ICloudRecord)), typeof(ICloudRecord).GetMethod("get_UserNo")),
                        Expression.Property(Expression.Constant(UserInfo), typeof(User).GetMethod("get_UserName")))),
                        Expression.Equal(Expression.Property(Expression.Convert(param, typeof(ICloudRecord)), typeof(ICloudRecord).GetMethod("get_IsDeleted")), Expression.Constant(false))), param);

            return PredicateBuilder.And(expression, exp);
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Returns job number to numeric ID pairs for non-deleted jobs in the given database
        /// company whose job_no appears in NotesJobNos.
        /// </summary>
        internal static async Task<IEnumerable<KeyValuePair<string, int>>> getJobsKeyValuePairForNotesRowNo(int databaseCompanyNo, IEnumerable<string> NotesJobNos, IDBOperations dbOperations)
        {
            var jobs = await dbOperations.GetAsync<Jobs>(o =>
                                o.company_no == databaseCompanyNo &&
                                o.IsDeleted == false &&
                                NotesJobNos.Contains(o.job_no)
            );

            // An ID that doesn't parse as an int maps to 0: "42" gives 42 and "abc" gives 0. The
            // Select is lazy, so it runs again each time the result is enumerated. The results are
            // pairs rather than a dictionary, so rows with the same job_no all stay in the output.
            var jobsKeyValuePairs = jobs.Select(j => new KeyValuePair<string, int>(j.job_no, Int32.TryParse(j.ID, out int jobGeneratedId) ? jobGeneratedId : 0));
            return jobsKeyValuePairs;

        }

        #endregion

        #region Sync
        internal static void UpdateCloudRecordsWithUserAndSyncInformation<T>(this List<T> cloudRecords, User userInfo) where T : ICloudRecord
        {
            // One timestamp is taken for the whole batch, so every record gets an identical
            // UpdateDate.
            var currentDateTime = DateTime.Now;

            for (int i = 0; i < cloudRecords.Count; i++)
            {
                cloudRecords[i].ClientNo = userInfo.ClientID;
                cloudRecords[i].CompanyRowID = userInfo.CompanyRowID;
                cloudRecords[i].UserNo = userInfo.UserName;
                // Clearing IsSynced marks each touched record as changed since the last sync.
                cloudRecords[i].IsSynced = false;
                cloudRecords[i].UpdateDate = currentDateTime.ToUniversalTime();
                // CreateDate is set only while it is still DateTime.MinValue, the default for an
                // unset DateTime. This keeps the original creation time when an existing record is
                // updated.
                if (cloudRecords[i].CreateDate <= DateTime.MinValue)
                {
                    cloudRecords[i].CreateDate = currentDateTime.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Single-record form of the list method above, with the same stamping and CreateDate rule.
        /// </summary>
        internal static void UpdateCloudRecordWithUserAndSyncInformation<T>(this T cloudRecord, User userInfo) where T : ICloudRecord
        {
            var currentDateTime = DateTime.Now;

            cloudRecord.ClientNo = userInfo.ClientID;
            cloudRecord.CompanyRowID = userInfo.CompanyRowID;
            cloudRecord.UserNo = userInfo.UserName;
            cloudRecord.IsSynced = false;
            cloudRecord.UpdateDate = currentDateTime.ToUniversalTime();
            if (cloudRecord.CreateDate <= DateTime.MinValue)
            {
                cloudRecord.CreateDate = currentDateTime.ToUniversalTime();
            }
        }
        #endregion

        #region Framework

        /// <summary>
        /// This method can be used to return a string which says: "feature" "keyName" not found in database.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public static string RecordNotFoundMessage(string feature = "", string keyName = "Key")
        {
            // For example, ("Job") gives "Job Key not found in database.". With the default empty
            // feature, the message starts with a space.
            return feature + " " + keyName + " not found in database.";
        }

        /// <summary>
        /// This method should be re-used to verify whether the job is budgeted.
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        internal static bool IsJobBudgeted(Jobs job)
        {
            // Uses an exact, case-sensitive comparison with "2" and does no trimming, so " 2"
            // doesn't count as budgeted. A null job returns false.
            if (job != null && !String.IsNullOrWhiteSpace(job.cost_code_method) && job.cost_code_method.Equals(JOB_BUDGETED_COST_CODE_METHOD))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method should be re-used to verify whether the job is budgeted.
        /// </summary>
        /// <param name="jobCostCodeMethod"></param>
        /// <returns></returns>
        internal static bool IsJobBudgeted(string jobCostCodeMethod)
        {
            if (!String.IsNullOrWhiteSpace(jobCostCodeMethod) && jobCostCodeMethod.Equals(JOB_BUDGETED_COST_CODE_METHOD))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extension method to check if a IEnumerable is null or if it contains no elements
        /// </summary>
        /// <typeparam name="T">Value type of the IEnumerable</typeparam>
        /// <param name="collection">The collection that is being checked</param>
        /// <returns>True if the collection object is null or it contains no elements otherwise false</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            if (collection == null) { return true; }
            return !collection.Any();
        }

        /// <summary>
        /// Extension method to check if a List is null or if it contains no elements
        /// </summary>
        /// <typeparam name="T">Value type of the list</typeparam>
        /// <param name="collection">The collection that is being checked</param>
        /// <returns>True if the collection object is null or it contains no elements otherwise false</returns>
        public static bool IsNullOrEmpty<T>(this List<T> collection)
        {
            if (collection == null) { return true; }
            return collection.Count == 0;
        }

        /// <summary>
        /// Extension method to apply padding on a alphanumerical value
        /// </summary>
        /// <param name="input">The input to be transformed</param>
        /// <param name="finalStringLength">The length of the transformed output</param>
        /// <returns>The transformed value</returns>
        public static string ApplyPadding(string input, int finalStringLength)
        {
            if (input == null) { return input; }
            // The input is trimmed before both the parse and the padding. Numbers are
            // right-aligned and other text is left-aligned, e.g. length 5 turns "12 " into "   12"
            // and "AB" into "AB   ". Text that doesn't fit int, such as "99999999999", is padded
            // as text. Neither pad cuts text that is already longer than finalStringLength.
            if (Int32.TryParse(input.Trim(), out int numericValue)) //If numeric value
            {
                return input.Trim().PadLeft(finalStringLength, ' ');
            }
            else //if alphabetic value
            {
                return input.Trim().PadRight(finalStringLength, ' ');
            }
        }

        #endregion
        #endregion
    }
}
