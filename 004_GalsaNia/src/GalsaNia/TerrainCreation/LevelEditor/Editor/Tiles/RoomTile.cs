/*
 * Turns a room prefab placed in the scene into a Tile description for level generation, and checks
 * that the room's layout follows the editor rules. CreateTile sizes the tile from Width and
 * Height, lets each child Door register itself as a connector, and converts child ContentSpace
 * markers into typed content cuboids through AddContentSpaces. Validate checks direct children,
 * spawn points and content spaces, then runs the bounds test in OutofBounds, logging each failure
 * and collecting offending objects when a list is given. The footprint runs from the transform
 * along +x for Width and along -z for Height, and both the bounds test and the selection gizmo use
 * that layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.LevelGenerator;
using GalsaNia.TerainCreation.RoomTiles;
using GalsaNia.TerrainCreation.RoomTiles;
using System.Linq;
using GalsaNia.TerrainCreation.Source;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Terrain.Navigation;


namespace GalsaNia.TerrainCreation.LevelEditor.Editor.Tiles
{
    [ExecuteInEditMode]
    public class RoomTile : SnappableObject
    {
        public Transform GroundContainer;
        /// <summary>
        /// Height is the depth along -z and Width the length along +x; CreateTile casts both to
        /// byte, so only values from 0 to 255 survive unchanged (300 would become 44).
        /// </summary>
        public int Height;
        public int Width;


        /// <summary>
        /// The tile id is the GameObject name, so rooms that share a name are counted as variants
        /// of one template.
        /// </summary>
        public string TemplateId
        {
            get { return gameObject.name; }
        }

        public Tile CreateTile()
        {
            // The cuboid starts at the origin, with Width and Height as its outer size arguments
            // and a fixed 5 between them.
            Tile result = new Tile(new Cuboid(0, 0, 0, (byte) Width, 5, (byte) Height))
                              {
                                  // Variants counts the active RoomTile objects in the loaded
                                  // scenes that share this name; ValidStartTile holds when any
                                  // active child spawn point has the Player type.
                                  Id = TemplateId,
                                  Variants = FindObjectsOfType<RoomTile>().Count(e => e.TemplateId == TemplateId),
                                  ValidStartTile =
                                      GetComponentsInChildren<SceneSpawnPoint>()
                                      .FirstOrDefault(e => e.Type == SpawnPointType.Player) != null
                              };

            var doors = GetComponentsInChildren<Door>();
            foreach (Door door in doors)
            {
                // Each door writes its own connector data onto the tile, so this class never
                // builds connectors itself.
                door.RegisterConnector(result);
            }

            // The child lookup runs once, and each Where below filters the same sequence by type,
            // so a ContentSpace whose type has no branch here is left out of the tile.
            IEnumerable<ContentSpace> contentSpaces = GetComponentsInChildren<ContentSpace>();
            
            AddContentSpaces(result,
                contentSpaces.Where(contentSpace => contentSpace.Type == ContentSpace.LevelObjectType.Container),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_CONTAINER);
            AddContentSpaces(result,
                contentSpaces.Where(
                    contentSpace => contentSpace.Type == ContentSpace.LevelObjectType.MaterialSupplier),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_MATERIAL_SUPPLIER);
            AddContentSpaces(result,
                contentSpaces.Where(contentSpace => contentSpace.Type == ContentSpace.LevelObjectType.Animal),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_ANIMAL);
            AddContentSpaces(result,
                contentSpaces.Where(contentSpace => contentSpace.Type == ContentSpace.LevelObjectType.Enemy),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_ENEMY);
            AddContentSpaces(result,
				contentSpaces.Where(ContentSpace => ContentSpace.Type == ContentSpace.LevelObjectType.FishingSpot),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_FISHING_SPOT);
            AddContentSpaces(result, contentSpaces.Where(ContentSpace => ContentSpace.Type == ContentSpace.LevelObjectType.Barricade),
                ZooMobileFactoryManager.GAME_OBJECT_TYPE_BARRICADE_OBJECT);

            return result;
        }


        private void AddContentSpaces(Tile tile, IEnumerable<ContentSpace> spaces, string type)
        {
            foreach (var contentSpace in spaces)
            {
                // Local x is kept, local y is doubled so half-unit heights become whole steps, and
                // local z is negated because the room extends along -z; for example, local (3,
                // 0.5, -2) gives position (3, 1, 2), with the space's Width and Height as sizes
                // and 0 between them.
                var clampedSpace = new Cuboid(Mathf.RoundToInt(1 * contentSpace.transform.localPosition.x),
                Mathf.RoundToInt(2 * contentSpace.transform.localPosition.y), Mathf.RoundToInt(-1 * contentSpace.transform.localPosition.z), (byte)contentSpace.Width, 0, (byte)contentSpace.Height);
                tile.AddContentSpace(type, clampedSpace);

            }
        }

        public bool IsPositionWalkable(int x, int y)
        {
            // Returns true for any x and y without looking at the room's contents.
            return true;
        }

        /// <summary>
        /// True as soon as any child door reports the position; false when there are no doors.
        /// </summary>
        private bool DoorContainsPosition(int x, int y)
        {
            var doors = GetComponentsInChildren<Door>();
            foreach (var door in doors)
            {
                if (door.ContainsPosition(x, y))
                    return true;
            }
            return false;
        }

        public bool Validate()
        {
            return Validate(null);
        }

        /// <summary>
        /// Every check runs even after one has failed, so a single call logs all problems;
        /// wrongObjects may be null, and then the objects are only logged.
        /// </summary>
        public bool Validate(List<GameObject> wrongObjects)
        {
            bool valid = true;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                bool isOut = false;
                Vector3 temp = child.localPosition;
                // Children other than one named Grounds are moved back to the local origin as a
                // side effect, so validating also resets the offset; these children are logged but
                // not added to wrongObjects.
                if (child.name != "Grounds")
                {
                    isOut = child.localPosition != Vector3.zero;
                    child.localPosition = Vector3.zero;
                }

                if (isOut)
                {
                    Debug.Log("Failed " + gameObject.name + "\n" + "You tried to do a forbidden translation. " +
                              "ALL DIRECT CHILDS OF A ROOMTILE MUST HAVE A LOCAL POSITION OF (0,0,0)...except " +
                            "'Grounds' that must have a local position of (0,0,-1)");
                    valid = false;
                }
            }

            // Passing true includes inactive spawn points, unlike the lookup in CreateTile.
            var spawnPoints = GetComponentsInChildren<SceneSpawnPoint>(true);
            foreach (var spawnPoint in spawnPoints)
            {
                if (spawnPoint.NavigationNode == null)
                {
                    if (wrongObjects != null)
                        wrongObjects.Add(spawnPoint.gameObject);
                    Debug.Log("Failed " + gameObject.name + "\n" + "SceneSpawnpoint " + spawnPoint.gameObject.name +
                              " has no NavigationNode bound to it");
                    valid = false;
                }
            }

            var contentSpaces = GetComponentsInChildren<ContentSpace>();
            foreach (var contentSpace in contentSpaces)
            {
                string reason;
                // Each ContentSpace judges itself and hands back the reason text that is logged.
                if (!contentSpace.Validate(false,out reason))
                {
                    if (wrongObjects != null)
                        wrongObjects.Add(contentSpace.gameObject);
                    Debug.Log("Failed " + gameObject.name + ", " + reason);
                    valid = false;
                }
            }
            var outofBounds = OutofBounds();
            if (outofBounds.Count > 0)
            {
                if (wrongObjects != null)
                {
                    foreach (var outofBound in outofBounds)
                        wrongObjects.Add(outofBound);
                }
                Debug.Log(outofBounds.Count+" "+"Objects out of bounds");
                valid = false;
            }
            return valid;
        }

        private List<GameObject> OutofBounds()
        {
            List<GameObject> outofBounds = new List<GameObject>();
            // Only direct children serve as reference points, so each child's subtree is measured
            // from that child's rounded world position rather than from the room's.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // The result includes the child itself, whose offset is zero, so it passes as long
                // as its own rounded local z is not positive.
                Transform[] ChildTransforms = child.GetComponentsInChildren<Transform>();
                foreach (var ChildTransform in ChildTransforms) {
                    // Positions are compared after rounding, relative to each direct child; a
                    // descendant fails when its x offset is negative or above Width, or its z
                    // offset is below negative Height or above the negated local z of the child.
                    if (Math.Round(ChildTransform.position.x) - Math.Round(child.transform.position.x) > Width || Math.Round(ChildTransform.position.x) - Math.Round(child.transform.position.x) < 0
                        || Math.Round(ChildTransform.position.z) - Math.Round(child.transform.position.z) < -Height || Math.Round(ChildTransform.position.z) - Math.Round(child.transform.position.z) > Math.Round(child.transform.localPosition.z) * -1) 
                    {

                        outofBounds.Add(ChildTransform.gameObject);
                    }
                }
            }
            return outofBounds;
        }

        private void OnDrawGizmos()
        {

        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;

            // Corners a and b lie on the origin edge, and d and c lie Height units along -z, which
            // is the same range OutofBounds accepts.
            var a = transform.position;
            var b = a + Vector3.right * Width;
            var d = a - Vector3.forward * Height;
            var c = d + Vector3.right * Width;

            Gizmos.DrawLine(a, b);
            Gizmos.DrawLine(b, c);
            Gizmos.DrawLine(c, d);
            Gizmos.DrawLine(d, a);
        }
    }
}
