/*
 * Loads a user's park and its levels, and parses game object definitions from a graph. Load keeps
 * the caller's callback; before initialization it requests the complete park from ParkService, and
 * otherwise it only reloads levels. The reply gets its production slots filled in, is stored
 * through HandleCompletePark and starts a level-loading coroutine. That coroutine publishes
 * loading progress and one LoadLevelMessage per level, then initializes terrain navigation. The
 * IGraphLoader side turns each gameobject node into a GameObjectDefinition with occupation cells,
 * component refs and skill animations, and hands it to the factory manager.
 */
namespace GalsaNia.Quatatia.Park{

	using System.Collections;
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using GalsaNia.Core.Game;
	using GalsaNia.Core.Messages;
	using GalsaNia.Core.WebServices;
	using GalsaNia.Quatatia.Helper;
	using GalsaNia.Quatatia.Modules.Extension;
	using GalsaNia.Quatatia.Modules.Items.Production;
	using GalsaNia.Quatatia.Modules.Loading;
	using GalsaNia.Quatatia.Modules.Loading.Scripts;
	using GalsaNia.Quatatia.Park.Messages;
	using GalsaNia.Quatatia.Terrain;
	using GalsaNia.Quatatia.Terrain.Messages;
	using GalsaNia.Quatatia.User;
	using GalsaNia.Quatatia.ValueObjects;
	using GalsaNia.Quatatia.WebServices;
	using GalsaNia.Quatatia.WebServices.DataTransfer;
	using GalsaNia.Core.Game.Entities;
	using GalsaNia.Core.Resources;
	using GalsaNia.Core.Service;
	using GalsaNia.Core.Util;
	using GalsaNia.Core.Utils;
	using GalsaNia.Quatatia.Modules.Combat.Skills;
	using GalsaNia.Quatatia.Modules.Mongo;
	using GalsaNia.Quatatia.Terrain.Navigation;
	using UnityEngine;
	using Logger = GalsaNia.Core.Utils.Logger;

	/// <summary>
	/// Manages a Park. 
	/// 
	/// </summary>
	public abstract class BaseParkManager : IGraphLoader, IParkManager {

		/// <summary>
		/// Name of the single level the base Levels returns; as a mutable static, a change affects
		/// the base Levels of every instance on later loads.
		/// </summary>
		public static string MAIN_MAP_NAME = "Village";
		
		protected readonly IEntityManager _entityManager;
		IFactoryManager _factoryManager;
		protected ParkService _parkService;
		protected IUserManager _userManager;
		protected IMessageBus _bus;

		/// <summary>
		/// Callback of the latest Load; a second Load before completion replaces the first
		/// callback, which then never runs.
		/// </summary>
		protected Action _currentInitializeCallback;
		VOPark _parkData;
		/// <summary>
		/// Reply of the last park request; RefreshPark clears it before asking again and
		/// DeInitialize drops it.
		/// </summary>
		GetCompleteParkOfUserResponse _parkResponse;
		
		bool _isInitialized;
		/// <summary>
		/// True while BalancedLoadLevels runs, from its start until after the optional completion
		/// call.
		/// </summary>
		protected bool _loadingLevels = false;
		ITerrain _terrain;
		

		/// <summary>
		/// Looked up from the ServiceLocator on first use and cached afterward.
		/// </summary>
		protected IFactoryManager FactoryManager {
			get {
				if (_factoryManager==null) _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
				return _factoryManager;
			}
		}
		
		public IEntityManager EntityManager {
			get { return _entityManager; }
		}
		
		public VOPark ParkData {
			get { return _parkData; }
		}
		
		public bool IsInitialized {
			get { return _isInitialized; }
		}

		protected virtual string UserId {
			get { return _userManager.User.Id; }
		}

		/// <summary>
		/// Enumerated afresh several times per load (count and loop); the base yields one level
		/// named MAIN_MAP_NAME.
		/// </summary>
		public virtual IEnumerable<LevelInfo> Levels {
			get {
				return new[] { new LevelInfo { Name = MAIN_MAP_NAME } };
			}
		}

		protected BaseParkManager(IMessageBus messageBus, ParkService parkService, IEntityManager entityManager, IUserManager userManager, ITerrain terrain ) {
			_bus = messageBus;
			_parkService = parkService;
			_entityManager = entityManager;
			_userManager = userManager;
			_terrain = terrain;
		}
		
		/// <summary>
		/// Clears entities, then resets state so the next Load fetches the park again; the shared
		/// templates stay for the other parks (InstanceManager clears them at its teardown).
		/// </summary>
		public virtual void DeInitialize() {
			_entityManager.RemoveEntities( _entityManager.GetEntities() );	
			_currentInitializeCallback = null;
		
			_parkData = null;
			_parkResponse = null;
			_isInitialized = false;
		}
		
