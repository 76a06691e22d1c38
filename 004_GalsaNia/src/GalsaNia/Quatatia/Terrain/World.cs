/*
 * Holds one terrain's baked data: render meshes with their material names, navigation nodes,
 * click-collider meshes, static material suppliers, atmosphere objects, random atmosphere objects
 * and puzzles. It turns meshes into GameObjects on demand. A nested formatter, registered with
 * BinarySerializer, writes the arrays in a fixed order behind a version number. It reads them back
 * according to that version, so arrays added after the stored version stay null.
 */
namespace GalsaNia.Quatatia.Terrain
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Messages;
    using Core.Service;
    using Core.Util;
    using Modules.Atmo;
    using Modules.MiniGames.Puzzles;
    using Navigation;
    using Park.MaterialSupplier.Scripts;
    using UnityEngine;

    #endregion

    public class World
    {
        #region Constructors

        /// <summary>
        /// geometry and geometryMaterials are paired by index. Only the material names are kept,
        /// and CreateGeometry resolves them again through the message bus.
        /// </summary>
        public World(Mesh[] geometry, NavigationNode[] navigation, Mesh[] clickCollider, IEnumerable<Material> geometryMaterials, StaticMaterialSupplier[] entities, AtmoObject[] atmoObjects, RandomAtmoObject[] randomAtmo, VOPuzzle[] puzzles)
        {
            _geometry = geometry;
            _navigation = navigation;
            _clickCollider = clickCollider;

            _entities = entities;
            _atmoObjects = atmoObjects;
            _geometryMaterialNames = geometryMaterials.Select(each => each.name).AsArray();

            _randomAtmoObjects = randomAtmo;

            _puzzles = puzzles;
        }

        /// <summary>
        /// Used by the formatter's Create to make an empty instance for Read to fill.
        /// </summary>
        private World()
        {
        }

        #endregion

        #region Instance fields

        private string[] _geometryMaterialNames;
        private Mesh[] _geometry;
        private NavigationNode[] _navigation;
        private Mesh[] _clickCollider;
        private StaticMaterialSupplier[] _entities;
        private AtmoObject[] _atmoObjects;
        private RandomAtmoObject[] _randomAtmoObjects;
        private VOPuzzle[] _puzzles;

        #endregion

        #region Instance properties

        public IEnumerable<NavigationNode> Navigation
        {
            get { return _navigation; }
        }

        public IEnumerable<StaticMaterialSupplier> MaterialSuppliers
        {
            get { return _entities; }
        }

        public IEnumerable<AtmoObject> AtmoObjects
        {
            get { return _atmoObjects; }
        }

        public IEnumerable<RandomAtmoObject> RandomAtmoObjects
        {
            get { return _randomAtmoObjects; }
        }

        public IEnumerable<VOPuzzle> Puzzles
        {
            get { return _puzzles; }
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// A lazy iterator: no objects exist until it is enumerated, and each enumeration creates
        /// new GameObjects. _geometryMaterialNames must be at least as long as _geometry.
        /// </summary>
        public IEnumerable<GameObject> CreateGeometry()
        {
            for (var n = 0; n < _geometry.Length; n++)
            {
                var geometryMaterialName = _geometryMaterialNames[n];
                var go = new GameObject {name = "geometry " + geometryMaterialName};
                go.AddComponent<MeshFilter>().sharedMesh = _geometry[n];

                var message = new ResolveTerrainMaterialMessage(this, geometryMaterialName);
                // Material is read right after Publish, so a subscriber must fill it during the
                // publish call for the renderer to receive it.
                ServiceLocator.Instance.GetService<IMessageBus>().Publish(message);

                go.AddComponent<MeshRenderer>().sharedMaterial = message.Material;

                // Recalculating normals on the shared mesh changes it for every user of that mesh.
                go.GetComponent<MeshFilter>().sharedMesh.RecalculateNormals();

                go.isStatic = true;

                yield return go;
            }
        }

        public IEnumerable<GameObject> CreateClickColliders()
        {
            foreach (var mesh in _clickCollider)
            {
                var go = new GameObject {name = "ClickCollider"};
                // Placed on the Ground layer so raycasts filtered to that layer hit these
                // colliders.
                go.layer = LayerMask.NameToLayer("Ground");

                go.AddComponent<MeshCollider>().sharedMesh = mesh;

                go.AddComponent<ClickColliderProxy>();

                go.isStatic = true;

                yield return go;
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Must be called before BinarySerializer writes or reads a World.
        /// </summary>
        public static void RegisterFormatters()
        {
            BinarySerializer.RegisterFormatter(new WorldValueFormatter());
        }

        #endregion

        #region Nested type: WorldValueFormatter

        private class WorldValueFormatter :
            IBinarySerializerValueFormatter,
            IBinarySerializerValueFormatter<World>
        {
            #region Constructors

            public WorldValueFormatter()
            {
            }

            #endregion

            #region Constants

            /// <summary>
            /// Always written by Write. Read uses the stored value to decide which later-added
            /// arrays are present.
            /// </summary>
            private const int Version = 3;

            #endregion

            #region Instance properties

            public Type FormattedType
            {
                get { return typeof (World); }
            }

            #endregion

            #region Instance methods

            /// <summary>
            /// The write order must match Read exactly, since the stream has no field names.
            /// </summary>
            public void Write(World source, IBinarySerializer target)
            {
                target.Write(Version);

                target.WriteEnumerable<Mesh>(source._geometry);
                target.WriteEnumerable<string>(source._geometryMaterialNames);

                target.WriteEnumerable(source._navigation);

                target.WriteEnumerable<Mesh>(source._clickCollider);

                target.WriteEnumerable(source._entities);

                target.WriteEnumerable(source._atmoObjects);

                target.WriteEnumerable(source._randomAtmoObjects);

                target.WriteEnumerable(source._puzzles);
            }

            /// <summary>
            /// Produces the empty instance that Read then populates.
            /// </summary>
            public World Create()
            {
                return new World();
            }

            /// <summary>
            /// For example, data stored with version 2 fills everything except _puzzles, which
            /// stays null, so Puzzles returns null for such data.
            /// </summary>
            public World Read(IBinarySerializer source, World target)
            {
                var version = source.Read<int>();

                if (version >= 1)
                {
                    target._geometry = source.ReadEnumerable<Mesh>().AsArray();
                    target._geometryMaterialNames = source.ReadEnumerable<string>().AsArray();

                    target._navigation = source.ReadEnumerable<NavigationNode>().AsArray();

                    target._clickCollider = source.ReadEnumerable<Mesh>().AsArray();
                }

                if (version >= 2)
                {
                    target._entities = source.ReadEnumerable<StaticMaterialSupplier>().AsArray();

                    target._atmoObjects = source.ReadEnumerable<AtmoObject>().AsArray();

                    target._randomAtmoObjects = source.ReadEnumerable<RandomAtmoObject>().AsArray();
                }

                if (version >= 3)
                {
                    target._puzzles = source.ReadEnumerable<VOPuzzle>().AsArray();
                }

                return target;
            }

            #endregion
        }

        #endregion
    }
}
