/*
 * Looks up a saved user default by field tag and reports whether it holds a value.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Extensions
{
    public static class UserDefaultExtensions
    {
        public static bool FindUserDefault(this List<UserDefault> userDefaults, string fieldTag, out string fieldValue)
        {
            // Matching is ordinal and ignores case, and the first entry found wins. A missing tag,
            // a null Value or an empty string all return false, leaving fieldValue null or empty.
            fieldValue = userDefaults.FirstOrDefault(x => x.FieldTag.Equals(fieldTag, System.StringComparison.OrdinalIgnoreCase))?.Value;
            return !string.IsNullOrEmpty(fieldValue);
        }
    }
}
