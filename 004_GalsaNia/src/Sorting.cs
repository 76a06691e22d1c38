/*
 * Comparison methods for ordering Transforms: by name using a current-culture string sort, left to
 * right by local x, or top to bottom by local y.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

internal class Sorting
{
    public static int SortByName(Transform a, Transform b)
    {
        return string.Compare(a.name, b.name, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.CompareOptions.StringSort);
    }

    public static int SortHorizontal(Transform a, Transform b)
    {
        return a.localPosition.x.CompareTo(b.localPosition.x);
    }

    public static int SortVertical(Transform a, Transform b)
    {
        // The operands are swapped so that the higher y comes first.
        return b.localPosition.y.CompareTo(a.localPosition.y);
    }
}
