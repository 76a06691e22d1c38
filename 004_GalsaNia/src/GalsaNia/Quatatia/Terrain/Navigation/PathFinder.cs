/*
 * Finds a route between two navigation nodes with an A*-style search, which can be limited to a
 * window around the start. Find resets the open list and closed set, expands the open entry with
 * the lowest F until it reaches the end node, and keeps that final entry; GetPath then follows
 * Predecessor links back to build the node list. Search entries come from a static pool and
 * ClearUsedData returns them to it. The open list, closed set and pool are static, so each Find on
 * any instance clears what the previous search left.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public class PathFinder
    {
        /// <summary>
        /// GetPath builds it on first use, and each Find that gets past the window check clears it.
        /// </summary>
        private List<NavigationNode> _path = new List<NavigationNode>();
        private PathData _pathEnd;

        private Rectangle2D _bounds;

        public PathFinder() { }
        /// <summary>
        /// Width and height set the search window; without this constructor _bounds stays null and
        /// the search has no window. Fills the shared pool with 64 entries if it does not exist
        /// yet.
        /// </summary>
        public PathFinder(int width, int height)
        {
            _bounds = new Rectangle2D(0, 0, width, height);

            if (_pathDataPool == null)
            {
                _pathDataPool = new Queue<PathData>(_initialPathDataCount);
                for (int i = 0; i < _initialPathDataCount; i++)
                {
                    _pathDataPool.Enqueue(new PathData());
                }
            }
        }

        private static List<PathData> _open = new List<PathData>(_initialPathDataCount);
        private static HashSet<NavigationNode> _closed = new HashSet<NavigationNode>();

        /// <summary>
        /// One search entry: G is the cost so far, F the ranking value, Predecessor the entry it
        /// was reached from.
        /// </summary>
        private class PathData
        {
            public float F;
            public float G;
            public NavigationNode Node;
            public PathData Predecessor;
        }

        private static Queue<PathData> _pathDataPool;

        private static List<PathData> _usedData = new List<PathData>(_initialPathDataCount);
        private const int _initialPathDataCount = 64;

        /// <summary>
        /// Reuses a pooled entry while any are left and allocates otherwise; callers add the result
        /// to _usedData so that ClearUsedData can hand it back.
        /// </summary>
        private PathData GetPathData(NavigationNode node, float f, float g, PathData predecessor = null)
        {
            if (_pathDataPool == null)
            {
                _pathDataPool = new Queue<PathData>(_initialPathDataCount);
            }
            if (_pathDataPool.Count > 0)
            {
                var pathData = _pathDataPool.Dequeue();
                pathData.Node = node;
                pathData.F = f;
                pathData.G = g;
                pathData.Predecessor = predecessor;
                return pathData;
            }
            else
            {
                return new PathData() { Node = node, F = f, G = g, Predecessor = predecessor };
            }
        }

        private void ClearUsedData()
        {
            for (int i = 0; i < _usedData.Count; i++)
            {
                _pathDataPool.Enqueue(_usedData[i]);
            }
            _usedData.Clear();
        }

        /// <summary>
        /// Returns true when a route was found. costs adds a penalty per node type, maxDistance
        /// caps G, and repellFlags goes to IsRepelling to skip nodes.
        /// </summary>
        public bool Find(NavigationNode startNode, NavigationNode endNode, Dictionary<byte, float> costs = null, int maxDistance = 0, int repellFlags = 0)
        {
            if (_bounds != null)
            {
                // The window is moved on every call. X starts Width/2 left of the start, and Y
                // sits 0.6 × Height below the start's negated z; with Width and Height 40 and a
                // start at x 100, z -50, X is 80 and Y is 26. An end node outside the window fails
                // at once.
                _bounds.X = (int)(startNode.Center.x - _bounds.Width / 2);
                _bounds.Y = (int)(-startNode.Center.z - _bounds.Height * (0.6f));

                if (!_bounds.Contains((int)endNode.Center.x, -(int)endNode.Center.z))
                {
                    return false;
                }
            }

            _pathEnd = null;
            _open.Clear();
            _closed.Clear();
            _path.Clear();

            var initialPathData = GetPathData(startNode, 0, 0, null);
            _open.Add(initialPathData);
            _usedData.Add(initialPathData);
            while (_open.Count > 0)
            {
                PathData q = null;
                int selectedIndex = 0;
                // Linear scan for the lowest F; on a tie the earliest entry wins.
                for (int i = 0; i < _open.Count; ++i)
                {
                    var pd = _open[i];
                    if (q == null || pd.F < q.F)
                    {
                        selectedIndex = i;
                        q = pd;
                    }
                }
                _open.RemoveAt(selectedIndex);

                if (q.Node == endNode)
                {
                    _pathEnd = q;
                    ClearUsedData();
                    return true;
                }
                else if (q.Node == null || q.Node.Neighbours == null)
                {
                    return false;
                }

                _closed.Add(q.Node);
                foreach (var nbor in q.Node.Neighbours)
                {
                    // Blocked, already expanded and repelling neighbours are skipped.
                    if (nbor.Blocked || _closed.Contains(nbor) || nbor.IsRepelling(repellFlags))
                    {
                        continue;
                    }

                    Vector3 pos = nbor.Center;
                    if (_bounds != null && !_bounds.Contains((int)pos.x, -(int)pos.z))
                    {
                        continue;
                    }

                    // G sums squared step lengths: a step of 1 adds 1 and a diagonal step of √2
                    // adds 2, and maxDistance is compared against that sum; 0 turns the cap off.
                    var g = q.G + (q.Node.Center - pos).sqrMagnitude;
                    if (maxDistance != 0 && g > maxDistance)
                    {
                        continue;
                    }

                    PathData openNbor = null;
                    for (int i = 0; i < _open.Count; i++)
                    {
                        var pd = _open[i];
                        if (pd.Node == nbor)
                        {
                            openNbor = pd;
                            break;
                        }
                    }

                    // A neighbour that is already open keeps its entry unless this route is
                    // strictly cheaper.
                    if (openNbor != null && g >= openNbor.G)
                    {
                        continue;
                    }

                    // F adds the squared distance to the end plus any type cost. The type cost
                    // goes into F only, so it ranks this node but is not carried into the G of
                    // later steps.
                    var f = g + (pos - endNode.Center).sqrMagnitude;
                    if (costs != null && costs.ContainsKey((byte)nbor.Type))
                    {
                        f += costs[(byte)nbor.Type];
                    }

                    if (openNbor != null)
                    {
                        openNbor.F = f;
                        openNbor.G = g;
                        openNbor.Predecessor = q;
                    }
                    else
                    {
                        var pathData = GetPathData(nbor, f, g, q);
                        _open.Add(pathData);
                        _usedData.Add(pathData);
                    }
                }
            }
            ClearUsedData();
            return false;
        }

        /// <summary>
        /// Follows Predecessor links from the end entry kept by Find and reverses them, so the list
        /// runs from start to end. A second call returns the cached list.
        /// </summary>
        public IEnumerable<NavigationNode> GetPath()
        {
            if (_pathEnd != null && _path.Count == 0)
            {
                _path = new List<NavigationNode>();
                var pd = _pathEnd;
                while (pd != null)
                {
                    _path.Add(pd.Node);
                    pd = pd.Predecessor;
                }
                _path.Reverse();
            }
            return _path;
        }
    }
}
