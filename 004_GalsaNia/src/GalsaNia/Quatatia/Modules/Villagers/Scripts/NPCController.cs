/*
 * MonoBehaviour that walks an NPC along navigation nodes and keeps its game entity and AgentModule
 * in step. SetMovementTarget runs the path finder from the current node and wraps the path in an
 * NPCMover. Each Update then steers toward the mover's next node and eases the animator's Speed
 * parameter. It then snaps the transform through the current node's CorrectGoto, which also
 * returns the new current node. Every node change is pushed to the AgentModule through
 * UpdateAgent.
 */
using GalsaNia.Animations;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.Scripts
{
	public class NPCController : MonoBehaviour, IAgentController
    {
		[System.Serializable]
		public struct MoveCost
		{
			public NavigationNodeType Type;

			public float Cost;
		}

		public MoveCost[] MoveCosts;

		/// <summary>
		/// Keyed by the byte value of NavigationNodeType. Dictionary.Add in Start throws if
		/// MoveCosts lists the same type twice.
		/// </summary>
		private Dictionary<byte, float> _moveCosts = new Dictionary<byte, float>();

		/// <summary>
		/// One movement request: the nodes still to reach, an optional final facing, and the finish
		/// and cancel callbacks.
		/// </summary>
		class NPCMover
		{
			private readonly NPCController _npcController;
			private readonly System.Action _onFinished;
			private readonly System.Action _onCanceled;
			private readonly Queue<NavigationNode> _path;
			private readonly Vector3 _targetRotation;
			private readonly bool _rotateWhenFinished;

			public NPCMover(NPCController npcController, IEnumerable<NavigationNode> path, System.Action onFinished, System.Action onCanceled = null)
			{
				_npcController = npcController;
				_onFinished = onFinished;
				_rotateWhenFinished = false;
				_path = new Queue<NavigationNode>( path );
				_onCanceled = onCanceled;
			}

			public NPCMover( NPCController villagerController, IEnumerable<NavigationNode> path, Vector3 targetRotation, System.Action onFinished, System.Action onCanceled = null )
			{
				_npcController = villagerController;
				_onFinished = onFinished;
				_path = new Queue<NavigationNode>( path );
				_rotateWhenFinished = true;
				_targetRotation = targetRotation;
				_onCanceled = onCanceled;
			}


			public IEnumerable<NavigationNode> GetPath()
			{
				return _path;
			}

			/// <summary>
			/// Reading this has a side effect, because RenewPath may drop the head node first. It
			/// turns false once the last node is reached, even if the final rotation is still
			/// pending.
			/// </summary>
			public bool Active
			{
				get
				{
					RenewPath();
					return _path.Count > 0;
				}
			}

			public Vector3 TargetRotation
			{
				get
				{
					return _targetRotation;
				}
			}

			public Vector3 TargetRotationDelta
			{
				get
				{
					return _npcController.gameObject.transform.rotation.eulerAngles - _targetRotation;
				}
			}

			/// <summary>
			/// Drops at most one node per call, and only when the controller's current node equals
			/// the head of the queue.
			/// </summary>
			void RenewPath()
			{
				if (_path.Count > 0 && object.Equals(_npcController._actualNavigationNode, _path.Peek()))
					_path.Dequeue();
			}

			public bool TargetRotationReached
			{
				get 
				{ 
					if ( _rotateWhenFinished )
					{
						float d = Quaternion.Angle( _npcController.gameObject.transform.rotation, Quaternion.Euler( _targetRotation ) );
						// The angle between the two rotations is never negative, so in effect this
						// checks d <= 5.
						return d >= -5.0f && d <= 5.0f;
					}
					else
						return true;
				}
			}

			/// <summary>
			/// Horizontal direction to the next node, scaled to _maxMoveSpeed, with height ignored.
			/// Peek requires a non-empty path, so Update reads this only after Active is true.
			/// </summary>
			public Vector3 DeltaTransformed
			{
				get
				{
                    RenewPath();
                    var d = _path.Peek().Center - _npcController.gameObject.transform.position;
					return new Vector3(d.x, 0, d.z).normalized * _npcController._maxMoveSpeed;
				}
			}

			public System.Action OnFinished
			{
				get
				{
					return _onFinished;
				}
			}

			public System.Action OnCanceled
			{
				get
				{
					return _onCanceled;
				}
			}
		}

		private NavigationNode _storedNode;

		/// <summary>
		/// The next navigation destination of our villager.
		/// </summary>
		private NavigationNode _actualNavigationNode
		{
			get
			{
				return _storedNode;
			}
			set
			{
				// Null assignments are ignored, so a failed lookup keeps the last known node.
				if ( value != null )
					_storedNode = value;
			}
		}

		private IMessageBus _messageBus;
		private List<MessageSubscriptionToken> _tokens;
		protected Animator _animator;
		private ITerrain _terrain;
		private float _maxMoveSpeed = 0.4f;
		private AutoAnimationController _aac;
		public AutoAnimationController AAC
		{
			get
			{
				return _aac;
			}
		}


		/// <summary>
		/// Speed held by navigation for walk and backwards
		/// </summary>
		public float WalkSpeed = 0.5f;

		/// <summary>
		/// Speed held by navigation for forwards and run
		/// </summary>
		public float RunSpeed = 1.0f;

		/// <summary>
		/// Defines how quick the turning should happen
		/// </summary>
		public float TurnRate = 1.0f;

		/// <summary>
		/// Defines how quick the speed changes happen
		/// </summary>
		public float Acceleration = 2.0f;

		public float JumpTime = 1.0f;

		public float JumpThreshold = 0.05f;

		/// <summary>
		/// Modify the animation speed to match the real world speed.
		/// </summary>
		public float AnimationSpeed = 1.0f;

		#region Navigation Mover

		/// <summary>
		/// Next stop when we're traveling somewhere
		/// </summary>
		NPCMover _mover;

		NPCMover Mover
		{
			get
			{
				return _mover;
			}
			set
			{
				// Replacing a mover that still has nodes fires its cancel callback. Replacing a
				// finished or rotation-only mover does not.
				if ( _mover != null && _mover.Active && _mover.OnCanceled != null )
					_mover.OnCanceled();
				_mover = value;
			}
		}

		public bool Moving
		{
			get
			{
				return Mover != null && Mover.Active;
			}
		}
		#endregion

		private GameEntity _entity;
		public GameEntity Entity
		{
			get
			{
				return _entity;
			}
			set
			{
				_entity = value;
			}
		}

		public bool Initialized { get; private set; }

		private void OnDestroy()
		{
			if ( _aac != null )
                _aac.UnregisterVisualStateChangedHandler( OnControllerStateChanged );

			if (_tokens != null)
			{
				foreach (var token in _tokens)
				{
					token.Dispose();
				}
			}
		}

		/// <summary>
		/// Initialized is set only after _aac, _terrain and the cost table exist, because
		/// MoveToCell uses all of them once the flag is true.
		/// </summary>
		private void Start()
		{
			_animator = GetComponent<Animator>();
			_animator.speed = AnimationSpeed;
			Subscribe();

			_terrain = ServiceLocator.Instance.GetService<ITerrain>();

			// Same lookup as in MoveToCell and the message handlers; see X, Y and Z for the
			// conversion.
			_actualNavigationNode = _terrain.GetNavigationNode( X, Y, (short)(Z - 1), true );
			UpdateAgent();

            _aac = gameObject.GetComponent<AutoAnimationController>();
			_aac.RegisterVisualStateChangedHandler( OnControllerStateChanged );
			SetAnimatorDefaultState( _aac.CurrentStateName == "default" );

			_maxMoveSpeed = WalkSpeed;

			for ( int i = 0; i < MoveCosts.Length; i++ )
			{
				_moveCosts.Add( (byte)MoveCosts[ i ].Type, MoveCosts[ i ].Cost );
			}

            Initialized = true;

			OnStart();
		}


		protected virtual void OnStart() 
		{
			
		}


		PathFinder _pathFinder = new PathFinder();

		protected virtual void SetAnimatorDefaultState( bool isDefault )
		{
			// this implementation is necessary for sandbox, where the npc controllers use a special animator controller which holds the default state as a parameter
			_animator.SetBool( "default", isDefault ); 
		}


		#region IAgentController

		public void UpdateAgent()
		{
			if ( Entity != null && _actualNavigationNode != null )
				Entity.GetModule<AgentModule>().ActualNavigationNode = _actualNavigationNode;
		}

		public void StopAgent()
		{
			if ( Entity != null )
				Entity.GetModule<AgentModule>().CancelAllJobs();
		}

		#endregion

		private void OnControllerStateChanged( IAnimationProvider sender, string newStateName )
		{
            SetAnimatorDefaultState( newStateName == "default" );
		}

		/// <summary>
		/// Teleports to a cell after cancelling all agent jobs. Before Start finishes, only the
		/// transform and spatial cell change. The animator sync, node lookup and moved message wait
		/// until Initialized is true.
		/// </summary>
		public void MoveToCell( Core.Game.Cell cell )
		{
			StopAgent();
			// Cell to world: x+0.5, height Z/2, z = -Y-0.5. Example: cell
			// (3,4,6) gives (3.5, 3, -4.5).
			transform.position = new Vector3( cell.X + 0.5f, cell.Z / 2.0f , -cell.Y - 0.5f);
			// Captured before MoveTo, so the message carries both the old cell and the new cell.
			var lastCell = _entity.Spatial.Cell;
			_entity.Spatial.MoveTo( cell );
			
			if ( Initialized )
			{
				SetAnimatorDefaultState( _aac.CurrentStateName == "default" );
				_terrain = ServiceLocator.Instance.GetService<ITerrain>();

				// As in Start, this lookup uses Z - 1.
				_actualNavigationNode = _terrain.GetNavigationNode(X, Y, (short)(Z - 1), true);
				UpdateAgent();

				// The message carries the current node, so this controller's OnGameEntityMoved
				// does not look it up again unless that node is still null.
				_messageBus.Publish( new GameEntityMovedMessage( this, Entity, lastCell, _entity.Spatial.Cell, _actualNavigationNode ) );
			}
			
		}

		public virtual void Reset()
		{
			if ( _animator != null )
			{
                _aac.SetVisualState(_aac.defaultStateName, null, false);
            }
		}

		public void PlaySpecialAnimation( string animationName, AnimationCompleteCallback callback = null, bool immediately = false )
		{
			_aac.PlayAnimation( animationName, callback, immediately );
		}

		public void SetVisualState( string visualState, AnimationCompleteCallback callback = null )
		{
			if ( _aac != null )
                _aac.SetVisualState( visualState, callback, false );
		}

		/// <summary>
		/// If a path is found, the visual state is reset, the speed is chosen and the new mover
		/// replaces the old one. If no path is found, the old mover keeps running and only this
		/// request's onCanceled fires.
		/// </summary>
		public void SetMovementTarget(NavigationNode node, MoveSpeed speed, System.Action onFinished = null, System.Action onCanceled = null)
		{
			if (_pathFinder.Find(_actualNavigationNode, node, _moveCosts))
			{
				Reset();

				_maxMoveSpeed = ( speed == MoveSpeed.Walk ) ? WalkSpeed : RunSpeed;

				Mover = new NPCMover( this, _pathFinder.GetPath(), onFinished, onCanceled );
			}
			else
			{
				if ( onCanceled != null )
					onCanceled();
			}
		}

		/// <summary>
		/// Like the overload above, except the mover must also reach targetRotation before it
		/// counts as finished.
		/// </summary>
		public void SetMovementTarget( NavigationNode node, Vector3 targetRotation, MoveSpeed speed, System.Action onFinished = null, System.Action onCanceled = null )
		{
			if ( _pathFinder.Find( _actualNavigationNode, node, _moveCosts ) )
			{
				Reset();

				_maxMoveSpeed = ( speed == MoveSpeed.Walk ) ? WalkSpeed : RunSpeed;

				Mover = new NPCMover( this, _pathFinder.GetPath(), targetRotation, onFinished, onCanceled );
			}
			else
			{
				if ( onCanceled != null )
					onCanceled();
			}
		}

		public void SetTargetRotation( Vector3 targetRotation, System.Action onFinished = null )
		{
            // An empty path makes this mover inactive at once, so Update only rotates until
            // TargetRotationReached is true and then calls onFinished.
            Mover = new NPCMover(this, new List<NavigationNode>(), targetRotation, onFinished, null );
		}

		public Vector3 CurrentRotation
		{
			get
			{
				return transform.rotation.eulerAngles;
			}
		}

		public void StopMovement()
		{
			if ( Mover != null )
			{
				// The cancel callback runs once, even if the path is already complete.
				if ( Mover.OnCanceled != null )
					Mover.OnCanceled();
				// Cleared through the field rather than the Mover setter, so the cancel callback
				// does not fire a second time.
				_mover = null;
			}
		}

		public IEnumerable<NavigationNode> GetPath()
		{
			if ( Mover == null )
				return new List<NavigationNode>();
			else
				return Mover.GetPath();
		}

		private void OnNavigationLoaded(NavigationLoadedMessage obj)
		{		
			_actualNavigationNode = obj.NavigationProvider.GetNavigationNode(X, Y, (short)(Z - 1), true );
			UpdateAgent();
		}

		private void OnGameEntityMoved(GameEntityMovedMessage msg)
		{
			// Only reacts when this entity moved and the message carried no node.
			if ( msg.GameEntity == _entity && msg.NewNavNode == null)
			{
				_actualNavigationNode = _terrain.GetNavigationNode(X, Y, (short)(Z - 1), true );
				UpdateAgent();
			}
		}


		private void Subscribe()
		{
			_tokens = new List<MessageSubscriptionToken>();
			_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();

			_tokens.Add(_messageBus.Subscribe<NavigationLoadedMessage>(OnNavigationLoaded));
			_tokens.Add(_messageBus.Subscribe<GameEntityMovedMessage>(OnGameEntityMoved));
		}

		/// <summary>
		/// Each frame: with no mover, ease to a stop. If the path is done and the rotation is
		/// reached, stop and call onFinished. If nodes remain, steer and accelerate. Otherwise,
		/// turn in place.
		/// </summary>
		private void Update()
		{
			if ( Entity == null || Entity.Spatial == null )
				return;

			if (Mover == null)
			{
				AccelerateDamped( 0.0f );
			}
			else if ( !Mover.Active && Mover.TargetRotationReached)
			{
				AccelerateDamped( 0.0f );

				var onFinished = Mover.OnFinished;
				// The mover is cleared before onFinished runs, so a new movement started in the
				// callback is not overwritten. Because the old mover is inactive, its cancel
				// callback does not fire.
				Mover = null;

				if (onFinished != null)
					onFinished();
			}
			else if (Mover.Active)
			{
				var speed = Mover.DeltaTransformed.magnitude;
				float modifier = 1.0f;
				// DeltaTransformed is zero when the next node lies straight above or below,
				// because normalizing a zero vector gives zero. The value 0.1 keeps Speed above
				// zero so the position correction still runs.
				if (speed == 0)
					speed = 0.1f;

				if ( speed > float.Epsilon)
					RotateToDamped( Mover.DeltaTransformed, out modifier );

				AccelerateDamped(speed * modifier);
			}
			else
			{
				var targetQuat = Quaternion.Euler(Mover.TargetRotation);
				// With TurnRate 1 and a deltaTime of 0.02, the turn is at most 360 × 0.02 = 7.2
				// degrees this frame.
				transform.localRotation = Quaternion.RotateTowards( transform.localRotation, targetQuat, 360 * TurnRate * Time.deltaTime );

				AccelerateDamped(0);
			}

			// This method never moves the transform by speed itself. It only sets the animator's
			// Speed parameter, and UpdatePosition then corrects whatever position the transform
			// has.
			if (_animator.GetFloat("Speed") > float.Epsilon)
				UpdatePosition();
		}

		/// <summary>
		/// X, Y and Z invert MoveToCell. For the position (3.5, 3, -4.5), X = floor(3.5) = 3, Y =
		/// round(3 × 2) = 6 and Z = ceil(-4.5) = -4.
		/// </summary>
		private short X
		{
			get
			{
				return (short)Mathf.FloorToInt( transform.position.x );
			}
		}

		private short Y
		{
			get
			{
				return (short)Mathf.RoundToInt( transform.position.y * 2 );
			}
		}

		private short Z
		{
			get
			{
                return (short)Mathf.CeilToInt(transform.position.z);
            }
		}

		private void UpdatePosition()
		{
			var actualNode = _actualNavigationNode;
			NavigationNode newNode;

			var newPosition = actualNode.CorrectGoto(transform.position, 0.6f, out newNode);

			_actualNavigationNode = newNode;

			// Adds the fractional part of the position to the node's coordinates. Node X 3 with x
			// 3.25 gives 3.25. Node Z 4 with z -4.3 gives -4 - 0.7 = -4.7.
			float localX = _actualNavigationNode.X + newPosition.x - Mathf.Floor( newPosition.x );
			float localZ = -_actualNavigationNode.Z - (newPosition.z - Mathf.Floor( newPosition.z ));

			Entity.Spatial.MoveTo(localX, localZ, _actualNavigationNode.Y);

			transform.position = newPosition;
			UpdateAgent();

		}

		private float Speed
		{
			get
			{
				return _animator.GetFloat("Speed");
			}

			set
			{
				// Writes are skipped when the new value differs by less than float.Epsilon.
				if (System.Math.Abs(Speed - value) < float.Epsilon)
					return;
				_animator.SetFloat("Speed", value);
			}
		}

		private void RotateToDamped(Vector3 localOffset, out float speedModifier)
		{
			Quaternion targetRot = Quaternion.LookRotation(localOffset, Vector3.up);

			// Clamped to at least 0.1. Facing the target gives 1, and a 90 degree offset gives
			// about 0.71, so turning slows the NPC.
			speedModifier = System.Math.Max( 0.1f, Quaternion.Dot( targetRot, transform.localRotation) );

			targetRot = Quaternion.RotateTowards(transform.localRotation, targetRot, 360 * TurnRate * Time.deltaTime);

			transform.localRotation = targetRot;
		}

		private void AccelerateDamped(float speed)
		{
			var delta = speed - Speed;
			// Moves Speed by at most Acceleration × deltaTime and never below zero. Speed 0,
			// target 0.5, Acceleration 2 and deltaTime 0.1 give 0.2 for this frame.
			Speed = System.Math.Max(0, Speed + (System.Math.Sign(delta) * System.Math.Min( System.Math.Abs( delta ), Acceleration * Time.deltaTime ) ) );

		}

		public void OnDrawGizmosSelected()
		{
			if ( _actualNavigationNode != null )
			{
				Gizmos.color = Color.blue;
				Gizmos.DrawWireSphere( _actualNavigationNode.Center, 1.0f );
			}

			if ( Entity != null )
			{
				var color = Color.cyan;
				color.a = 0.5f;
				Gizmos.color = color;
				Gizmos.DrawCube( Entity.Spatial.Cell.ToWorldPos(), new Vector3( 1.0f, 0.1f, 1.0f ) );
			}
		}
	}
}
