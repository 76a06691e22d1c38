using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Core.Util
{
    /// <summary>
    /// Shortcuts for sequences: AsArray and AsList hand back the source itself when it already is
    /// an array or a list, and copy it otherwise.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static T[] AsArray<T>(this IEnumerable<T> source)
        {
            T[] array = source as T[];
            return array ?? source.ToArray();
        }

        public static List<T> AsList<T>(this IEnumerable<T> source)
        {
            List<T> list = source as List<T>;
            return list ?? source.ToList();
        }

        /// <summary>
        /// A sequence holding just the item.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// count elements from count different positions of the source, in random order, drawn
        /// with UnityEngine.Random. Throws when the source holds fewer than count elements.
        /// </summary>
        public static IEnumerable<T> GetRandomDistinctElements<T>(this IEnumerable<T> source, int count)
        {
            List<T> pool = source.ToList();
            // A partial Fisher-Yates shuffle: position i takes a random element of the rest.
            var result = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                int pick = UnityEngine.Random.Range(i, pool.Count);
                T element = pool[pick];
                pool[pick] = pool[i];
                pool[i] = element;
                result.Add(element);
            }
            return result;
        }
    }
}
