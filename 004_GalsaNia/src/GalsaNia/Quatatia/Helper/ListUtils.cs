/*
 * Extension that reports whether two sequences share any element by Equals, returning false when
 * either is empty.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Helper
{
	public static class ListUtils
	{
		public static bool ContainsAny<T>(this IEnumerable<T> myList, IEnumerable<T> anotherList)
		{
			foreach (var item in myList)
			{
				foreach (var anotherItem in anotherList)
				{
					if (item.Equals(anotherItem))
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
