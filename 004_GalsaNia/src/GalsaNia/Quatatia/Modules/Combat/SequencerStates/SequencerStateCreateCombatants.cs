/*
 * Sequencer step that builds every combat entity and places it on the terrain in one synchronous
 * Process call. Enemy entities are created from the given enemy data first, then the user's
 * character and then the advisor. Each one is appended to the entities list passed in, so other
 * states holding that same list see the combatants. Each entity is then moved to the next free
 * spawn point of its side, and all of them are registered with the current instance's entity
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.User;
using SpawnPointType = GalsaNia.Quatatia.Terrain.Navigation.SpawnPointType;

namespace GalsaNia.Quatatia.Modules.Combat.SequencerStates
{
    public class SequencerStateCreateCombatants : AbstractSequencerState
    {
        /// <summary>
        /// Caller-owned list; filled in place rather than copied.
        /// </summary>
        private List<GameEntity> _entities;
        private IEnumerable<VOCombatantData> _enemies;
        private IFactoryManager _factoryManager;

        public SequencerStateCreateCombatants(List<GameEntity> entities, IEnumerable<VOCombatantData> enemies, IFactoryManager factoryManager) : base()
        {
            _entities = entities;
            _enemies = enemies;
            _factoryManager = factoryManager;
        }

        public override void DeInit()
        {
        }

        public override void Init()
        {
        }

        void FadeFinished()
        {
        }

        public override void Process()
        {
            CreateCombatEntities();
            SpawnEntitites();

            Done();
        }

		private void CreateCombatEntities()
		{
            CombatantFactory factory = _factoryManager.GetFactory<CombatantFactory>();
		    
        
            foreach(VOCombatantData enemy in _enemies)
            {
                // Each enemy entry must be a VOEnemyCombatantData, or the cast throws; its
                // template id picks the entity to build.
                _entities.Add(factory.CreateEntity(((VOEnemyCombatantData)enemy).EnemyTemplateId, enemy));
            }

		    IUser user = ServiceLocator.Instance.GetService<IUserManager>().User;
			// The player is added after all enemies and before the advisor; this order decides
			// which friendly spawn point each one takes.
			_entities.Add(factory.CreateEntity(user.CombatData.GameObjectId, user.CombatData));
			_entities.Add(factory.CreateEntity(user.Advisor.CombatData.GameObjectId, user.Advisor.CombatData));
        }

		private void SpawnEntitites()
		{
			ITerrain terrain = ServiceLocator.Instance.GetService<ITerrain>();
            // Ordering by spawn point name makes the assignment repeatable. With friend points "A"
            // and "B", the player lands on "A" and the advisor on "B".
            Queue<NavigationNode> playerSpawnPoints = new Queue<NavigationNode>(terrain.GetSpawnPointsOfType(SpawnPointType.CombatantFriend).OrderBy(e => e.SpawnPoint.SpawnPointName));
            Queue<NavigationNode> enemySpawnPoints = new Queue<NavigationNode>(terrain.GetSpawnPointsOfType(SpawnPointType.CombatantEnemy).OrderBy(e => e.SpawnPoint.SpawnPointName));

		    foreach (var entity in _entities)
		    {
		        // Anything not in the Enemy faction uses a friendly point. Each side needs at
		        // least as many spawn points as combatants, or Dequeue throws.
		        if (entity.GetModule<ICombatant>().Data.Faction == CombatFaction.Enemy)
		        {
                    entity.Spatial.MoveTo(enemySpawnPoints.Dequeue().Center.ToCell());
		        }
		        else
		        {
		            entity.Spatial.MoveTo(playerSpawnPoints.Dequeue().Center.ToCell());
		        }
		    }

			IEntityManager entityManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager;
			// Entities are registered only after they have been positioned.
			entityManager.AddEntities(_entities, "GameObject");
        }
    }
}
