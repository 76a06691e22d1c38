/*
 * Drives an animal kept in an enclosure. Each time the agent asks for work and its job queue is
 * empty, the behaviour queues either an idle animation or a walk to a neighbouring navigation
 * node. A call counter decides when to idle, and named movement locks can pause both. A target
 * node must be unblocked, not repelling, reservable and inside the enclosure's occupied cells, and
 * nodes ahead of the animal are preferred.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Animals
{
	public class AnimalInEnclosureBehaviour : INavNodeBehaviour
	{
		public const int MIN_IDLE_DELAY = 10;
		public const int MAX_IDLE_DELAY = 20;

		private Dictionary<MovementLockType, bool> _movementLocks = new Dictionary<MovementLockType, bool> ();
		/// <summary>
		/// Movement is enabled when no lock was ever set or when every recorded lock type is
		/// currently unlocked. A single type left locked by Lock, such as ContextMenu, stops new
		/// jobs until Unlock is called.
		/// </summary>
		private bool _isMovementEnabled
		{
			get
			{
				return _movementLocks.Count <= 0 || (_movementLocks.Count > 0 && !_movementLocks.Any (each => !each.Value));
			}
		}

		private short _forbiddenNavNodesFlags = 4;
		private int _passedTime;
		private int _nextIdle;
		private ITerrain _terrain;
		private AnimalDataProvider _animal;

		public AnimalInEnclosureBehaviour (ITerrain terrain, AnimalDataProvider animal)
		{
			// Unity's integer Random.Range excludes the maximum, so the idle gap is 10 to 19
			// calls.
			_nextIdle = Random.Range (MIN_IDLE_DELAY, MAX_IDLE_DELAY);
			_terrain = terrain;
			_animal = animal;
		}

		public void Unlock (MovementLockType lockType)
		{
			_movementLocks [lockType] = true;
		}

		public void Lock (MovementLockType lockType)
		{
			_movementLocks [lockType] = false;
		}

		public void FillQueue (Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
		{
			if (AnimationJobs.Count == 0 && _isMovementEnabled)
			{
				// This counts calls, not elapsed time, because dtime is not used.
				_passedTime++;
				if (_passedTime >= _nextIdle)
				{
					_passedTime = 0;
					_nextIdle = Random.Range (MIN_IDLE_DELAY, MAX_IDLE_DELAY);

					AnimationJobs.Enqueue (new SpecialAnimationJob ("motion_idle", false));
				}
				else
				{
					Vector3 forward = ctrl.AAC.gameObject.transform.forward;
					NavigationNode nextNode = GetNextNode (Owner, forward);

					if (nextNode != null)
					{
						if (Owner.HasModule<NavigationReserverModule> ())
						{
							// The reservation on the node the animal stands on is released before
							// the target node is reserved for MIN_IDLE_DELAY.
							var previousNavNode = Owner.HasModule<AgentModule> () ? Owner.GetModule<AgentModule> ().ActualNavigationNode : _terrain.GetNavigationNode (Owner.Spatial.Cell, true);
							NavigationReservations.Instance.ReleasePreviousReservations (Owner.GetModule<NavigationReserverModule> (), new List<NavigationNode>{previousNavNode});
							NavigationReservations.Instance.Reserve (nextNode, Owner.GetModule<NavigationReserverModule> (), MIN_IDLE_DELAY);
						}

						AnimationJobs.Enqueue (new MoveToJob (nextNode, MoveSpeed.Walk));
					}
				}
			}
		}

		private NavigationNode GetNextNode(GameEntity owner, Vector3 forward)
		{
			NavigationNode currentNode = _terrain.GetNavigationNode (owner.Spatial.Cell);
			if (currentNode == null) return null;

			Vector3 direction = Vector3.zero;
			int neighbourCount = currentNode.Neighbours.Count();
			int randomStart = Random.Range(0, neighbourCount - 1);
			NavigationNode fallbackNode = null;
			int iFallback = 0;
			// Each neighbour is visited once, starting at a random index and wrapping through
			// iFallback. With 4 neighbours and randomStart 2, the order is 2, 3, 0, 1. The
			// exclusive upper bound means randomStart never starts at the last index.
			for (int idx = 0; idx < neighbourCount; idx++)
			{
				NavigationNode node;
				if (idx + randomStart >= neighbourCount)
				{
					node = currentNode.Neighbours.ElementAt(iFallback);
					iFallback++;
				}
				else
					node = currentNode.Neighbours.ElementAt (idx + randomStart);

				if(node.Blocked || node.IsRepelling (_forbiddenNavNodesFlags))
					continue;

				if(!_animal.EnclosureEntity.Spatial.OccupiedCells.Bounds.Contains((int) node.X, -node.Z - 1, (int) node.Y))
					continue;

				if(owner.HasModule<NavigationReserverModule> ()
					&& !NavigationReservations.Instance.MayReserve(node, owner.GetModule<NavigationReserverModule> ()))
					continue;

				direction = node.Center - currentNode.Center;

				// A neighbour whose direction has a non-negative dot product with the facing
				// direction is returned at once. The first acceptable neighbour behind the animal
				// is kept as a fallback, and null is returned when no neighbour passes.
				if (Vector3.Dot (direction, forward) >= 0)
					return node;
				
				if (fallbackNode == null)
					fallbackNode = node;
			}

			return fallbackNode;
		}

		public void ResetTime(){}

		public void SetForbiddenNodes( short flags )
		{
			_forbiddenNavNodesFlags = flags;
		}
	}
}
