/*
 * Tests EntityManager. Adding publishes EntitiesAddedMessage after the entities are registered,
 * and removing publishes EntitiesRemovedMessage while they are still held. Removed entities are
 * disposed and given an empty manager. Cell queries separate ground, buildings and agents by
 * renderer layer, and type queries go through each entity's template module. An entity tells its
 * modules of state and manager changes. Disposing the manager disposes its entities but not the
 * static ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using Xunit;
using static GalsaNia.Tests.Core.Game.EntityTestKit;

namespace GalsaNia.Tests.Core.Game
{
    public class EntityManagerTests
    {
        [Fact]
        public void Adding_and_removing_entities_publishes_messages_after_adding_and_before_removing()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var house = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(2, 2));
            var well = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 4, 0, Block(1, 1));
            var heard = new List<string>();
            // Checks at publish time that every added entity is already in the manager and points
            // back to it.
            bus.Subscribe<EntitiesAddedMessage>(m => heard.Add(
                "added " + m.Entities.Count() + " on " + m.Layer + ", registered " +
                m.Entities.All(e => manager.GetEntities().Contains(e) && e.EntityManager == manager)));
            // Checks at publish time that every removed entity is still in the manager and not yet
            // disposed.
            bus.Subscribe<EntitiesRemovedMessage>(m => heard.Add(
                "removed " + m.Entities.Count() + ", still held " +
                m.Entities.All(e => manager.GetEntities().Contains(e) && !e.Disposed)));

            // A lazy source is read once, so the message carries the same entities.
            manager.AddEntities(new[] { house, well }.Select(e => e), SilentEntityManager.LAYER_GAME_OBJECT);
            manager.RemoveEntity(house);

            Assert.Equal(new[] { "added 2 on GameObject, registered True", "removed 1, still held True" }, heard);
            Assert.Equal(new[] { well }, manager.GetEntities());
            Assert.Empty(manager.GetEntitiesAt(At(1, 1)));
            Assert.Equal(new[] { well }, manager.GetEntitiesAt(At(4, 0)));
            Assert.True(house.Disposed);
            // A removed house gets a different manager that holds no entities.
            Assert.NotSame(manager, house.EntityManager);
            Assert.Empty(house.EntityManager.GetEntities());
        }

        [Fact]
        public void Cell_queries_tell_ground_buildings_and_agents_apart()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var ground = Place(bus, SilentEntityManager.LAYER_GROUND, 1, 1, Block(1, 1));
            var house = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(2, 2));
            var villager = new GameEntity();
            villager.Renderer = new SpriteRenderModule { Layer = SilentEntityManager.LAYER_AGENT };
            // The villager is placed by a plain spatial module at 1.5,1.5, inside the house's 2 x
            // 2 footprint.
            villager.Spatial = new SimpleSpatialModule(villager);
            villager.Spatial.Init(1.5f, 1.5f, Block(1, 1), 0);
            manager.AddEntities(new[] { ground, house, villager });

            Assert.Same(ground, manager.GetGroundEntity(At(1, 1)));
            Assert.Null(manager.GetGroundEntity(At(0, 0)));
            Assert.Equal(new[] { house, villager }, manager.GetNonGroundEntitiesAt(At(1, 1)));
            // With the second argument true, the villager on the agent layer is left out and only
            // the house remains.
            Assert.Equal(new[] { house }, manager.GetNonGroundEntitiesAt(At(1, 1), true));
            Assert.Equal(new[] { ground }, manager.GetLayerEntitiesAt(At(1, 1), SilentEntityManager.LAYER_GROUND));
            Assert.Equal(new[] { villager }, manager.GetEntitiesOfRendererLayer(SilentEntityManager.LAYER_AGENT));
        }

        [Fact]
        public void Type_queries_follow_the_template_module()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var tree = new TestEntityType("coregame.tree");
            var rock = new TestEntityType("coregame.rock");
            var oak = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(1, 1));
            oak.AddModule(new TemplateModule(tree));
            var boulder = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 3, 0, Block(1, 1));
            boulder.AddModule(new TemplateModule(rock));
            // untyped shares oak's cell but has no template module, so no type query returns it.
            var untyped = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(1, 1));
            manager.AddEntities(new[] { oak, boulder, untyped });

            Assert.Equal(new[] { oak }, manager.GetEntitiesOfType(tree));
            // One result per type asked for, so naming tree twice returns oak twice.
            Assert.Equal(new[] { oak, boulder, oak }, manager.GetEntitiesOfTypes(tree, rock, tree));
            Assert.Equal(new[] { oak }, manager.GetNonGroundEntitiesAtOfTypes(At(0, 0), tree, rock));
            // Casting a name returns the very instance registered under it.
            Assert.Same(tree, (GameEntityType)"coregame.tree");
        }

        [Fact]
        public void Entity_types_are_unique_by_name()
        {
            // Types are registered by name when constructed and found again by the string cast, so
            // each name here is used by only one test.
            new TestEntityType("coregame.fence");

            Assert.Throws<InvalidOperationException>(() => new TestEntityType("coregame.fence"));
            Assert.Throws<InvalidCastException>(() => (GameEntityType)"coregame.never-registered");
        }

        [Fact]
        public void Two_ground_entities_on_one_cell_make_the_ground_lookup_throw()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            manager.AddEntities(new[]
            {
                Place(bus, SilentEntityManager.LAYER_GROUND, 2, 2, Block(1, 1)),
                Place(bus, SilentEntityManager.LAYER_GROUND, 2, 2, Block(1, 1))
            });

            // Two ground entities on one cell make the single-ground lookup throw rather than pick
            // one.
            Assert.Throws<InvalidOperationException>(() => manager.GetGroundEntity(At(2, 2)));
        }

        [Fact]
        public void An_entity_tells_its_modules_of_state_and_manager_changes()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var entity = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(1, 1));
            var listener = new ListeningModule();
            entity.AddModule(listener);

            entity.CurrentState = GameEntityState.Placed;
            entity.CurrentState = GameEntityState.Placed;
            manager.AddEntity(entity);
            entity.RemoveModules<ListeningModule>();
            entity.CurrentState = GameEntityState.Hidden;

            // Assigning the same state still notifies. The manager change reports the old manager
            // as empty. Nothing is heard after the module is removed.
            Assert.Equal(new[] { "Undefined>Placed", "Placed>Placed", "manager was null object" }, listener.Heard);
            // Removing the module disposes it and clears its Owner.
            Assert.True(listener.Disposed);
            Assert.Null(listener.Owner);
            Assert.False(entity.HasModule<ListeningModule>());
        }

        [Fact]
        public void Disposing_the_manager_disposes_its_entities_but_not_the_static_ones()
        {
            var bus = new MessageBus();
            var manager = new EntityManager(bus);
            var held = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 1, 0, Block(1, 1));
            var scenery = Place(bus, SilentEntityManager.LAYER_GAME_OBJECT, 0, 0, Block(1, 1));
            manager.AddEntity(held);
            manager.AddStaticEntity(scenery);

            manager.Dispose();

            Assert.True(held.Disposed);
            Assert.False(scenery.Disposed);
            // The static entity survives disposal and is still listed.
            Assert.Equal(new[] { scenery }, manager.GetStaticEntities());
        }

        private class ListeningModule : IGameEntityModule, IGameEntityStateListener, IGameEntityManagerListener, IDisposable
        {
            public readonly List<string> Heard = new List<string>();
            public bool Disposed;

            public GameEntity Owner { get; set; }

            public void OnEntityStateChanged(GameEntityState oldState, GameEntityState newState)
            {
                Heard.Add(oldState + ">" + newState);
            }

            public void OnNewEntityManager(IEntityManager oldValue)
            {
                // Any() on the old manager's entities tells a real manager from the empty one an
                // entity has before it is added.
                Heard.Add(oldValue.GetEntities().Any() ? "manager was real" : "manager was null object");
            }

            public void Dispose()
            {
                Disposed = true;
            }
        }
    }
}
