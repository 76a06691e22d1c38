/*
 * Navigation node built from an editor scene node. It copies the position, slopes, walkability,
 * type, an optional spawn point and the repel flags, and records whether the node is exported for
 * navigation.
 */
using System;
using GalsaNia.TerrainCreation.Source;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public class UnityEditorNavigationNode : NavigationNode
    {
        public UnityEditorNavigationNode(SceneNavigationNode sceneNode, SceneSpawnPoint sceneSpawnPoint, bool blockedExternal)
        {
            _x = (short)Math.Round(sceneNode.transform.position.x);
            // Height is stored in half units before rounding, so y 1.5 becomes 3. Math.Round
            // rounds midpoints to even, so x 2.5 gives 2 and 3.5 gives 4.
            _y = (short)Math.Round(sceneNode.transform.position.y * 2);
            _z = (short)Math.Round(sceneNode.transform.position.z);

            _slopeX = sceneNode.SlopeX;
            _slopeZ = sceneNode.SlopeZ;

            _blocked = !sceneNode.Walkable || blockedExternal;
            _type = sceneNode.Type;

            if (sceneSpawnPoint != null)
            {
                _spawnPoint = sceneSpawnPoint.CreateSpawnPoint();
            }

            if (sceneNode.RepellFlags != null)
            {
                foreach (var flag in sceneNode.RepellFlags)
                {
                    // Repel flags are ORed into one mask; flags 1 and 4 give 5.
                    _repells |= (short)flag;
                }
            }

            ExportForNavigation = sceneNode.ExportForNavigation;
        }

        public bool ExportForNavigation { get; private set; }
    }
}
