using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Scripts.UI
{
    /// <summary>
    /// Orders transforms as the UI draws them: a parent before its children, siblings by their
    /// index, so the one sorted last lies on top.
    /// </summary>
    public class LayerComparer : IComparer<Transform>
    {
        public int Compare(Transform a, Transform b)
        {
            if (a == b) return 0;
            if (a == null) return -1;
            if (b == null) return 1;

            var pathA = GetPath(a);
            var pathB = GetPath(b);
            int length = Mathf.Min(pathA.Count, pathB.Count);
            for (int i = 0; i < length; i++)
            {
                if (pathA[i] != pathB[i])
                {
                    return pathA[i].CompareTo(pathB[i]);
                }
            }
            // One is an ancestor of the other; the ancestor is drawn first.
            return pathA.Count.CompareTo(pathB.Count);
        }

        /// <summary>
        /// Sibling indexes from the root down to the transform.
        /// </summary>
        private static List<int> GetPath(Transform transform)
        {
            var path = new List<int>();
            for (var t = transform; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }
    }
}
