// Stand-in for Android.Text.Html of Mono.Android: HTML is reduced to its text.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// Flags ignored; Android's legacy mode separates paragraphs with two newlines.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var s = Regex.Replace(source ?? string.Empty, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]+>", string.Empty);
            return new SpannableString(WebUtility.HtmlDecode(s));
        }
    }
}
