/*
 * Level-editor marker for where the player is reset in a puzzle. Snap and Validate both look for
 * the nearest SceneNavigationNode with a squared distance under 2. Snap moves onto that node;
 * Validate only reports whether one exists.
 */
using System.Linq;
using GalsaNia.TerrainCreation.LevelEditor;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public class PlayerPuzzleResetPosition : SnappableObject
    {
        public override void Snap()
        {
            // A squared distance below 2 means closer than about 1.41 units. A node one unit away
            // on both x and z has a squared distance of exactly 2 and is rejected.
            var node = FindObjectsOfType<SceneNavigationNode>().OrderBy(each => (each.transform.position - transform.position).sqrMagnitude).FirstOrDefault(each => (each.transform.position - transform.position).sqrMagnitude < 2);
            if (node != null)
            {
                transform.position = node.transform.position;
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position + new Vector3(.5f, 0.0f, -.5f), "icon_waypoint");
        }

        public bool Validate()
        {
            var node = FindObjectsOfType<SceneNavigationNode>().OrderBy(each => (each.transform.position - transform.position).sqrMagnitude).FirstOrDefault(each => (each.transform.position - transform.position).sqrMagnitude < 2);
            return node != null;
        }
    }
}
