/*
 * Walks an NPC to a target navigation node and makes the player keep up. Start sends the NPC off,
 * stores its planned path and builds two distance waypoints. Each Update measures the player's
 * distance to the path, halts the NPC with a cycling negative-feedback line when the player falls
 * more than 8 behind, and restarts it once they close in. After arrival, and once the player is
 * within 3, the NPC turns to a set cell and speaks, and the job ends when its cell is unlocked.
 * Start must run before Update, which reads the path and waypoints that Start sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents.Behaviours.Helpers;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs
{
	public class MovementTutorialJob : IBehaviourJob
	{
		private NavigationNode _targetNode;

		private MoveSpeed _speed;

		private Cell _targetRotation;

		private bool _targetReached;

		private IEnumerable<NavigationNode> _path;

		private const float MAX_PLAYER_DISTANCE = 11F;

		private const float MAX_ENTITY_DISTANCE = 8F;

		private const float TARGET_PLAYER_DISTANCE = 3F;

		/// <summary>
		/// Set while the NPC is halted for the player. After arrival it is also set once the
		/// closing dialogue has started, which stops that block from repeating every frame and
		/// enables the unlock check.
		/// </summary>
		private bool _waitingForPlayer;

		private IDialogueManager _dialogueManager;

		private List<DialogueWaypoint> _dialogueWaypoints;

		/// <summary>
		/// Suffix of the next negative-feedback dialogue id, cycled through 1, 2, 3 by
		/// NextNegativeFeedback.
		/// </summary>
		private int negativeCounter = 1;

		private IExtensionManager _extensionManager;
		
		private ITerrain _terrain;
		
		private GameEntity _entity;

		public MovementTutorialJob(GameEntity entity, NavigationNode targetNode, Cell targetRotation, MoveSpeed speed)
		{
			_targetNode = targetNode;
			JobStarted = false;
			_speed = speed;
			_targetRotation = targetRotation;
			_dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
			_terrain = ServiceLocator.Instance.GetService<ITerrain>();
			_extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
			
			_entity = entity;
			// The farewell stays hidden while the NPC is leading the player; OnTargetReached shows
			// it again.
			entity.GetModule<DialogueModule>().ShowFarewell = false;
			
			_targetReached = false;
		}

		public string ForcedNextAnimation { get; set; }

		public bool JobStarted { get; set; }

		public bool DoneForced { get; set; }

		public Vector3 GetJobDirection()
		{
			return Vector3.zero;
		}

		public void Start(GameEntity entity, IAgentController animator)
		{
			JobStarted = true;
			StartMovement(entity, animator);

			//Waypoints determine which dialogues are triggered when NPC reaches certain distances
			float distance = GetDistanceToNode(_terrain.GetNavigationNode(entity.Spatial.Cell, true), _targetNode) / 3f;

			// Worked example: a start distance of 30 gives 10 per third, so feedback_1 fires once
			// the NPC is within 25 of the target and feedback_3 once it is within 10.
			_dialogueWaypoints = new List<DialogueWaypoint>();
			_dialogueWaypoints.Add(new DialogueWaypoint(distance, "mayor_intro_positive_feedback_3"));
			_dialogueWaypoints.Add(new DialogueWaypoint(distance*2.5f, "mayor_intro_positive_feedback_1"));
			
		}

		private void StartMovement(GameEntity entity, IAgentController animator)
		{
			//Walk to target position
			Action onTargetReached = () => { this.OnTargetReached(animator); };
			animator.SetMovementTarget(_targetNode, _speed, onTargetReached, OnMoveCanceled);

			// The path is read again on every restart, so Update always measures against the
			// current route. The cast throws if the agent's controller is not an NPCController.
			_path = ((NPCController)entity.GetModule<AgentModule>().Controller).GetPath();
		}

		protected virtual void OnMoveCanceled()
		{
		}
		
		protected virtual void OnTargetReached(IAgentController animator)
		{
			_entity.GetModule<DialogueModule>().ShowFarewell = true;
			_targetReached = true;
		}

		public void Stop(GameEntity entity, IAgentController animator)
		{
		}

		public bool IsDone(GameEntity entity, IAgentController animator)
		{
			return DoneForced;
		}
		
		//Checks whether the NPC lies within the given angle of the player's viewing direction
		private bool PlayerInRotationTolerance(float tolerance)
		{
			Vector3 playerPosition = PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC.gameObject.transform.position;
			Vector3 playerForward = PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.AAC.gameObject.transform.forward;
			Vector3 npcPosition = _entity.GetModule<AgentModule>().Controller.AAC.gameObject.transform.position;
			
			// Despite its name, this is the direction from the player to the NPC, which is
			// compared with the way the player faces.
			Vector3 toPlayer = npcPosition - playerPosition;
			toPlayer = toPlayer.normalized;
			
			float dot = Vector3.Dot(toPlayer, playerForward);
			// Acos returns 0 to 180 degrees after the radians-to-degrees factor, so a tolerance of
			// 90 accepts any NPC in front of the plane the player faces.
			float angle =  Mathf.Acos(dot) * 57.29578f;
			
			if (angle >= -tolerance && angle <= tolerance)
			{
				return true;
			}
			return false;
		}

		//Update godruns default moving action, so that NPC will stop if player is too far behind
		//NPC will continue walking automatically if player is close again
		public void Update(GameEntity entity, IAgentController animator, float dtime)
		{
			// Player distance is the smallest distance from the player's node to any node on the
			// NPC's path, or to the NPC itself when the path is empty. A null node makes
			// GetDistanceToNode return 0, which counts as close.
			float distancePlayerNPC = Single.MaxValue;
			if (_path.Count() > 0)
			{
				foreach (NavigationNode node in _path)
				{
					float distanceTemp = GetDistanceToNode(node, _terrain.GetNavigationNode(PlayerModule.Instance.Owner.Spatial.Cell, true));

					if (distanceTemp < distancePlayerNPC)
					{
						distancePlayerNPC = distanceTemp;
					}
				}
			}
			else
			{
				distancePlayerNPC = GetDistanceToNode(
					_terrain.GetNavigationNode(entity.Spatial.Cell),
					_terrain.GetNavigationNode(PlayerModule.Instance.Owner.Spatial.Cell));
			}

			// Straight-line distance still left between the NPC and its target, tested against the
			// waypoint thresholds below.
			float distanceAgentPos = GetDistanceToNode(_terrain.GetNavigationNode(entity.Spatial.Cell), _targetNode);

			//Rotate Player towards NPC
			if (!PlayerInRotationTolerance(90) && distancePlayerNPC > MAX_PLAYER_DISTANCE)
			{
				PlayerModule.Instance.Owner.GetModule<AgentModule>().RotateAgentToEntity(entity);
			}

			//Play negative feedback when player is too far from NPC
			if (!_targetReached && !_waitingForPlayer && distancePlayerNPC > MAX_ENTITY_DISTANCE)
			{
				// Because _waitingForPlayer is set here, this runs once per stop. For example, a
				// player 9 away halts the NPC, and at 8 or less the next branch resumes it.
				animator.StopMovement();
				_waitingForPlayer = true;

				_dialogueManager.StartDialogue(
					entity.GetModule<IDialogueSpeaker>(),
					NextNegativeFeedback,
					DialogueType.Talk);
			}
			//Continue Job if player is close enough again
			else if (distancePlayerNPC <= MAX_ENTITY_DISTANCE && _waitingForPlayer && !_targetReached)
			{
				_waitingForPlayer = false;
				StartMovement(entity, animator);
			}

			//Execute planned dialogues
			foreach (var waypoint in _dialogueWaypoints)
			{
				// Each waypoint plays only once, and both can fire in the same frame if the NPC
				// passes both thresholds between updates.
				if (waypoint.Visited == false && distanceAgentPos <= waypoint.DistanceLocation)
				{
					_dialogueManager.StartDialogue(
						entity.GetModule<IDialogueSpeaker>(),
						waypoint.DialogueLoca,
						DialogueType.Talk);
					waypoint.Visited = true;
				}
			}

			//Rotate NPC to target rotation and show dialogue before waiting phase
			if (_targetReached && distancePlayerNPC <= 3 && _waitingForPlayer == false)
			{
				entity.GetModule<AgentModule>().RotateAgentToCell(_targetRotation);
				
				IDialogueTemplate dialogueTemplate = _dialogueManager.GetDialogueById("mayor_intro_dialogue_04");
		        _dialogueManager.StartDialogue(entity, dialogueTemplate.text);
		        
		        _waitingForPlayer = true;
			}
			//Finish job when the NPC's position has been unlocked
			else if(_targetReached && _waitingForPlayer && 
			        _extensionManager.IsPositionUnlocked(entity.Spatial.Cell.X, entity.Spatial.Cell.Y))
			{
				// IsDone reports only this flag, so arriving alone never finishes the job.
				DoneForced = true;
			}
		}

		private string NextNegativeFeedback
		{
			get
			{
				// Reading this property advances the counter, so each stop plays the next of
				// feedback_1, _2 and _3 and then starts over at 1.
				string idString = "mayor_intro_negative_feedback_" + negativeCounter;

				if (negativeCounter == 3)
				{
					negativeCounter = 1;
				}
				else
				{
					negativeCounter ++;
				}

				return idString;
			}
		}

		private float GetDistanceToNode(NavigationNode v1, NavigationNode v2)
		{
			// Euclidean distance between the node coordinates; a null node gives 0 instead of
			// throwing.
			if (v1 != null && v2 != null)
			{
				Vector3 v = new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
				return Mathf.Sqrt(v.x*v.x + v.y*v.y + v.z*v.z);
			}
			else
			{
				return 0f;
			}
		}
	}
}
