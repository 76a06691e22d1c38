/*
 * Builds the daily map park. It fetches the map from the server and turns its park objects into
 * level content. The level generator places that content, and the park then goes to the shared
 * park handling. Levels lists the tile models and a grid of floor pieces for the generated level.
 * Chests that another container's key item can open are set apart as puzzle content. The portal
 * back reuses the id and scale of the main park's daily map portal.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Modules.Containers;

namespace GalsaNia.Quatatia.Modules.DailyMap
{
    public class DailyMapParkManager : ZooMobileParkManager
    {
        ILevelGenerationManager _levelGenerator;
        IInstanceManager _instanceManager;
        IProductManager _productManager;
        IGameObjectDefinitionRepositoryManager _definitionRepository;

        public DailyMapParkManager(IMessageBus messageBus,
                                 ParkService parkService,
                                 IEntityManager entityManager,
                                 IUserManager userManager,
                                 ILevelGenerationManager levelGenerator,
                                 IInstanceManager instanceManager,
                                 IFollowerManager followerManager,
                                 ITerrain terrain) : base(messageBus, parkService, entityManager, userManager, followerManager, terrain)
        {
            _levelGenerator = levelGenerator;
            _instanceManager = instanceManager;
            _productManager = ServiceLocator.Instance.GetService<IProductManager>();
            _definitionRepository = ServiceLocator.Instance.GetService<IGameObjectDefinitionRepositoryManager>();
        }

        public override IEnumerable<LevelInfo> Levels
        {
            get
            {
                // Each call builds a fresh Random from the park seed, so the variant picks repeat
                // on every call for the same park.
                var random = new System.Random(ParkData.Seed);

                var levelInfos = new List<LevelInfo>();

                // normal tiles
                foreach (var tile in _levelGenerator.CurrentLevel.Tiles)
                {
                    // Name joins the tile id with a variant number from 1 to Variants inclusive,
                    // since the upper bound of Next is exclusive; Z is negated to match the
                    // level's axis direction.
                    levelInfos.Add(
                        new LevelInfo
                        {
                            Name = tile.Id + random.Next(1, tile.Variants + 1),
                            PosX = tile.Bounds.X,
                            PosY = tile.Bounds.Y,
                            PosZ = -tile.Bounds.Z
                        }
                    );
                }

                // foundation
                // fill floor
                int foundationY = -3;
                Cuboid mapBounds = _levelGenerator.CurrentLevel.GetLevelBounds();

                // Floor pieces are laid every 48 units with a margin around the map. For X2 = 100,
                // x takes -20, 28 and 76; for Z2 = 50, z takes -30 and 18; so six pieces are laid
                // at Y -3.
                for (int x = -20; x < mapBounds.X2 + 20; x += 48)
                {
                    for (int z = -30; z < mapBounds.Z2 + 10; z += 48)
                    {
                        levelInfos.Add(
                            new LevelInfo
                            {
                                Name = "dailyMapFloor",
                                PosX = x,
                                PosY = foundationY,
                                PosZ = -z,
                                Cache = true,
                                ForceShadow = true
                            }
                        );
                    }
                }

                return levelInfos;
            }
        }

        public override void DeInitialize()
        {
            // Removes every entity held by this park's entity manager and drops the pending
            // initialize callback.
            _entityManager.RemoveEntities(_entityManager.GetEntities());
            _currentInitializeCallback = null;
        }

        protected override void RefreshPark()
        {
            // The server response arrives in OnDailyMapReceived.
            var newRequest = new GetDailyMapCommand(OnDailyMapReceived);
            newRequest.Execute();
        }

        public void OnDailyMapReceived(GetCompleteParkOfUserResponse parkResponse)
        {
            var levelContentPool = new LevelContentPool();

            // generate containers
            var containers = parkResponse.park.Containers;
            // Every object kind goes into one shared pool for the generator.
            ContainerLevelContent.AddLevelContent(levelContentPool, containers, _definitionRepository);
            MaterialSupplierLevelContent.AddLevelContent(levelContentPool, parkResponse.park.MaterialSuppliers, _definitionRepository);
            AnimalLevelContent.AddLevelContent(levelContentPool, parkResponse.park.Animals, _definitionRepository);
            EnemyLevelContent.AddLevelContent(levelContentPool, parkResponse.park.Encounters, _definitionRepository);
            FishingSpotLevelContent.AddLevelContent(levelContentPool, parkResponse.park.FishingSpots, _definitionRepository);
            BarricadeLevelContent.AddLevelContent(levelContentPool, parkResponse.park.Barricades, _definitionRepository);

            var keyChestPairs = new Dictionary<VOContainer, VOContainer>();
            // Pairs each container acting as a key with a chest it can open. A key qualifies when
            // one of its bonus items is a tool whose activity types meet the chest template's
            // activity types. ContainsKey keeps only the first chest found for each key, in
            // container order.
            foreach (var chest in containers)
            {
                var chestTemplate = FactoryManager.GetFactory<ContainerFactory>().GetTemplate(chest.container_id) as VOContainerTemplate;

                foreach (var key in containers)
                {
                    foreach (var product in key.BonusItems)
                    {
                        var prodTemplate = _productManager.GetTemplate(product.ProductId);
                        if (!keyChestPairs.ContainsKey(key) && prodTemplate.HasExtensionData<IToolTemplate>() && prodTemplate.GetExtensionData<IToolTemplate>().ActivityTypes.IsMet(chestTemplate.activity_types))
                        {
                            keyChestPairs.Add(key, chest);
                        }
                    }
                }
            }

            var levelSettings = new LevelGeneratorConfig();

            // Chests opened by some key become puzzle content; the cast expects each pooled
            // content to be a ParkObjectLevelContent.
            var puzzleContent = levelContentPool.Where(content => keyChestPairs.Any(pair => pair.Value == (content as ParkObjectLevelContent).ParkObject)).ToArray();
            if (puzzleContent.Count() > 0 && parkResponse.park.PuzzleToGenerate != null && parkResponse.park.PuzzleToGenerate.Count >= 0)
            {
                // Puzzle chests leave the normal pool and go to PutBehide with UsePuzzle set, so
                // the generator places them apart from the rest.
                foreach (var content in puzzleContent)
                {
                    levelContentPool.Remove(content);
                }

                levelSettings.UsePuzzle = true;
                levelSettings.PutBehide = puzzleContent;
            }

            // generate level
            _bus.Publish(new LoadingStartEvent(this, LoadingType.DailyMapGenerate, 1f));
            // Runs between the loading start event just before it and the progress event right
            // after it, both for DailyMapGenerate, using the seed from the server park.
            _levelGenerator.GenerateLevel(parkResponse.park.Seed, levelContentPool, levelSettings, parkResponse.park);

            _bus.Publish(new LoadingProgressEvent(this, LoadingType.DailyMapGenerate, 1f, 0.0f, string.Empty));

            // create portal back
            var portal = _instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS).
                                         FirstOrDefault(each => each.GetModule<PortalDataProvider>().Template.Type == PortalType.daily_map_portal);

            var townPortalData = portal.GetModule<PortalDataProvider>().Data;
            // Only portal_id and Scale are copied from the main park's daily map portal.
            var dailyPortalData = new VOPortal { portal_id = townPortalData.portal_id, Scale = townPortalData.Scale };

            // The new portal joins the park data that HandleCompletePark receives.
            parkResponse.park.Portals.Add(dailyPortalData);

            // update all cells
            foreach (var contentAndPosition in _levelGenerator.CurrentLevel.Content)
            {
                // Writes each placed position back into its park object before HandleCompletePark
                // runs. Generator Y maps to cell_z and generator Z to cell_y.
                var content = contentAndPosition.Key as ParkObjectLevelContent;
                content.ParkObject.cell_x = contentAndPosition.Value.X;
                content.ParkObject.cell_y = contentAndPosition.Value.Z;
                content.ParkObject.cell_z = contentAndPosition.Value.Y;
            }

            HandleCompletePark(parkResponse, OnCompleteParkHandled);
        }

        protected override void SpawnFollowers(IEnumerable<VOFollower> followers)
        {
            // Only the first active follower is spawned; if none is active, nothing is spawned.
            var follower = followers.FirstOrDefault(f => f.Active);
            if (follower == null)
            {
                return;
            }

            _entityManager.AddEntity(FactoryManager.CreateEntity(follower));
        }
    }
}
