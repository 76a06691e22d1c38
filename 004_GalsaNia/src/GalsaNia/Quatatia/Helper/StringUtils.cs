using System.Globalization;
using System.Net;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Text helpers for labels: grouped numbers and names that the server sends HTML-escaped.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Groups thousands, e.g. 1234567 gives "1,234,567".
        /// </summary>
        public static string FormatNumber(int value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns the HTML entities of a server string (a user name, say) back into their
        /// characters, so "&amp;lt;" shows as "&lt;". Null stays null.
        /// </summary>
        public static string ReplaceHtmlChars(this string text)
        {
            if (text == null)
                return null;

            return WebUtility.HtmlDecode(text);
        }
    }
}
