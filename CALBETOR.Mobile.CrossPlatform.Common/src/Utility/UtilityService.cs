/*
 * Static helpers for parsing, trimming, cloning through JSON, rounding times and null-tolerant
 * serialization, several of them extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace CALBETOR.Mobile.CrossPlatform.Common.Utility
{
    public static class UtilityService
    {
        public static int? SafeCastStringToNullableInt(string s)  
        {  
            int i;
            int.TryParse(s, out i);
            return i;
        }
        
        public static string SafeTruncateString(string s, int charLength)
        {
            return s.Substring(0, Math.Min(s.Length, charLength));
        }

        public static List<int> SafeConvertStringListToIntListWithNoEmpties(this IEnumerable<string> ids)
        {
            // TryParse filters out values that are not whole numbers, so the following Parse
            // cannot throw; for example, "1", " ", "x" and "22" give [1, 22].
            return ids.Where(id => !String.IsNullOrWhiteSpace(id) && Int32.TryParse(id, out _))
                .Select(id => Int32.Parse(id)).ToList();
        }

        public static List<string> FilterOutNullAndEmptyFromStringList(List<string> s)
        {
            return s.Where(i => !String.IsNullOrEmpty(i)).ToList();
        }

        public static string DisplayIDAndDescription(string id, string description)
        {
            return id.Trim() + " - " + description.Trim();
        }

        public static string[] ParseStringifiedArray(string str)
        {
            if (string.IsNullOrWhiteSpace(str)) return new string[] { };
            // Strips one pair of outer brackets, splits on commas, trims each item, drops one pair
            // of surrounding quotes and unescapes it; for example, ["a", "b\n"] gives a and b
            // followed by a newline.
            return Unenclose(str, '[', ']').Split(',').Select(i => Regex.Unescape(Unenclose(i.Trim(), '\"', '\"').Trim())).ToArray();
        }

        private static string Unenclose(this string str, char leadingChar, char trailingChar)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            var strLength = str.Length;
            // Removes the pair only when both ends match and the string has at least two
            // characters; otherwise the input comes back unchanged.
            if (strLength >= 2 && str[0] == leadingChar && str[strLength - 1] == trailingChar)
                return str.Substring(1, strLength - 2);

            return str;
        }

        public static T CloneJson<T>(this T source)
        {
            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
                return default(T);

            // Replace makes the copy take the JSON values for collections that a constructor has
            // already filled, instead of adding the values to them.
            var settings = new JsonSerializerSettings()
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), settings);
        }

        public static DateTime ConvertDateTimeToMinutesOnly(DateTime value)
        {
            // Drops seconds and smaller units, so 10:15:42.9 becomes 10:15:00; the result's Kind
            // is Unspecified whatever the input's Kind was.
            return new DateTime(
                                value.Year,
                                value.Month,
                                value.Day,
                                value.Hour,
                                value.Minute,
                                0);
        }

        public static DateTime? GetOneMinuteBeforeMidnight(this DateTime? timestamp)
        {
            if (!timestamp.HasValue)
                return timestamp;

            DateTime retval = timestamp.Value;
            // Any time on a given day becomes 23:59:00 of that same day, because the code takes
            // midnight of the next day and subtracts one minute.
            retval = retval.Date;
            retval = retval.AddDays(1);
            return retval.AddMinutes(-1);

        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            // A null collection and an empty one both return true.
            return (collection?.Any() != true);
        }

        public static string Serialize(this object value)
        {
            if (value == null)
                return null;

            return JsonConvert.SerializeObject(value);
        }
        public static object Deserialize(this string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                return JsonConvert.DeserializeObject(value);

            return null;
        }
    }
}
