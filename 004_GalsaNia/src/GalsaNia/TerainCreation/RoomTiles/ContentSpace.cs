/*
 * Marks a typed content slot inside a room tile, coloured in the editor by its type, and checks
 * that fishing spots are placed sensibly. Validate finds the enclosing RoomTile and scans its
 * navigation nodes. A fishing spot passes only if it lies on a non-walkable water node and near a
 * walkable node, with placeable nodes as a fallback for the second check. Every other type passes
 * without any checks.
 */
using GalsaNia.TerrainCreation.LevelEditor.Editor.Tiles;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.TerainCreation.RoomTiles
{
    [ExecuteInEditMode]
    public class ContentSpace : AbstractContent
    {
        public enum LevelObjectType
        {
            MaterialSupplier,
            Container,
            Animal,
            Enemy,
            FishingSpot,
            Barricade,
        }

        public LevelObjectType Type;

        /// <summary>
        /// Enum values not listed here fall back to black.
        /// </summary>
        public override Color GizmoColor
        {
            get
            {
                switch (this.Type)
                {
                    case LevelObjectType.MaterialSupplier:
                        return Color.blue;
                    case LevelObjectType.Container:
                        return Color.yellow;
                    case LevelObjectType.Animal:
                        return Color.gray;
                    case LevelObjectType.Enemy:
                        return Color.red;
                    case LevelObjectType.FishingSpot:
                        return Color.cyan;
                    case LevelObjectType.Barricade:
                        return Color.magenta;
                    default:
                        return Color.black;
                }
            }
        }

        /// <summary>
        /// Overload that reports any failure through Debug.LogError and discards the message.
        /// </summary>
        public bool Validate()
        {
            string error;
            return this.Validate(true, out error);
        }

        /// <summary>
        /// With throwError false, failures are returned in error instead of logged; if both checks
        /// fail, error holds only the later no-reachable-node message because it overwrites the
        /// first.
        /// </summary>
        public bool Validate(bool throwError, out string error)
        {
            error = string.Empty;
            if (this.Type != LevelObjectType.FishingSpot)
            {
                return true;
            }

            var foundRoomTile = false;
            var foundWater = false;

            var roomTile = this.GetComponentInParent<RoomTile>();

            // Non-walkable nodes feed the water check and walkable ones feed the reachability
            // check; each flag can only be set during the loop, never cleared.
            foreach (var placableSceneNavigationNode in roomTile.GetComponentsInChildren<SceneNavigationNode>())
            {
                if (!placableSceneNavigationNode.Walkable)
                {
                    if (!foundWater && placableSceneNavigationNode.Type == NavigationNodeType.Water)
                    {
                        // The water match uses range 0, while walkable nodes below use range 2.
                        foundWater = placableSceneNavigationNode.IsPositionIn2DRange(this.transform.position, 0);
                    }
                }
                else
                {
                    if (placableSceneNavigationNode.enabled)
                    {
                        // Disabled walkable nodes are ignored; an enabled walkable node within
                        // range 2 counts as reachable.
                        foundRoomTile |= placableSceneNavigationNode.IsPositionIn2DRange(this.transform.position, 2);
                    }

                    // The early exit is only in the walkable branch, so it fires on the first
                    // walkable node reached after both flags are set.
                    if (foundRoomTile && foundWater)
                    {
                        break;
                    }
                }
            }

            if (!foundRoomTile)
            {
                // Fallback pass: a walkable PlacableSceneNavigationNode at range 0 also satisfies
                // reachability, and here enabled is not checked.
                foreach (var placableSceneNavigationNode in roomTile.GetComponentsInChildren<PlacableSceneNavigationNode>())
                {
                    if (!placableSceneNavigationNode.Walkable)
                    {
                        continue;
                    }

                    foundRoomTile = placableSceneNavigationNode.IsPositionIn2DRange(this.transform.position, 0);

                    if (foundRoomTile)
                    {
                        break;
                    }
                }
            }

            if (!foundWater)
            {
                var errorMsg = this.Type.ToString() + " '" + this.gameObject.name + "' is not placed on water";
                if (throwError)
                {
                    Debug.LogError(errorMsg);
                }
                else
                {
                    error = errorMsg;
                }
            }

            if (!foundRoomTile)
            {
                var errorMsg = this.Type.ToString() + " '" + this.gameObject.name + "' has no reachable NavigationNode";
                if (throwError)
                {
                    Debug.LogError(errorMsg);
                }
                else
                {
                    error = errorMsg;
                }
            }

            return foundRoomTile && foundWater;
        }
    }
}
