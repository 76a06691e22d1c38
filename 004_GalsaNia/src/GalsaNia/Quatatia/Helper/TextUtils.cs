/*
 * Static helpers for UI text; ReplaceFirst is the one that changes its input, swapping the first
 * occurrence of a search string for a replacement.
 */
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Helper
{
    public class TextUtils
    {

        public static void MakeTextFit(Text label)
        {
        }

        private static string FitTextToWidth(string text, int targetWidth)
        {
            return text;
        }

        public static string ReplaceFirst(string text, string search, string replace)
        {
            var index = text.IndexOf(search);
            if (index < 0)
                return text;
            // Cuts around the match and splices in the replacement, so later matches are kept,
            // e.g. ReplaceFirst("a-b-c", "-", "+") gives "a+b-c"; a missing search string returns
            // the text unchanged.
            return text.Substring(0, index) + replace + text.Substring(index + search.Length);
        }
    }
}
