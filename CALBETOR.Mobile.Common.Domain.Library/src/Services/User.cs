using System;
using System.Globalization;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.Common.Domain.Library.Services
{
    public class User
    {
        public string UserID { get; set; }
        public int CompanyRowID { get; set; }
        public int? CompanyNo { get; set; }
        public int RoleID { get; set; }
        public int ClientRowID { get; set; }
        public string TechnicianNo { get; set; }
        public string EmployeeNo { get; set; }
        public string UserName { get; set; }
        public string DatabaseUser { get; set; }
        public string ClientID { get; set; }
        public int? DelegateCompanyRowID { get; set; }
        public int? DelegateClientRowID { get; set; }
        public int? DelegateDatabaseCompanyNo { get; set; }

        public string VersionNo { get; set; }

        /// <summary>
        /// Valid only with a non-blank UserID and a CompanyNo value. CompanyNo 0 still counts as
        /// valid.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(UserID) && CompanyNo != null;

        /// <summary>
        /// Determines if the user's active CAS number is at least a specified value.
        /// </summary>
        /// <param name="minVersion">
        /// A float formatted with the major version as the integer and the minor version as the decimal.
        /// </param>
        /// <returns>True if the user's CAS version is greater or equal to the minVersion, or is Nightly. Otherwise, returns false.</returns>
        public bool IsCasVersionAtLeast(float minVersion)
        {
            // casVersion matches "Nightly" (case-insensitive)
            if (VersionNo?.Trim().ToLower() == "nightly")
            {
                // "Nightly", with any case and surrounding spaces, passes every minimum.
                return true;
            }

            // Null, blank or one-character versions never pass.
            if (string.IsNullOrWhiteSpace(VersionNo) || VersionNo.Length < 2)
            {
                return false;
            }

            // Versions longer than 2 characters are compared by their first 3 characters (4 when the
            // major number has two digits), otherwise by their first 2 characters
            var cutLength = VersionNo.IndexOf('.') == 2 ? 4 : 3;
            var versionText = VersionNo.Length > 2 ? VersionNo.Substring(0, Math.Min(cutLength, VersionNo.Length)) : VersionNo.Substring(0, 2);
            // Parsed with the invariant number format. "10.2" reads as 10.2, and "9.5" reads as 9.5.
            if (float.TryParse(versionText, NumberStyles.Float, CultureInfo.InvariantCulture, out float versionFloat))
            {
                // Float comparison. 9.5 against a minVersion of 9.5 gives true.
                return versionFloat >= minVersion ? true : false;
            }
            return false;
        }

        /// <summary>
        /// Both row IDs must be set and non-zero. DelegateDatabaseCompanyNo is not checked here.
        /// </summary>
        public bool HasDelegateCredentials =>
            DelegateCompanyRowID != null && DelegateCompanyRowID != 0 &&
            DelegateClientRowID != null && DelegateClientRowID != 0;

        /// <summary>
        /// Replaces the user's company and client with the delegate values in place and returns
        /// false, leaving the user unchanged, when there are no delegate credentials.
        /// </summary>
        public bool TrySubDelegateCredentials()
        {
            if (!HasDelegateCredentials || DelegateDatabaseCompanyNo == null)
            {
                return false;
            }
            CompanyRowID = DelegateCompanyRowID.Value;
            ClientRowID = DelegateClientRowID.Value;
            // DelegateDatabaseCompanyNo was checked above, so no row ID is changed without it.
            CompanyNo = DelegateDatabaseCompanyNo.Value;
            return true;
        }
    }
}
