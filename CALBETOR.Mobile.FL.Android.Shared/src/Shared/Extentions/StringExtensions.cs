/*
 * Truncates a string to at most maxLength characters; null and shorter strings pass through
 * unchanged.
 */
namespace CALBETOR.Mobile.FL.Android.Shared.Extentions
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
