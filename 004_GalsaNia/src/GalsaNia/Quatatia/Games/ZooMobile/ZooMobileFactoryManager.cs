/*
 * Builds one factory per kind of park object at construction and indexes them so callers can reach
 * the right one by entity type, by definition type string or by value-object class. Entities are
 * created through the value-object index or, for construction plans, through a scan of the
 * entity-factory list, and can be added to the Main or Current instance's entity manager.
 * Prototype templates come in through the request built by GetRequest, whose response
 * HandlePrototypes hands to the factories, and ClearProtoypes empties them on de-initialization.
 * Game object definitions are added and read through the string-keyed index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using UnityEngine;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	public class ZooMobileFactoryManager : ITemplateRequester, IGameObjectDefinitionRepositoryManager, IInitializableFactoryManager, IFactoryManager
	{
		private AnimalFactory _animalFactory;
		private DecorationFactory _decoFactory;
		private EnclosureFactory _enclosureFactory;
		private BuildingFactory _buildingsFactory;
		private MaterialSupplierFactory _materialSupplierFactory;
		private PlantFactory _plantFactory;
		private VillagerFactory _villagerFactory;
		private EnemyFactory _enemyFactory;
		private ContainerFactory _containerFactory;
		private PlayerFactory _playerFactory;
		private GroundFactory _groundFactory;
		private AdvisorFactory _advisorFactory;
		private FishingSpotFactory _fishingSpotFactory;
		private PuzzleFactory _puzzleFactory;
		private readonly IMessageBus _messageBus;
		private readonly IInstanceManager _instanceManager;
		private readonly IBatchManager _executionBatchManager;
		private readonly ISoundManager _soundManager;
		private readonly ICoroutineStarter _coroutineStarter;
		private readonly IProductManager _productManager;
		private readonly IInputManager _inputManager;
		private readonly IDialogueManager _dialogueManager;
		private readonly IToolsManager _toolsManager;
		private readonly IEnergyManager _energyManager;
		private readonly ILootManager _lootManager;
		private readonly IExtensionManager _extensions;
		/// <summary>
		/// Holds entity factories in registration order; GetFactoryByConstructionCategory returns
		/// the first match in this order, so reordering CreateFactories can change which factory
		/// builds a plan.
		/// </summary>
		private readonly List<IQuataTiaEntityFactory> _factories = new List<IQuataTiaEntityFactory>();
		private readonly Dictionary<GameEntityType, IQuataTiaEntityFactory> _factoriesByGameEntityType = new Dictionary<GameEntityType, IQuataTiaEntityFactory>();
		/// <summary>
		/// Both CreateFactory overloads write here, so this is the widest lookup, including the
		/// four definition-only repositories, and the one GetFactory&lt;T&gt; searches.
		/// </summary>
		private readonly Dictionary<string, IGameObjectDefinitionRepository> _factoriesByGameObjectDefinitionType = new Dictionary<string, IGameObjectDefinitionRepository>();
		/// <summary>
		/// Keyed by exact value-object class such as VOAnimal; CreateEntity looks up
		/// data.GetType(), so a subclass that is not registered is not found.
		/// </summary>
		private readonly Dictionary<Type, IQuataTiaEntityFactory> _factoriesByDataType = new Dictionary<Type, IQuataTiaEntityFactory>();
		private FollowerFactory _followerFactory;
		private IInventoryManager _inventoryManager;
		private IConstructionManager _constructionManager;
		private IDecorationManager _decorationManager;
		private PortalFactory _portalFactory;
		private CombatantFactory _combatantFactory;
		private BarricadeFactory _barricadeFactory;

		/// <summary>
		/// These strings are the keys for definition lookups and must be matched exactly, case
		/// included, by the default string comparer. They are static but not readonly, and
		/// reassigning one later would not re-key the dictionary.
		/// </summary>
		public static string GAME_OBJECT_TYPE_ANIMAL = "animal";
		public static string GAME_OBJECT_TYPE_DECORATION = "decoration";
		public static string GAME_OBJECT_TYPE_ENCLOSURE = "enclosure";
		public static string GAME_OBJECT_TYPE_BUILDING = "building";
		public static string GAME_OBJECT_TYPE_MATERIAL_SUPPLIER = "materialsupplier";
		public static string GAME_OBJECT_TYPE_PLANT = "plant";
		public static string GAME_OBJECT_TYPE_VILLAGER = "villager";
		public static string GAME_OBJECT_TYPE_ENEMY = "enemy";
		public static string GAME_OBJECT_TYPE_CONTAINER = "container";
		public static string GAME_OBJECT_TYPE_PLAYER = "player";
		public static string GAME_OBJECT_TYPE_GROUND = "ground";
		public static string GAME_OBJECT_TYPE_ADVISOR = "advisor";
		public static string GAME_OBJECT_TYPE_FISHING_SPOT = "fishingspot";
		public static string GAME_OBJECT_TYPE_PUZZLE_OBJECT = "puzzle";
		public static string GAME_OBJECT_TYPE_FOLLOWER = "follower";
		public static string GAME_OBJECT_TYPE_PORTAL = "portal";
		public static string GAME_OBJECT_TYPE_BARRICADE_OBJECT = "barricade";
		public static string GAME_OBJECT_TYPE_COMBATANT = "combatant";

		/// <summary>
		/// Stores the injected services and then builds the factories, so all lookups are filled
		/// before any public method can run.
		/// </summary>
		public ZooMobileFactoryManager(
			IMessageBus messageBus, IInstanceManager instanceManager,
			IProductManager productManager, IBatchManager executionBatchManager,
			ISoundManager soundManager, ICoroutineStarter coroutineStarter,
			IInputManager inputManager, IDialogueManager dialogueManager,
			IToolsManager toolsManager, IEnergyManager energyManager, ILootManager lootManager, IExtensionManager extensions,
			IInventoryManager inventoryManager,IConstructionManager constructionManager,IDecorationManager decorationManager)
		{
			_messageBus = messageBus;
			_instanceManager = instanceManager;
			_productManager = productManager;
			_executionBatchManager = executionBatchManager;
			_soundManager = soundManager;
			_coroutineStarter = coroutineStarter;
			_inputManager = inputManager;
			_dialogueManager =  dialogueManager;
			_toolsManager = toolsManager;
			_energyManager = energyManager;
			_lootManager = lootManager;
			_extensions = extensions;

			_inventoryManager =  inventoryManager;
			_constructionManager =  constructionManager;
			_decorationManager =  decorationManager;
			
			CreateFactories();
		}

		public IEnumerable<IQuataTiaEntityFactory> Factories { get { return _factories; } }

		/// <summary>
		/// Registers a repository only under its definition type string. Assigning through the
		/// indexer means a second registration under the same string replaces the first instead of
		/// throwing.
		/// </summary>
		private T CreateFactory<T>(string objectType) where T : IGameObjectDefinitionRepository
		{
			T factory = ServiceLocator.Instance.BuildInstance<T>();
			_factoriesByGameObjectDefinitionType[objectType] = factory;
			return factory;
		}

		/// <summary>
		/// Registers an entity factory in the list, under its entity type and definition string
		/// and, when dataType is given, under its value-object class. Lookups are written by
		/// indexer, so a repeated key silently takes the later factory while the list keeps both.
		/// </summary>
		private T CreateFactory<T> (GameEntityType entityType, string objectType, Type dataType=null)
			where T : IQuataTiaEntityFactory, IGameObjectDefinitionRepository
		{
			T factory = ServiceLocator.Instance.BuildInstance<T>();
			_factories.Add(factory);
			_factoriesByGameEntityType[entityType] = factory;
			_factoriesByGameObjectDefinitionType[objectType] = factory;
			if (dataType != null) {
				_factoriesByDataType[dataType] = factory;
			}
			return factory;
		}

		/// <summary>
		/// Builds fourteen entity factories and four definition-only repositories through the
		/// service locator. The order here fixes the order of _factories and so decides which
		/// factory wins when several accept the same construction category.
		/// </summary>
		private void CreateFactories()
		{
			_animalFactory = CreateFactory<AnimalFactory>(
				GameEntityTypeStone.ANIMALS, 
				GAME_OBJECT_TYPE_ANIMAL, 
				typeof(VOAnimal));

			_decoFactory = CreateFactory<DecorationFactory>(
				GameEntityTypeStone.DECORATIONS, 
				GAME_OBJECT_TYPE_DECORATION,
				typeof(VODecoration));

			_enclosureFactory = CreateFactory<EnclosureFactory>(
				GameEntityTypeStone.ENCLOSURES, 
				GAME_OBJECT_TYPE_ENCLOSURE,
                typeof(VOEnclosure));

			_buildingsFactory = CreateFactory<BuildingFactory>(
				GameEntityTypeStone.BUILDINGS,
				GAME_OBJECT_TYPE_BUILDING,
				typeof(VOBuilding));

			_materialSupplierFactory =
				CreateFactory<MaterialSupplierFactory>(
					GameEntityTypeStone.MATERIAL_SUPPLIER,
					GAME_OBJECT_TYPE_MATERIAL_SUPPLIER,
					typeof(VOMaterialSupplier));

			_plantFactory = CreateFactory<PlantFactory>(
				GameEntityTypeStone.PLANT,
				GAME_OBJECT_TYPE_PLANT,
				typeof(VOPlant));

			_villagerFactory = CreateFactory<VillagerFactory>(
				GameEntityTypeStone.VILLAGERS,
				GAME_OBJECT_TYPE_VILLAGER,
				typeof(VOVillager)
				);

			_enemyFactory = CreateFactory<EnemyFactory>(
				GameEntityTypeStone.ENEMIES,
				GAME_OBJECT_TYPE_ENEMY,
				typeof(VOEnemy));

			_containerFactory = CreateFactory<ContainerFactory>(
				GameEntityTypeStone.CONTAINERS,
				GAME_OBJECT_TYPE_CONTAINER,
				typeof(VOContainer));

			// The player, advisor, puzzle and combatant repositories use the one-argument
			// overload, so they get no entity type, no data type and no place in _factories.
			_playerFactory = CreateFactory<PlayerFactory>(
				GAME_OBJECT_TYPE_PLAYER);
			
			_groundFactory = CreateFactory<GroundFactory>(
				GameEntityTypeStone.GROUNDS,
				GAME_OBJECT_TYPE_GROUND,
				typeof(VOGround));

			_advisorFactory = CreateFactory<AdvisorFactory>(
				GAME_OBJECT_TYPE_ADVISOR);

			_fishingSpotFactory = CreateFactory<FishingSpotFactory>(
				GameEntityTypeStone.FISHING_SPOTS,
				GAME_OBJECT_TYPE_FISHING_SPOT,
				typeof(VOFishingSpot));
			
			_puzzleFactory = CreateFactory<PuzzleFactory>(
				GAME_OBJECT_TYPE_PUZZLE_OBJECT);

			_followerFactory = CreateFactory<FollowerFactory>(
				GameEntityTypeStone.FOLLOWER,
				GAME_OBJECT_TYPE_FOLLOWER,
				typeof(VOFollower));
			
			_portalFactory = CreateFactory<PortalFactory>(
				GameEntityTypeStone.PORTALS,
				GAME_OBJECT_TYPE_PORTAL,
				typeof(VOPortal));
			
			_barricadeFactory = CreateFactory<BarricadeFactory>(
				GameEntityTypeStone.BARRICADES,
				GAME_OBJECT_TYPE_BARRICADE_OBJECT,
				typeof(VOBarricade));

			_combatantFactory = CreateFactory<CombatantFactory>(
				GAME_OBJECT_TYPE_COMBATANT);
		}

		/// <summary>
		/// Finds the factory by the plan's construction category and returns null when none accepts
		/// it, then builds from plan.ObjectId with no forced id. When andAdd is true a non-null
		/// entity goes to the Main instance's entity manager, while the other adding methods here
		/// use Current.
		/// </summary>
		public GameEntity CreateNewEntityFromPlan(IConstructionPlan plan, VOParkObject data = null, bool andAdd = true)
		{
			var factory = GetFactoryByConstructionCategory(plan.Category);
			if (factory == null) return null;
			
			var entity = factory.CreateNewEntityByTemplateId(plan.ObjectId, null);
			
			if (entity != null && andAdd) _instanceManager.Main.EntityManager.AddEntity(entity);
			return entity;
		}

		/// <summary>
		/// Linear scan that returns null when no registered entity factory accepts the category.
		/// </summary>
		private IQuataTiaEntityFactory GetFactoryByConstructionCategory(ConstructionCategory category)
		{
			return _factories.FirstOrDefault( f => f.BuildsFromConstructionCategory(category) );
		}

		/// <summary>
		/// The runtime type of data is the key: a type with no registered factory makes the indexer
		/// throw KeyNotFoundException, and null data throws before the lookup. The entity is not
		/// added to any entity manager.
		/// </summary>
		public GameEntity CreateEntity(VOParkObject data)
		{
			var factory = _factoriesByDataType[data.GetType()];
			return factory.CreateEntity(data);
		}

		/// <summary>
		/// Adds only a non-null entity, and to the Current instance's entity manager.
		/// </summary>
		public GameEntity CreateEntityAndAdd(VOParkObject data)
		{ 
			var entity = CreateEntity(data);
			if (entity != null)
			{
				_instanceManager.Current.EntityManager.AddEntity(entity);
			}
			return entity;
		}

		/// <summary>
		/// Here the key is the caller's dataType, so it must be one of the registered VO classes.
		/// forcedId is passed to the factory unchanged, while CreateNewEntity always passes null.
		/// </summary>
		public GameEntity CreateNewEntityAndAdd (string templateId, Type dataType, MongoId forcedId = null)
		{
			var factory = _factoriesByDataType[dataType];
			var entity = factory.CreateNewEntityByTemplateId(templateId, forcedId);
			if (entity != null)
			{
				_instanceManager.Current.EntityManager.AddEntity(entity);
			}
			return entity;

		}

		/// <summary>
		/// Builds from a template without adding the entity to any entity manager.
		/// </summary>
		public GameEntity CreateNewEntity (string templateId, Type dataType)
		{
			var factory = _factoriesByDataType[dataType];
			return factory.CreateNewEntityByTemplateId(templateId, null);
		}

		#region ITemplateRequester implementation

		/// <summary>
		/// Builds a new request on each call; its GetGamePrototypesResponse is delivered to
		/// HandlePrototypes together with a cached flag.
		/// </summary>
		public ITemplateRequest GetRequest()
		{
			ITemplateRequest request = 
				new TemplateRequest<GetGamePrototypesResponse>(
					HandlePrototypes, 
					"park", "getGamePrototypes", 
					DBCache.Table.Prototypes);

			return request;
		}

		#endregion

		/// <summary>
		/// Replaces the template sets of fourteen factories with the matching lists from the
		/// response. The cached flag is not read, so cached and fresh responses are handled alike,
		/// and the four definition-only repositories receive nothing.
		/// </summary>
		public void HandlePrototypes(GetGamePrototypesResponse response, bool cached)
		{ 
			_animalFactory.Templates.SetTemplates(response.animals);
			_decoFactory.Templates.SetTemplates(response.decorations);
			_enclosureFactory.Templates.SetTemplates(response.enclosures);
			_buildingsFactory.Templates.SetTemplates(response.buildings);
			_materialSupplierFactory.Templates.SetTemplates(response.materialSuppliers);
			_plantFactory.Templates.SetTemplates(response.plants);
			_villagerFactory.Templates.SetTemplates(response.villagers);
			_enemyFactory.Templates.SetTemplates(response.enemies);
			_containerFactory.Templates.SetTemplates(response.containers);
			_groundFactory.Templates.SetTemplates(response.grounds);
			_fishingSpotFactory.Templates.SetTemplates(response.fishingSpots);
			_followerFactory.Templates.SetTemplates(response.followers);
			_portalFactory.Templates.SetTemplates(response.portals);
			_barricadeFactory.Templates.SetTemplates(response.barricades);
		}

		public void DeInitialize()
		{
			ClearProtoypes();
		}

		/// <summary>
		/// Called by DeInitialize; empties the template sets of the factories listed here.
		/// </summary>
		public void ClearProtoypes()
		{
			_decoFactory.Templates.ClearTemplates();
			_animalFactory.Templates.ClearTemplates();
			_enclosureFactory.Templates.ClearTemplates();
			_buildingsFactory.Templates.ClearTemplates();
			_materialSupplierFactory.Templates.ClearTemplates();
			_plantFactory.Templates.ClearTemplates();
			_villagerFactory.Templates.ClearTemplates();
			_groundFactory.Templates.ClearTemplates();
			_fishingSpotFactory.Templates.ClearTemplates();
			_followerFactory.Templates.ClearTemplates();
			_portalFactory.Templates.ClearTemplates();
		}

		#region IGameObjectDefinitionRepositoryManager

		/// <summary>
		/// Forwards to the repository registered under type, which decides whether the definition
		/// is added. An unknown type throws, so "fish" gives the message "Could not add game object
		/// definition for type 'fish'".
		/// </summary>
		public void ConditionallyAddGameObjectDefinition(string type, string id, GameObjectDefinition def)
		{
			if (_factoriesByGameObjectDefinitionType.ContainsKey(type)) {	
				_factoriesByGameObjectDefinitionType[type].
					ConditionallyAddGameObjectDefinition(id, def);
			}
			else {
				throw new KeyNotFoundException("Could not add game object definition for type '" + type + "'");
			}
		}

		/// <summary>
		/// An unknown type throws the dictionary's own KeyNotFoundException, without the type in
		/// the message.
		/// </summary>
		public GameObjectDefinition GetGameObjectDefinition(string type, string id)
		{
			return _factoriesByGameObjectDefinitionType[type].GetGameObjectDefinition(id);
		}

		/// <summary>
		/// Returns the first repository assignable to T, or default(T) when none is; with several
		/// matches the result depends on the dictionary's enumeration order.
		/// </summary>
		public T GetFactory<T>()
		{
			return _factoriesByGameObjectDefinitionType.Values.OfType<T>().FirstOrDefault();
		}

		#endregion
	}
}
