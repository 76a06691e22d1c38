/*
 * Builds park enemy entities from a template and per-instance data. After the base factory adds
 * its modules, AddModules attaches an EnemyModule, an EnemyDataProvider and an AgentModule. The
 * AgentModule's behaviour list depends on whether the current instance is a daily one. The daily
 * list leaves out light avoidance and lets the crawler approach whenever the player has energy.
 * The other list also requires the target cell not to lie in an unlocked park extension. Terrain,
 * extension and energy services come from the service locator, so they must be registered before
 * the factory is built.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Modules.Combat.Behaviours;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Player;


namespace GalsaNia.Quatatia.Modules.Enemies.Park
{
    public class EnemyFactory : GenericFactory<VOEnemyTemplate, VOEnemy>
    {
        private const float AVOID_LIGHT_MAX_SEARCH_DISTANCE = 10;

        private ITerrain _terrain;
        private IExtensionManager _extensionManager;
        private IEnergyManager _energyManager;

        public EnemyFactory(IMessageBus messageBus, IBatchManager executionBatchManager,
            ISoundManager soundManager, IDialogueManager dialogueManager, IInstanceManager instanceManager)
            : base(messageBus, "enemy", executionBatchManager, soundManager, dialogueManager, instanceManager)
        {
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
            _energyManager = ServiceLocator.Instance.GetService<IEnergyManager>();

            _layerName = "Agent";
        }

        /// <summary>
        /// Read on each access, so AddModules hands the behaviours whichever player entity exists
        /// at creation time.
        /// </summary>
        private GameEntity _PlayerEntity
        {
            get { return PlayerModule.Instance.Owner; }
        }

        protected override void AddModules(GameEntity entity, VOEnemyTemplate template, VOEnemy data, GameObjectDefinition gameObjectDefinition)
        {
            base.AddModules(entity, template, data, gameObjectDefinition);

            entity.AddModule(new EnemyModule(_terrain));


            // Created before the AgentModule because AttackBehaviour takes this same provider
            // instance.
            var dataProvider = new EnemyDataProvider(entity, template, data, _executionBatchManager, _messageBus);
            entity.AddModule(dataProvider);

            // The approach predicates are lambdas, so energy and unlocked state are read whenever
            // a behaviour calls them, not fixed here. The stay-near anchor is the entity's cell at
            // creation.
            if (_instanceManager.Current.IsDaily)
                entity.AddModule(new AgentModule(new IAgentBehaviour[]
                {
                       new AttackBehaviour(dataProvider,_PlayerEntity),
                       new CrawlerApproachBehaviour(_terrain, _PlayerEntity, (cell) => _energyManager.EnergyData.CurrentEnergy > 0),
                       new StayNearPositionBehaviour(entity.Spatial.Cell, 5, _terrain),
                       new StrollBehaviour(_terrain, 1)
                }));
            else
                entity.AddModule(new AgentModule(new IAgentBehaviour[]
                {
                    new AttackBehaviour(dataProvider,_PlayerEntity),
                    new AvoidLightBehaviour(_terrain,_extensionManager, AVOID_LIGHT_MAX_SEARCH_DISTANCE),
                    new CrawlerApproachBehaviour(_terrain, _PlayerEntity, (cell) => _energyManager.EnergyData.CurrentEnergy > 0 && !_extensionManager.IsPositionUnlocked(cell.X, cell.Y)),
                    new StayNearPositionBehaviour(entity.Spatial.Cell, 5, _terrain),
                    new StrollBehaviour(_terrain, 1)
                }));
        }
    }
}