		/// <summary>
		/// An initialized manager skips the backend request; LoadLevels(true) ends in
		/// OnCompleteParkHandled, which invokes the callback.
		/// </summary>
		public void Load( Action callback ) {
			_currentInitializeCallback = callback;
			
			if(!IsInitialized) {
				RefreshPark();
			} else {
				LoadLevels(true);
			}
		}

		private void LoadLevels( bool useCompleteCallback = false ) {
			ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine( BalancedLoadLevels( useCompleteCallback ) );
		}

		/// <summary>
		/// Loads one level per step: the coroutine yields after each LoadLevelMessage, spreading
		/// levels over successive resumes. With three levels each SpecialParkSwitch event reports
		/// 1f/3, about 0.333. If Levels is empty the loop body never runs, so the division is never
		/// evaluated, and the completion messages still go out.
		/// </summary>
		private IEnumerator BalancedLoadLevels( bool useCompleteCallback = false ) {

			_loadingLevels = true;

			Logger.ResetTime();
			bool destroyPrev = true;
			_bus.Publish( new LoadingStartEvent( this, LoadingType.LevelPart, Levels.Count() ) );
			foreach ( var level in Levels ) {
				
				_bus.Publish( new LoadingProgressEvent( this, LoadingType.LevelPart, 1f, 0f, level.Name ) );
				_bus.Publish( new LoadingProgressEvent( this, LoadingType.SpecialParkSwitch, 1f/Levels.Count(), 0f, "Level"));				
				_bus.Publish( new LoadLevelMessage( this, level, destroyPrev ) );
				// Only the first LoadLevelMessage carries destroyPrev true; every later level is
				// sent with false.
				destroyPrev = false;
				yield return null;
			}
			
			_bus.Publish( new AllLevelsLoadedMessage(this) );

			// Navigation is built only after every level message and AllLevelsLoadedMessage, so
			// NavigationLoadedMessage hands subscribers terrain whose nav nodes are initialized.
			_terrain.InitializeNavNodes();

			_bus.Publish( new NavigationLoadedMessage( this, _terrain ) );

			Logger.TimeLog("Load Level Done");

			// Within this class only the reload path from Load passes true.
			if (useCompleteCallback) OnCompleteParkHandled();

			_loadingLevels = false;
			yield return null;
		}

		/// <summary>
		/// The LoadingStartEvent with a count of 1 is matched by the single progress event
		/// published when the reply arrives; the request uses UserId, which overrides can change.
		/// </summary>
		protected virtual void RefreshPark() {
			
			_parkResponse = null;
			
			_bus.Publish( new LoadingStartEvent( this, LoadingType.GetCompletePark, 1 ) );
			
			_parkService.getCompleteParkOfUser.Call( getCompleteParkOfUser_OnComplete, null, new object[] { UserId } );
		}
		
		/// <summary>
		/// Before the park is handled, each production slot of each building gets its conversion
		/// resolved from the production manager, null when the slot has no conversion id, plus the
		/// id of its building. Buildings whose production_slots is null are skipped.
		/// </summary>
		void getCompleteParkOfUser_OnComplete( GetCompleteParkOfUserResponse parkResponse ) {
			
			_bus.Publish( new LoadingProgressEvent( this, LoadingType.GetCompletePark, 1, 0, string.Empty ) );
			
			_parkResponse = parkResponse;
			
			var productionManager = ServiceLocator.Instance.GetService<IProductionManager>();
			parkResponse.park.Buildings.ForEach(b=>{
				if(b.production_slots != null) 
				{
					b.production_slots.ForEach(s=>{
						s.ProductConversion = s.ProductConversionId != null ? productionManager.GetConversion(s.ProductConversionId) : null;
						s.BuildingInstanceId = b.Id;
					});
				}
			});
			
			if (_parkResponse!=null) {
				HandleCompletePark( parkResponse, OnCompleteParkHandled );
				// Published after HandleCompletePark returns, while the level loading it started
				// may still be in progress.
				_bus.Publish( new ParkReceivedMessage(this, parkResponse.park));
			}
		}

		/// <summary>
		/// Marks the manager initialized only after the caller's callback has run, then tells
		/// that the park is complete.
		/// </summary>
		protected virtual void OnCompleteParkHandled() {
			if (_currentInitializeCallback!=null) {
				_currentInitializeCallback();
				// Clearing the callback after calling it keeps one Load from running it twice.
				_currentInitializeCallback = null;
			}
			
			_isInitialized = true;
			_bus.Publish( new CompleteParkHandledMessage(this) );
		}
		
		/// <summary>
		/// Stores the park before passing it to the extension manager and starting level loading,
		/// so both see the new data.
		/// </summary>
		protected virtual void HandleCompletePark( GetCompleteParkOfUserResponse response, Action callback ) {
			_parkData = response.park;
			ServiceLocator.Instance.GetService<IExtensionManager>().SetPark( _parkData );
			LoadLevels();
		}
		
		/// <summary>
		/// Each gameobject child becomes one definition; children with other names are ignored.
		/// </summary>
		public void Load(IGraphSerializer element) {

			foreach (IGraphSerializer goe in element.GetChildNodes("gameobject")) {
				LoadElement(goe);
			}
		}

