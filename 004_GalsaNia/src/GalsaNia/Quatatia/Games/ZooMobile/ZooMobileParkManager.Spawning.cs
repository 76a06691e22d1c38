using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Loading;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
	public partial class ZooMobileParkManager
	{
		/// <summary>
		/// The base handling (park data, extensions, level loading) runs first; once the levels
		/// and their navigation are in place, the player is spawned (the park's enemies and the
		/// advisor look up PlayerModule.Instance), then the park's objects package by package,
		/// spread over frames by SpawnObjects, the advisor and the saved puzzles; the callback
		/// runs last.
		/// </summary>
		private IEnumerator HandleCompleteParkCoroutine(GetCompleteParkOfUserResponse response, System.Action callback)
		{
			base.HandleCompletePark(response, callback);

			// The level coroutine sets _loadingLevels on its first step and clears it when the
			// navigation is built.
			yield return null;
			while (_loadingLevels)
			{
				yield return null;
			}

			SpawnPlayer(response.park.Player);

			List<List<VOParkObject>> packages = response.park.GetAllObjectsPackageWise().Select(package => package.ToList()).ToList();
			objectsToLoad = packages.Sum(package => package.Count);
			_bus.Publish(new LoadingStartEvent(this, LoadingType.Entities, objectsToLoad));

			foreach (List<VOParkObject> package in packages)
			{
				foreach (object step in SpawnObjects(package))
				{
					yield return step;
				}
			}

			SpawnAdvisor(_userManager.User.Advisor);
			foreach (VOPuzzle puzzle in response.park.Puzzles)
			{
				_entityManager.AddEntities(FactoryManager.GetFactory<PuzzleFactory>().CreatePuzzleEntities(puzzle), "GameObject");
			}

			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// The player walks the park as the "player" game object, from the cell the park keeps for
		/// it; its PlayerModule becomes PlayerModule.Instance once the park's uniques are updated.
		/// </summary>
		private void SpawnPlayer(VOPlayer player)
		{
			if (player != null)
			{
				_entityManager.AddEntity(FactoryManager.GetFactory<PlayerFactory>().CreateEntity(ZooMobileFactoryManager.GAME_OBJECT_TYPE_PLAYER, player));
			}
		}

		/// <summary>
		/// The advisor walks beside the player as the "advisor" game object; its AdvisorModule
		/// becomes AdvisorModule.Instance.
		/// </summary>
		private void SpawnAdvisor(VOAdvisor advisor)
		{
			if (advisor != null)
			{
				_entityManager.AddEntity(FactoryManager.GetFactory<AdvisorFactory>().CreateEntity(ZooMobileFactoryManager.GAME_OBJECT_TYPE_ADVISOR, advisor));
			}
		}
	}
}
