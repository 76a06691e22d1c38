/*
 * Loads a user's park: the complete-park response is processed in a coroutine, park objects become
 * entities in time-limited batches with progress events for each, and once the park is handled the
 * followers are rebuilt from the follower manager before the base class finishes. Entities are
 * built through FactoryManager and added to the entity manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using UnityEngine;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.User;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	public partial class ZooMobileParkManager : BaseParkManager
	{
		/// <summary>
		/// Real-time budget in seconds that SpawnObjects may spend before flushing its batch and
		/// waiting for the end of the frame.
		/// </summary>
		private const float MAX_BLOCKING_TIME = 0.05f;
		
		/// <summary>
		/// Static, so every instance shares it; SpawnObjects resets it when it starts.
		/// </summary>
		static float _lastFrameTime = 0;

		/// <summary>
		/// Set by HandleCompleteParkCoroutine to the park's object count, so that the progress
		/// steps of 1f / objectsToLoad sum to 1.
		/// </summary>
		int objectsToLoad = 0;
		private IFollowerManager _followerManager;
		
		public ZooMobileParkManager(IMessageBus messageBus, ParkService parkService, IEntityManager entityManager, IUserManager userManager, IFollowerManager followerManager, ITerrain terrain)
			:base(messageBus, parkService, entityManager, userManager, terrain)
		{
			_followerManager = followerManager;
			Quatatia.Modules.Loading.Scripts.LoadingMonitor.RegisterGeneralLoadingObject();
		}

		protected override void HandleCompletePark(GetCompleteParkOfUserResponse response, System.Action callback)
		{
			// The response is processed over several frames, so this returns before the park is
			// handled; callback is passed on rather than called here.
			ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(HandleCompleteParkCoroutine(response, callback));
		}

		protected override void OnCompleteParkHandled(){
			// Now, clear any old followers and respawn with current followers from user data
			var oldFollowers = _entityManager.GetEntitiesOfType(GameEntityTypeStone.FOLLOWER).ToList();
			_entityManager.RemoveEntities(oldFollowers);
			SpawnFollowers(_followerManager.Followers);
			base.OnCompleteParkHandled();
		}

		protected virtual void SpawnFollowers(IEnumerable<VOFollower> followers){
			var followerEnts = new List<GameEntity>();
			foreach(VOFollower follower in followers){
				GameEntity followerEnt = FactoryManager.CreateEntity(follower);
				followerEnts.Add(followerEnt);
			
			}
			if(followerEnts.Count > 0)
				_entityManager.AddEntities(followerEnts, "GameObject");
		}

		protected IEnumerable SpawnObjects(IEnumerable<VOParkObject> parkObjects)
		{
			List<GameEntity> entities = new List<GameEntity>();
			int count = 0;
			_lastFrameTime = Time.realtimeSinceStartup;
			Logger.ResetTime();
			
			var enumerator = parkObjects.GetEnumerator();
			System.Type type = null;
			while (enumerator.MoveNext())
			{
				// When more than MAX_BLOCKING_TIME of real time has passed, the entities built so
				// far are added and the coroutine waits a frame; 300 objects at 1 ms each are
				// spread over about six frames.
				if (Time.realtimeSinceStartup - _lastFrameTime > MAX_BLOCKING_TIME)
				{
					_entityManager.AddEntities(entities, "GameObject");
					entities.Clear();
					_lastFrameTime = Time.realtimeSinceStartup;
					yield return new WaitForEndOfFrame(); 
				}

				entities.Add(FactoryManager.CreateEntity(enumerator.Current));
                
				_bus.Publish(new LoadingProgressEvent(this, LoadingType.Entities, 1.0f, 0f, enumerator.Current.TemplateId));
				// Each special loading type advances by 1f / objectsToLoad per object, so with 200
				// objects each step is 0.005.
				_bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialInitialLoad, 1f / objectsToLoad, 0f, string.Empty));
				_bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialParkSwitch, 1f / objectsToLoad, 0f,"Entities"));
				
				
				count++;
				type = enumerator.Current.GetType();
			}

			// Adds the last batch, which is the only batch for parks too small to reach the time
			// limit; type holds the class of the last object only and is used just for the log
			// line.
			_entityManager.AddEntities(entities, "GameObject");
			Logger.TimeLog($"spawnObjects {(type != null ? type.Name : string.Empty)} count: {count}");
			yield return null;
		}

	}
}
