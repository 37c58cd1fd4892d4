/*
 * Finds a user default by field tag, ignoring case, and returns whether a non-empty value was
 * found.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class UserDefaultExtensions
    {
        public static bool FindUserDefault(this List<UserDefault> userDefaults, string fieldTag, out string fieldValue)
        {
            // The first match wins; with no match, fieldValue comes out null and the method
            // returns false.
            fieldValue = userDefaults.FirstOrDefault(x => x.FieldTag.Equals(fieldTag, System.StringComparison.OrdinalIgnoreCase))?.Value;

            return string.IsNullOrEmpty(fieldValue) == false;
        }
    }
}
