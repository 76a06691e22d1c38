/*
 * Supplies the program's configuration values and its service registrations. LoadConfig parses a
 * text payload into a graph built by XmlGraphSerializerFactory and adds three fixed keys. After
 * that, GetValue, HasValue and SetValue read and write that graph's child nodes by name.
 * ConfigureServiceLocator registers managers, services and repositories with a ServiceManager.
 * RegisterManifestLoaders then resolves some of them and attaches them to the manifest loader
 * under section names. The config graph is the only state the class keeps; the locator is passed
 * in to each method that uses it.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Animation;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Decoration;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Inhabitants;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Patterns;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Shop;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.LevelGeneration;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Shop;
using GalsaNia.Quatatia.Modules.Social;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.SystemLog;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Trader;
using GalsaNia.Quatatia.Modules.Trader.Products;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Premium;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using GalsaNia.Quatatia.Resource;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.WebServices;

using GalsaNia.Quatatia.WebServices.Batches;

using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products.Convertibles;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;


using DailyMap = GalsaNia.Quatatia.Modules.DailyMap.DailyMapManager;
using IDailyMap = GalsaNia.Quatatia.Modules.DailyMap.IDailyMapManager;

using GalsaNia.Quatatia.Dude.Behaviours;
using GalsaNia.Quatatia.Modules.Rating;
using GalsaNia.Quatatia.Modules.MiniGames;
using GalsaNia.Quatatia.Modules.Tips;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	public class ServiceConfig : IConfig, IServiceLocatorConfig
	{
        #region IServiceLocatorConfig Members

        /// <summary>
        /// Root of the parsed config. It stays null until LoadConfig runs, and that null is the
        /// case HasValue and GetValue check for.
        /// </summary>
        IGraphSerializer _configData;

		public ServiceConfig ()
		{
		}

		/// <summary>
		/// Replaces any earlier graph, so values written through SetValue before a second
		/// LoadConfig are no longer reachable from this object.
		/// </summary>
		public void LoadConfig(string data)
		{
            XmlGraphSerializerFactory factory = new XmlGraphSerializerFactory();
            _configData = factory.CreateSerializer("config", data);
            // Example: once this method returns, GetValue("timeout") gives "20" until
            // SetValue("timeout", ...) rewrites that node.
            var node = _configData.CreateChildNode("maxRetries");
            node.Text = "1";
            var node1 = _configData.CreateChildNode("timeout");
            node1.Text = "20";
            var node2 = _configData.CreateChildNode("maxTimeout");
            node2.Text = "30";
		}

        #endregion

        /// <summary>
        /// Registers every service type with the locator. It is virtual, so a derived config can
        /// change the set by overriding it. Most entries use RegisterSingleton, and several
        /// interfaces are tied by RegisterAlias to a type registered earlier.
        /// </summary>
        public virtual void ConfigureServiceLocator(ServiceManager locator)
		{
            locator.RegisterSingleton<IInitializer, ApplicationInitializer>();
            locator.RegisterSingleton<IUpdater, ApplicationUpdater>();
            locator.RegisterSingleton<IJsonConverter, JsonDotNetConverter>();
            locator.RegisterSingleton<IInstanceManager, InstanceManager>();
            locator.RegisterSingleton<IBatchService, BatchService>();
            locator.RegisterSingleton<IBatchManager, BatchManager>();
            
            locator.RegisterSingleton<IPatternManager, PatternManager>();

            locator.RegisterSingleton<IPremiumPaymentManager, PremiumPaymentManager>();

            locator.RegisterSingleton<ICatchableManager, CatchableManager>();
            locator.RegisterSingleton<IEquipmentManager, EquipmentManager>();

            // Concrete classes such as this one are registered under their own type, so callers
            // request them by class rather than by an interface.
            locator.RegisterSingleton<TemplateService, TemplateService>();
            locator.RegisterSingleton<ITemplateManager, TemplateManager>();

            locator.RegisterSingleton<IRemoteServices, RemoteServices>();

            // This is the only RegisterPerRequest entry in this method; every other entry uses
            // RegisterSingleton or RegisterAlias.
            locator.RegisterPerRequest<UtilService, UtilService>();            

            locator.RegisterSingleton<IMessageBus, MessageBus>();
            locator.RegisterSingleton<IGameConstants, GameConstants>();
            locator.RegisterSingleton<IResourceManager, ResourceManager>();
            locator.RegisterSingleton<IManifestLoader, ManifestLoader>();
            // LoadConfig creates its own XmlGraphSerializerFactory with new instead of resolving
            // this registration. Because of that, it does not depend on the locator being
            // configured.
            locator.RegisterSingleton<IGraphSerializerFactory, XmlGraphSerializerFactory>();

            locator.RegisterSingleton<TextureRepository, TextureRepository>();
            locator.RegisterSingleton<SoundRepository, SoundRepository>();
            locator.RegisterSingleton<PrefabRepository, PrefabRepository>();

            locator.RegisterSingleton<IUserManager, UserManager>();
            locator.RegisterSingleton<IUserLevelProvider, UserLevelProvider>();
            // The alias target IUserManager is registered on the line above. Every RegisterAlias
            // call in this method comes after the registration of the type it names.
            locator.RegisterAlias<IUserFriendsInfo, IUserManager>();
            locator.RegisterSingleton<UserService, UserService>();

            locator.RegisterSingleton<ParkService, ParkService>();

            locator.RegisterSingleton<IPaymentManager, PaymentManager>();
            locator.RegisterAlias<IBalanceProvider, IPaymentManager>();

            locator.RegisterSingleton<IInputManager, InputManager>();
            locator.RegisterSingleton<IBackendNotificationManager, BackendNotificationManager>();
            locator.RegisterSingleton<NewsManager, NewsManager>();
            locator.RegisterSingleton<ParkSimulator, ParkSimulator>();

            locator.RegisterSingleton<IDialogueManager, DialogueManager>();
            locator.RegisterSingleton<IStatistics, Statistics>();
				
			// ZooMobileFactoryManager is registered once under IFactoryManager. The two
			// RegisterAlias calls below both name IFactoryManager as their target.
			locator.RegisterSingleton<IFactoryManager, ZooMobileFactoryManager>();
			locator.RegisterAlias<IInitializableFactoryManager,  IFactoryManager>();
			locator.RegisterAlias<IGameObjectDefinitionRepositoryManager, IFactoryManager>();

            locator.RegisterSingleton<IAchievementManager, AchievementManager>();

            locator.RegisterSingleton<ISpecialOffersManager, SpecialOffersManager>();

            locator.RegisterSingleton<IInstanceManager, InstanceManager>();

            locator.RegisterSingleton<ISoundManager, SoundManager>();
            locator.RegisterSingleton<IMusicManager, MusicManager>();
            locator.RegisterSingleton<IIntroManager, IntroManager>();

            locator.RegisterSingleton<ISettingsManager, SettingsManager>();
            locator.RegisterSingleton<SettingsService, SettingsService>();

            // DailyMap and IDailyMap are the using aliases at the top of the file for
            // DailyMapManager and IDailyMapManager.
            locator.RegisterSingleton<IDailyMap, DailyMap>();

            locator.RegisterSingleton<ITipManager, TipManager>();            

            locator.RegisterSingleton<ILogManager, LogManager>();
            locator.RegisterSingleton<SystemLogService, SystemLogService>();

            locator.RegisterSingleton<AnimationRepository, AnimationRepository>();
			
			locator.RegisterSingleton<ErrorLogger, ErrorLogger>();
			locator.RegisterSingleton<ErrorLoggerService, ErrorLoggerService>();

            //drag and drop dude manager
            locator.RegisterSingleton<DragDropManager, DragDropManager>();

            locator.RegisterSingleton<IInhabitantsManager, InhabitantsManager>();
            locator.RegisterSingleton<IDecorationManager, DecorationManager>();
            locator.RegisterSingleton<IProductManager, ProductManager>();
            locator.RegisterSingleton<IProductionManager, ProductionManager>();
            locator.RegisterSingleton<IExtensionManager, ExtensionManager>();            

            locator.RegisterSingleton<ITriggerManager, TriggerManager>();
            locator.RegisterSingleton<IProductConverterManager, ProductConverterManager>();
            locator.RegisterSingleton<IToolsManager, ToolsManager>();
            locator.RegisterSingleton<IConsumablesManager, ConsumablesManager>();
            locator.RegisterSingleton<IConstructionManager, ConstructionManager>();
            locator.RegisterSingleton<IRatingManager, RatingManager>();

            //Pool
            locator.RegisterSingleton<IGameObjectPool, GameObjectPool>();
            
            locator.RegisterSingleton<IShopManager, ShopManager>();
            locator.RegisterSingleton<ProductShopInfoHandler, ProductShopInfoHandler>();
            locator.RegisterSingleton<IAnimationEntityDatabase, AnimationEntityDatabase>();
            locator.RegisterSingleton<IInventoryManager, InventoryManager>();
            locator.RegisterSingleton<ILootManager, LootManager>();

            //Mailbox
            locator.RegisterSingleton<IMailboxManager, MailboxManager>();
            
            //Trader                        
            locator.RegisterSingleton<TraderService, TraderService>();
            locator.RegisterSingleton<ITraderManager, TraderManager>();
            locator.RegisterSingleton<ProductTraderInfoHandler, ProductTraderInfoHandler>();

            locator.RegisterSingleton<ITaskManager, TaskManager>();

            locator.RegisterSingleton<IEnergyManager, EnergyManager>();

            locator.RegisterSingleton<IDudeBehaviourHandler, DudeBehaviourHandler>();

            locator.RegisterSingleton<ILevelGenerationManager, LevelGenerationManager>();
            locator.RegisterSingleton<IFollowerManager, FollowerManager>();

            locator.RegisterSingleton<PuzzleManager, PuzzleManager>();
            locator.RegisterSingleton<GambleManager, GambleManager>();

            locator.RegisterSingleton<SocialService, SocialService>();
            locator.RegisterSingleton<FacebookIntegrationManager, FacebookIntegrationManager>();

            //Friends
            locator.RegisterSingleton<FriendsService, FriendsService>();
            locator.RegisterSingleton<IFriendsManager, FriendsManager>();
            locator.RegisterSingleton<IgnoreService, IgnoreService>();
            locator.RegisterSingleton<IgnoreManager, IgnoreManager>();

            locator.RegisterSingleton<ICombatManager, CombatManager>();
            locator.RegisterSingleton<ISkillManager, SkillManager>();
            locator.RegisterSingleton<ICombatEquipmentManager, CombatEquipmentManager>();

            locator.RegisterSingleton<ILocalization, Localization>();
		}        

        /// <summary>
        /// Attaches four services to the manifest loader under the keys resources, gameobjects,
        /// avatars and animations. Every service is resolved from the locator, so this relies on
        /// registrations made by ConfigureServiceLocator.
        /// </summary>
        public void RegisterManifestLoaders(ServiceManager locator)
		{
            var loader = locator.GetService<IManifestLoader>();
			
            // Resources
            loader.AddLoader("resources", locator.GetService<IResourceManager>());
            // Main.ParkManager is read at this moment. Main must therefore already be set, and the
            // loader receives whichever park manager Main holds when this line runs.
            loader.AddLoader("gameobjects", locator.GetService<IInstanceManager>().Main.ParkManager);
            loader.AddLoader("avatars", locator.GetService<ISettingsManager>());
            loader.AddLoader("animations", locator.GetService<AnimationRepository>());
		}

        /// <summary>
        /// Overwrites the text of an existing node, or creates the node first. Unlike HasValue and
        /// GetValue it does not check _configData, so LoadConfig must have run before it; otherwise
        /// the call on the null field throws NullReferenceException.
        /// </summary>
        public void SetValue(string key, string value)
        {
            var node = _configData.GetChildNode(key);
            if (node == null)
            {
                node = _configData.CreateChildNode(key);
            }
            node.Text = value;
        }

        /// <summary>
        /// Returns false both before anything is loaded and when the key is absent.
        /// </summary>
        public bool HasValue(string p)
        {
            return _configData != null && _configData.GetChildNode(p) != null;
        }

        /// <summary>
        /// Returns the node text, or null in two logged cases: an unknown key after loading (logged
        /// as an error) and any key before LoadConfig (logged as a warning). Example: after
        /// LoadConfig, GetValue("maxTimeout") gives "30", and an unknown key gives null plus an
        /// error log.
        /// </summary>
        public string GetValue(string p)
        {
            if (_configData != null)
            {
                var node = _configData.GetChildNode(p);
                if (node != null)
                {
                    return node.Text;
                }            
                
                Logger.Log("Tried to get unknown config value: " + p, LogLevel.ERROR);
                return null;
            }
            Logger.Log("_configData not loaded, yet! Trying to get Value: " + p, LogLevel.WARNING);
            return null;
        }
	}
}
