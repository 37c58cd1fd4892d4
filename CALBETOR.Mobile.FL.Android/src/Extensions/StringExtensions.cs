/*
 * Cuts a string down to at most maxLength characters, returning null and shorter strings
 * unchanged.
 */
namespace CALBETOR.Mobile.FL.Android.Extensions
{
    public static class StringExtensions
    {
        public static string ToMaxLength(this string value, int maxLength)
        {
            if (value != null && value.Length > maxLength)
            {
                value = value.Substring(0, maxLength);
            }

            return value;
        }
    }
}
