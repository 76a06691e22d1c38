/*
 * Marks a place in a scene where a game entity can be created at runtime, and keeps track of what
 * it spawned. OnValidate chooses the entity data type, entity category and identifier choices from
 * Type, and fills the Building, Animal and Enemy lists from factory templates through AutoSet.
 * When AutoSpawnOnEnable is set, enabling runs OnValidate, waits one fixed update and then calls
 * Spawn, while disabling calls Despawn. Spawned entities are held in a list that a message-bus
 * subscription, made in Start, prunes as entities are removed. In the editor, Snap aligns the
 * point and binds the nearest SceneNavigationNode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.TerrainCreation.LevelEditor;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;

#pragma warning disable 618


namespace GalsaNia.TerrainCreation.Source
{
    public class SceneSpawnPoint : SnappableObject
    {
        // public Members

        public string SpawnPointName;

        public SpawnPointType Type;

        /// <summary>
        /// Filled by UpdateNavigationNode; RoomTile.Validate rejects a spawn point whose node is
        /// null.
        /// </summary>
        public SceneNavigationNode NavigationNode;

        public bool AutoSpawnOnEnable;

        /// <summary>
        /// The factory identifier passed to CreateNewEntity; Identifiers holds the choices that
        /// OnValidate computes for the current Type.
        /// </summary>
        [HideInInspector] public string Identifier;

        [HideInInspector] public string[] Identifiers = new string[0];

        // Private Members

        private Type _spawnType;
        /// <summary>
        /// _spawnType stays null for types OnValidate has no case for, such as Player, which makes
        /// Spawn return without creating anything.
        /// </summary>
        private GameEntityType _gameEntityType;

        public bool SnapToNavigationNode;

        /// <summary>
        /// Entities created by Spawn; Despawn removes these, and OnEntityRemoved drops any that a
        /// removal message reports.
        /// </summary>
        private List<GameEntity> _spawnedEntities = new List<GameEntity>();
        private MessageSubscriptionToken _entityRemoveToken;


        public void Start()
        {
            IMessageBus msgBus = ServiceLocator.Instance.GetService<IMessageBus>();
            // The token is kept so that OnDestroy can end the subscription.
            _entityRemoveToken = msgBus.Subscribe<EntitiesRemovedMessage>(OnEntityRemoved);
        }

        public void OnDestroy()
        {
            _spawnedEntities.Clear();
            if (_entityRemoveToken != null)
                _entityRemoveToken.Dispose();
        }

        private void OnEntityRemoved(EntitiesRemovedMessage msg)
        {
            foreach (GameEntity entity in msg.Entities)
            {
                // Entities that this point did not create are ignored.
                if (_spawnedEntities.Contains(entity))
                    _spawnedEntities.Remove(entity);
            }
        }

        public void OnEnable()
        {
            if (AutoSpawnOnEnable)
                StartCoroutine(DelayedSpawn());
        }

        public void OnDisable()
        {
            if (AutoSpawnOnEnable)
                Despawn();
        }

        private IEnumerator DelayedSpawn()
        {
            // Unity calls OnValidate only in the editor, so it is run here to set the spawn type
            // fields before Spawn reads them.
            OnValidate();
            yield return new WaitForFixedUpdate();
            Spawn();
        }

        /// <summary>
        /// Creates an entity from the factory with Identifier and the data type picked by
        /// OnValidate, registers it with the current instance's EntityManager, places it at the
        /// cell of this transform's world position, and records it for Despawn.
        /// </summary>
        public void Spawn()
        {
            if (_spawnType == null || _gameEntityType == null)
                return;

            var entities = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
                .GetEntitiesOfType(_gameEntityType);
            
            GameEntity entity = null;

            if (entity == null)
            {
                entity =
                    ServiceLocator.Instance.GetService<IFactoryManager>().CreateNewEntity(Identifier, _spawnType);
                ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.AddEntity(entity);
            }
            
            Cell cell = gameObject.transform.position.FromWorldCell();
            entity.Spatial.MoveTo(cell);

            _spawnedEntities.Add(entity);
        }

        /// <summary>
        /// Removes everything still in _spawnedEntities; the list is not cleared here and shrinks
        /// only through OnEntityRemoved.
        /// </summary>
        public void Despawn()
        {
            ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
                .RemoveEntities(_spawnedEntities);
        }

        public void UpdateNavigationNode()
        {
            // Picks the closest node whose squared distance is below 2, that is, nearer than about
            // 1.41 units: a node one unit away along x (squared distance 1) is taken, a diagonal
            // neighbour at (1, 0, 1) (squared distance 2) is not, and when no node is in range the
            // result is null.
            NavigationNode =
                FindObjectsOfType<SceneNavigationNode>()
                    .OrderBy(node => (node.transform.position - transform.position).sqrMagnitude)
                    .FirstOrDefault(node => (node.transform.position - transform.position).sqrMagnitude < 2);

            // Snapping happens only when a node was found, so the point moves by less than about
            // 1.41 units.
            if (SnapToNavigationNode && NavigationNode != null)
            {
                transform.position = NavigationNode.transform.position;
            }
        }

        /// <summary>
        /// Only the name, the type and the identifier are set on the runtime record.
        /// </summary>
        public GalsaNia.Quatatia.Terrain.Navigation.SpawnPoint CreateSpawnPoint()
        {
            return new GalsaNia.Quatatia.Terrain.Navigation.SpawnPoint
                   {
                       SpawnPointName = SpawnPointName,
                       Type = Type,
                       Identifier = Identifier
                   };
        }

        private void OnValidate()
        {
            // Starts from the single Any choice, which remains for types that have no case below.
            Identifiers = new[] {"Any"};
            switch (Type)
            {
                case SpawnPointType.Npc:

                    _gameEntityType = GameEntityTypeStone.VILLAGERS;
                    _spawnType = typeof(VOVillager);
                    Identifiers = new[]
                                  {
                                      "Any",
                                      "char_granny",
                                      "char_builder",
                                      "char_merchant",
                                      "char_mayor",
                                      "char_gardener",
                                      "char_dragon",
                                      "char_gambler",
                                      "char_gnome_1",
                                      "char_blacksmith",
                                      "char_tailor",
                                      "char_alchemist",
                                      "char_gordak",
                                      "char_sibling",
                                      "char_gnome_2",
                                      "char_gnome_3",
                                      "char_gnome_4",
                                      "char_gnome_5",
                                      "char_gnome_6",
                                      "char_gnome_7",
                                      "char_gnome_8",
                                      "char_gnome_9",
                                      "char_gnome_10",
                                      "char_dwarf_1",
                                      "char_dwarf_2",
                                      "char_dwarf_3",
                                      "char_dwarf_4",
                                      "char_dwarf_5",
                                      "char_dwarf_6",
                                      "char_dragon_02",
                                      "char_dragon_03"
                                  };
                    break;

                case SpawnPointType.Building:
                    // AutoSet fills Identifiers from the factory templates, and the fixed fallback
                    // list is used only when it finds none.
                    if (!AutoSet<BuildingFactory, VOBuildingTemplate, VOBuilding>(GameEntityTypeStone.BUILDINGS))
                    {
                        Identifiers = new[] {"gamble_crate_game", "house_tailor"};
                    }
                    break;

                case SpawnPointType.Animal:
                    if (!AutoSet<AnimalFactory, VOAnimalTemplate, VOAnimal>(GameEntityTypeStone.ANIMALS))
                    {
                        Identifiers = new[] {"animal_chicken"};
                    }
                    break;

                case SpawnPointType.Enemy:
                    if (!AutoSet<EnemyFactory, VOEnemyTemplate, VOEnemy>(GameEntityTypeStone.ENEMIES))
                    {
                        Identifiers = new[] {"enemy_crawler"};
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the data type and entity category before looking up templates, so Spawn can still
        /// run when no templates are found. Returns true when at least one template id was
        /// collected; without a ServiceLocator instance or a registered factory manager, the list
        /// stays empty and the result is false.
        /// </summary>
        private bool AutoSet<TFactory, TTemplate, TData>(GameEntityType gameEntityType)
            where TFactory : GenericFactory<TTemplate, TData>
            where TTemplate : VOParkObjectTemplate
            where TData : VOParkObject, new()
        {
            _spawnType = typeof(TData);
            _gameEntityType = gameEntityType;

            var templateIds = new List<string>();
            if (ServiceLocator.Instance != null &&
                ServiceLocator.Instance.HasService<IFactoryManager>())
            {
                var factory = (GenericFactory<TTemplate, TData>)
                    ServiceLocator.Instance.GetService<IFactoryManager>().GetFactory<TFactory>();
                if (factory != null && factory.Templates != null && factory.Templates.GetTemplates() != null)
                {
                    foreach (VOParkObjectTemplate template in factory.Templates.GetTemplates())
                    {
                        templateIds.Add(template.Id);
                    }
                }
            }

            // Identifiers is overwritten even when the list is empty; the caller then replaces the
            // empty array with its fallback.
            Identifiers = templateIds.ToArray();

            return templateIds.Count > 0;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = GetColor();
            // The sphere sits half a unit along +x and -z, at the middle of the unit square that
            // extends from the position in those directions, and 0.3 units up.
            Vector3 at = transform.position;
            at.x += 0.5f;
            at.y += 0.3f;
            at.z -= 0.5f;
            Gizmos.DrawSphere(at, 0.3f);
        }

        private Color GetColor()
        {
            switch (Type)
            {
                case SpawnPointType.Player:
                case SpawnPointType.CombatantFriend:
                    return Color.green;

                case SpawnPointType.PlayerHouse:
                    return Color.cyan;

                case SpawnPointType.Enemy:
                case SpawnPointType.CombatantEnemy:
                    return Color.red;

                case SpawnPointType.Npc:
                    return Color.yellow;

                default:
                    return Color.white;
            }
        }


        public override void Snap()
        {
            // Base snapping runs first so that the node search uses the snapped position.
            base.Snap();
            UpdateNavigationNode();
        }
    }
}
