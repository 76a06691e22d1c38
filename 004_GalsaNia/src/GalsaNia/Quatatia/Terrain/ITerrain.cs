using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain
{
    /// <summary>
    /// Nodes are addressed by short x, y, z coordinates or by Cell; the useSlopeTolerance overloads
    /// choose slope-tolerant lookup.
    /// </summary>
    public interface ITerrain
    {
        NavigationNode GetNavigationNode(short x, short y, short z);
        NavigationNode GetNavigationNode(Cell cell);
        NavigationNode GetNavigationNode(short x, short y, short z, bool useSlopeTolerance);
        NavigationNode GetNavigationNode(Cell cell, bool useSlopeTolerance);

        /// <summary>
        /// With useOnlyNavigationToCheckIfIsValidNavigationNode, the slope-tolerant lookup judges
        /// a node by the navigation's own blocking alone and ignores blocks set from outside, such
        /// as those of placed entities; without slope tolerance the flag changes nothing.
        /// </summary>
        NavigationNode GetNavigationNode(Cell cell, bool useSlopeTolerance = true, bool useOnlyNavigationToCheckIfIsValidNavigationNode = false);
        NavigationNode GetNavigationNodeForWaypoint(string waypointIdentifier);

        void RegisterWaypoint(string waypointId, Vector3 position);

        IEnumerable<NavigationNode> GetNavigationNodes();

        /// <summary>
        /// Nested dictionaries keyed by two int levels, each holding a list of nodes.
        /// </summary>
        Dictionary<int, Dictionary<int, List<NavigationNode>>> GetOrderedNavigationNodes();

        IEnumerable<NavigationNode> GetSpawnPointNavigationNodes();

        NavigationNode GetSpawnPoint(SpawnPointType type);

        NavigationNode GetSpawnPointByName(string name, SpawnPointType type);

        IEnumerable<NavigationNode> GetSpawnPointsOfType(SpawnPointType type);

        void InitializeNavNodes();
    }
}
