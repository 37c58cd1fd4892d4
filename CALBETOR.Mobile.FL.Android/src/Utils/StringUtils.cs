/*
 * Parses an HTML string into styled text, passing legacy mode on Android N and later so both paths
 * render alike.
 */
using Android.OS;
using Android.Text;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public static class StringUtils
    {
        public static ISpanned FromHTML(string html)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                return Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
            }
            else
            {
                return Html.FromHtml(html);
            }
        }
    }
}