		private void LoadElement(IGraphSerializer element) {
			// Missing id or type attributes become empty strings rather than failing.
			string id = element.GetAttribute("id", string.Empty);
			string type = element.GetAttribute("type", string.Empty);

			GameObjectDefinition definition = new GameObjectDefinition() { type = type, Id = id };

			definition.occupation = LoadCellSet(element.GetChildNode("occupation"));
			definition.Components = new List<GameObjectComponentRef>();

			foreach(IGraphSerializer componentNode in element.GetChildNodes("component")) {
				GameObjectComponentRef componentDefinition = LoadComponentRef(componentNode);
				if (componentDefinition != null) {
					definition.Components.Add(componentDefinition);
				}
			}

			// Skill animations are optional; without the node CombatSkillAnimations stays unset.
			// Enum.Parse is case-sensitive and throws on an unknown type name, and Dictionary.Add
			// throws if a type repeats.
			var combatSkillsAnimationsNode = element.GetChildNode("skillanimations");
			if (combatSkillsAnimationsNode != null) {
				definition.CombatSkillAnimations = new Dictionary<CombatSkillAnimation, string>();

				foreach (var animationNode in combatSkillsAnimationsNode.GetChildNodes("def")) {
					definition.CombatSkillAnimations.Add(
						(CombatSkillAnimation)Enum.Parse(typeof(CombatSkillAnimation), animationNode.GetAttribute("type", string.Empty)),
						animationNode.GetAttribute("animation", string.Empty));

				}
			}


			ServiceLocator.Instance.GetService<IInitializableFactoryManager>().ConditionallyAddGameObjectDefinition( type, id, definition );
		}


		/// <summary>
		/// Returns null when there is no occupation node. Rects are added before single cells, and
		/// each cell is added as a 1x1 rect, so a cell with x 3 and y 4 becomes Add(3, 4, 1, 1, 0,
		/// 1). A missing coordinate arrives as an empty string, and int.Parse throws
		/// FormatException.
		/// </summary>
		private static CellSet LoadCellSet(IGraphSerializer cellSetNode) {
			CellSet cellSet = null;

			if (cellSetNode != null) {
				cellSet = new CellSet(0, 0, 0, 0, 0, 1);
				
				foreach (IGraphSerializer rectNode in cellSetNode.GetChildNodes("rect")) {
					var x = int.Parse(rectNode.GetAttribute("x", string.Empty));
					var y = int.Parse(rectNode.GetAttribute("y", string.Empty));
					var width = int.Parse(rectNode.GetAttribute("width", string.Empty));
					var height = int.Parse(rectNode.GetAttribute("height", string.Empty));

					cellSet.Add(x, y, width, height, 0, 1);
				}

				foreach (IGraphSerializer cellNode in cellSetNode.GetChildNodes("cell")) {
					var x = int.Parse(cellNode.GetAttribute("x", string.Empty));
					var y = int.Parse(cellNode.GetAttribute("y", string.Empty));
					cellSet.Add(x, y, 1, 1, 0, 1);

				}

			}

			return cellSet;
			
		}

		private GameObjectComponentRef LoadComponentRef(IGraphSerializer componentRefNode) {


			GameObjectComponentRef componentDefinition = new GameObjectComponentRef();
			
			componentDefinition.id = componentRefNode.GetAttribute("id", string.Empty);
			// A constructionsite component without a state attribute defaults to
			// under_construction; other components get null rather than an empty string, so a
			// missing state stays distinguishable.
			if (componentDefinition.id == "constructionsite") {
				componentDefinition.state = componentRefNode.GetAttribute("state", "under_construction");
			} else {
				componentDefinition.state = componentRefNode.GetAttribute("state", null);
			}
			componentDefinition.visualstate = componentRefNode.GetAttribute("visualstate", string.Empty);
			componentDefinition.type = componentRefNode.GetAttribute("type", string.Empty);
			componentDefinition.skin = componentRefNode.GetAttribute("skin", string.Empty);
			componentDefinition.skin_shadow = componentRefNode.GetAttribute("skin_shadow", string.Empty);
			componentDefinition.resourcePack = componentRefNode.GetAttribute("resourcepack", string.Empty);
			componentDefinition.animationcompletestate = componentRefNode.GetAttribute("animationcompletestate", string.Empty);
			componentDefinition.animation = componentRefNode.GetAttribute("animation", string.Empty);
			componentDefinition.effect = componentRefNode.GetAttribute("effect", string.Empty);
			// Defaults to true when the attribute is absent; when present, bool.Parse accepts true
			// or false in any letter case and throws on anything else.
			componentDefinition.interruptable = componentRefNode.HasAttribute("interruptable") ? bool.Parse(componentRefNode.GetAttribute("interruptable", string.Empty)) : true;
			componentDefinition.animationBundleId = componentRefNode.GetAttribute("animationBundleId", null);
			
			return componentDefinition;
		}
	}
}
