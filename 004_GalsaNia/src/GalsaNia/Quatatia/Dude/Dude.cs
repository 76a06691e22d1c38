/*
 * Drives the player character as a Unity component, turning message-bus input (d-pad,
 * click-to-move, equip and unequip, hits, movement locks) into movement over navigation nodes and
 * into animation state changes. Movement is delegated to the single IDudeMover in the Mover field.
 * Each Update steers and accelerates toward the mover's delta, keeps the body in the navigation
 * corridor, syncs the AgentModule's node and publishes cell and light-to-shadow changes. Animation
 * requests are queued as PendingState entries, and Update starts at most one per frame, only while
 * no state change is pending. Awake resolves services and Start subscribes, places the character
 * and builds the queue, so Entity must be assigned before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Scripts.Animations;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Dude.Behaviours;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using EquippedMessage = GalsaNia.Quatatia.Modules.Items.Equipment.EquippedMessage;
using EquippingAnimationFailedMessage = GalsaNia.Quatatia.Modules.Items.Equipment.EquippingAnimationFailedMessage;
using EquippingFinishedMessage = GalsaNia.Quatatia.Modules.Items.Equipment.EquippingFinishedMessage;
using RequestUnequipMessage = GalsaNia.Quatatia.Modules.Items.Equipment.RequestUnequipMessage;
using UnequipAcceptedMessage = GalsaNia.Quatatia.Modules.Items.Equipment.UnequipAcceptedMessage;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Dude
{
    /// <summary>
    /// The required Animator is read in Start and receives the Speed float plus one bool per state
    /// name set through SetState.
    /// </summary>
    [RequireComponent(typeof (Animator))]
    public class Dude : MonoBehaviour, IAgentController
    {
        public const int MAX_WALK_DISTANCE = 27;

        /// <summary>
        /// Turn speed in full turns per second: each rotation step is 360 * TurnRate * deltaTime
        /// degrees, so a value of 1 turns 180 degrees in half a second.
        /// </summary>
        public float TurnRate = 1;
        /// <summary>
        /// Largest change of the animator Speed per second in AccelerateDamped. With 2 and a 0.1 s
        /// frame, Speed moves by at most 0.2.
        /// </summary>
        public float Acceleration = 2;
        public float PointClickSpeedNormalized = 0.6f;
        public float PointClickRunSpeedNormalized = 1.2f;

        /// <summary>
        /// Upper bound applied in Update to the steering speed modifier before it scales the
        /// mover's delta length.
        /// </summary>
        [HideInInspector]
        public float MaxSpeed = 2f;

        /// <summary>
        /// Passed to CorrectGoto together with the current position on every frame in which the
        /// character moves.
        /// </summary>
        [HideInInspector]
        public float MoveCorridor = 0.6f;

        private Animator _animator;

        /// <summary>
        /// A single path finder serves every path request, and GetPath is read right after each
        /// successful Find.
        /// </summary>
        private PathFinder _pathFinder = new PathFinder(22, 24);

        private NavigationNode _actualNavigationNode;

        /// <summary>
        /// These are the three states counted as plain movement. When the default state finishes,
        /// all attachments are detached.
        /// </summary>
        private const string MOVEMENT_DEFAULT = "default";
        private const string MOVEMENT_ONEHANDED = "defaultOneHanded";
        private const string MOVEMENT_TWOHANDED = "defaultTwoHanded";

        private AutoAnimationController _aac;
        private ITerrain _terrain;
        private NavigationNode _spawnNode;
        /// <summary>
        /// FIFO of animation requests, created in Start. Update dequeues one only when no state
        /// change is pending.
        /// </summary>
        private Queue<PendingState> _pendingStates;
        /// <summary>
        /// Every animator bool name ever set through SetState, kept so that ClearCurrentStates can
        /// reset all of them to false.
        /// </summary>
        private Dictionary<string, bool> _states;

        private IMessageBus _messageBus;
        private IExtensionManager _extensionManager;
        private IDialogueManager _dialogueManager;
        
        private IDudeBehaviourHandler _behaviourHandler;
        /// <summary>
        /// Set while the equip carry animation plays. While it is set, special animations, visual
        /// states and the unequip default state are not queued. OnEquippingFinished and Respawn
        /// clear it.
        /// </summary>
        private bool _animationLock;
        /// <summary>
        /// Unequip request remembered until a default state finishes with nothing pending. It is
        /// then answered with UnequipAcceptedMessage and cleared.
        /// </summary>
        private RequestUnequipMessage _requestUnequipMsg;
        private IEquipmentManager _equipmentManager;
        private IProductManager _products;
        /// <summary>
        /// Bit flags. Each lock type is set and cleared on its own, and movement is enabled only
        /// when no bit remains.
        /// </summary>
        private MovementLockType _movementLocks = MovementLockType.None;
        private IInstanceManager _instanceManager;
        private List<MessageSubscriptionToken> _tokens;

        public NavigationNode ActualNavigationNode
        {
            get { return _actualNavigationNode; }
            private set
            {
                // Null is rejected so that path searches always have a start node. Every accepted
                // node is also pushed to the AgentModule through UpdateAgent.
                if (value == null)
                    throw new Exception("Something went wrong while placing the Dude! ActualNavigationNode should never be NULL");
                _actualNavigationNode = value;
                UpdateAgent();
            }
        }

        public AutoAnimationController AAC
        {
            get { return _aac; }
        }

        public NavigationNode SpawnNode
        {
            get { return _spawnNode; }
        }

        public PathFinder PathFinder
        {
            get { return _pathFinder; }
        }

        public bool MovementEnabled { get { return _movementLocks == MovementLockType.None; } }

        private IEntityManager EntityManager { get { return _instanceManager.Current.EntityManager; } }

        /// <summary>
        /// The entry most recently taken from the queue, whose name, callback and flags
        /// OnAnimationFinished reads. Its initial empty name matches no state.
        /// </summary>
        private PendingState _currentControllerState = new PendingState(string.Empty, false);

        /// <summary>
        /// Tool use requested for after equipping. OnEquipped performs it and resets the flag.
        /// </summary>
        private bool _waitingForEquip;
        /// <summary>
        /// Set when the carry animation is queued. OnAnimationFinished turns it into one
        /// EquippingFinishedMessage.
        /// </summary>
        private bool _waitingForEquipFinish;

        /// <summary>
        /// Starts true so that neither the queue nor UseAttachment acts before
        /// InitAnimationController clears it in Start.
        /// </summary>
        private bool _stateChangePending = true;
        public bool Moving { get { return _mover != null && _mover.Active; } }

        public bool PreventDPadPathFinding { get; set; }
        
        public IDudeMover Mover
        {
            get { return _mover; }
            // Replacing an active mover first fires its cancel callback, so its requester learns
            // it was superseded. An inactive or absent mover is replaced silently.
            set
            {
                if (_mover != null && _mover.Active && _mover.OnCanceled != null)
                    _mover.OnCanceled();
                _mover = value;
            }
        }

        private GameEntity _entity;
        private SimpleSpatialModule _spatial;

        public GameEntity Entity
        {
            get { return _entity; }
            // Caches the spatial module as SimpleSpatialModule, which Move writes to every moving
            // frame.
            set { _entity = value; _spatial = value.Spatial as SimpleSpatialModule; }
        }

        public bool Initialized { get; private set; }

        #region MonoBehaviour events

        /// <summary>
        /// Only service lookups happen here. The message bus is fetched later in Subscribe, so no
        /// bus call may run before Start.
        /// </summary>
        private void Awake()
        {
            _equipmentManager = ServiceLocator.Instance.GetService<IEquipmentManager>();
            _products = ServiceLocator.Instance.GetService<IProductManager>();
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            _terrain = ServiceLocator.Instance.GetService<ITerrain>();
            _behaviourHandler = ServiceLocator.Instance.GetService<IDudeBehaviourHandler>();
        }

        /// <summary>
        /// Order matters: subscriptions and behaviours come first, then placement, which needs
        /// Entity and the terrain. The animation queue is built afterwards because
        /// InitAnimationController enqueues into it.
        /// </summary>
        private void Start()
        {
            _animator = GetComponent<Animator>();

            Subscribe();

            _behaviourHandler.AddBehaviour(new BasicWalkingBehaviour("dude_walk"));
            _behaviourHandler.AddBehaviour(new PushBehaviour(_messageBus));

            _spawnNode = _terrain.GetSpawnPoint(SpawnPointType.Player);

            // A node set before Start, for example by MoveToCell, is kept; only an unplaced
            // character goes to the spawn point, its body with its node.
            if (ActualNavigationNode == null)
            {
                // false leaves the followers untouched at first placement.
                MoveToCell(_spawnNode.FromNavigationNode(), false);
            }
                

            _messageBus.Publish(new DudeCreatedMessage(this));

            _states = new Dictionary<string, bool>();
            _pendingStates = new Queue<PendingState>();
            InitAnimationController();
            Initialized = true;
        }

        /// <summary>
        /// The tokens are kept so that OnDestroy can dispose every subscription.
        /// </summary>
        private void Subscribe()
        {
            _tokens = new List<MessageSubscriptionToken>();
            _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
            _tokens.Add(_messageBus.Subscribe<DPadUsedMessage>(OnDPadUsed));
            _tokens.Add(_messageBus.Subscribe<DPadClickedMessage>(OnDPadClicked));
            _tokens.Add(_messageBus.Subscribe<NavigationLoadedMessage>(OnNavigationLoaded));
            _tokens.Add(_messageBus.Subscribe<MoveAndDoSomethingMessage>(OnMoveAndInteract));
            _tokens.Add(_messageBus.Subscribe<CancelMovementMessage>(OnMovementCanceled));
            _tokens.Add(_messageBus.Subscribe<EquippedMessage>(OnEquipped));
            _tokens.Add(_messageBus.Subscribe<RequestUnequipMessage>(OnRequestUnequip));
            _tokens.Add(_messageBus.Subscribe<SetMovementLockMessage>(OnSetMovementLock));
            _tokens.Add(_messageBus.Subscribe<UnSetMovementLockMessage>(OnUnSetMovementLock));
            _tokens.Add(_messageBus.Subscribe<HitEventMessage>(OnHitEvent));
            _tokens.Add(_messageBus.Subscribe<PlayToolAnimationMessage>(OnPlayToolAnimationEvent));
        }
        #endregion

        #region public methodes

        /// <summary>
        /// Placement that also moves the advisor and the active follower next to the target cell.
        /// </summary>
        public void MoveToCell(Cell cell)
        {
            MoveToCell(cell, true);
        }

        /// <summary>
        /// Teleports rather than walks: transform, spatial entity and node change together. If the
        /// cell has no navigation node, nothing changes at all.
        /// </summary>
        public void MoveToCell(Cell cell, bool extendToFollowers)
        {
            var node = _terrain.GetNavigationNode(cell, true);

            if (node == null)
                return;

            var pos = node.Center;
            transform.position = pos;
            _entity.Spatial.MoveTo(cell);
            ActualNavigationNode = node;

            if (extendToFollowers)
            {
                // The advisor is placed first. Its cell is blacklisted for the active follower so
                // the two only share a cell when no other free neighbour exists.
                var cPos = PlaceFollower(AdvisorModule.Instance.Owner.GetModule<AgentModule>(), cell);

                if (FollowerDataProvider.ActiveFollower != null && FollowerDataProvider.ActiveFollower.Owner != null)
                    PlaceFollower(FollowerDataProvider.ActiveFollower.Owner.GetModule<AgentModule>(), cell, new List<Cell> { cPos });
            }
        }

        /// <summary>
        /// Takes the first adjacent cell, in GetAdjacentCells order, that is not blacklisted and
        /// whose node exists and is unblocked. If none qualifies, the follower gets the character's
        /// own node and cell. Its jobs are cancelled before it moves, and the chosen cell is
        /// returned for blacklisting.
        /// </summary>
        private Cell PlaceFollower(AgentModule followerAgent, Cell c, List<Cell> blacklistedCells = null)
        {
            var neighborCells = c.GetAdjacentCells();

            var cellResult = c;
            NavigationNode nNodeResult = null;

            foreach (var neighbor in neighborCells)
            {
                if (blacklistedCells != null && blacklistedCells.Contains(neighbor))
                {
                    continue;
                }

                var nNode = _terrain.GetNavigationNode(neighbor);
                
                if (nNode != null && !nNode.Blocked)
                {
                    nNodeResult = nNode;
                    cellResult = neighbor;
                    break;
                }
            }

            if (nNodeResult == null)
                nNodeResult = _actualNavigationNode;

            followerAgent.ActualNavigationNode = nNodeResult;
            followerAgent.CancelCurrentJob();
            followerAgent.Controller.MoveToCell(cellResult);

            return cellResult;
        }

        /// <summary>
        /// Snaps the transform to the node center without touching the spatial entity.
        /// </summary>
        public void CenterOnNavNode()
        {
            var targetPosition = ActualNavigationNode.Center;
            transform.position = targetPosition;
        }

        /// <summary>
        /// With PlayerAfterEquip, the use is deferred to OnEquipped through _waitingForEquip;
        /// otherwise the tool is used at once. Without AutoUseTool the message is ignored.
        /// </summary>
        private void OnPlayToolAnimationEvent(PlayToolAnimationMessage msg)
        {
            if (msg.AutoUseTool)
            {
                if (!msg.PlayerAfterEquip)
                {
                    UseAttachment();
                }
                else
                {
                    _waitingForEquip = true;
                }
            }
        }

        /// <summary>
        /// Only hit events whose sender is this character's own animation handler are handled. The
        /// hit position is forwarded so that hittable entities receive OnHit.
        /// </summary>
        private void OnHitEvent(HitEventMessage msg)
        {
            if (msg.Sender is IAnimationEventHandler)
            {
                if ((msg.Sender as IAnimationEventHandler).Entity == Entity)
                    InteractInplace(msg.Position);
            }
        }

        /// <summary>
        /// The Dead lock blocks movement requests, then the dead visual plays and the character and
        /// followers teleport to spawn. Attachments are dropped and the animation lock is lifted so
        /// that equip and visual requests are accepted again.
        /// </summary>
        public void Respawn()
        {
            SetMovementLock(MovementLockType.Dead);
            AAC.SetVisualState("dead", null, true);
            // A fixed cell is used only when Start found no spawn node.
            MoveToCell(_spawnNode != null ? _spawnNode.FromNavigationNode() : Cell.GetCell(20, 52, 8));
            Entity.GetModule<AttachmentModule>().DetachAll();
            _animationLock = false;
            // Queued directly, ignoring the animation lock. OnRespawned runs when this default
            // state finishes.
            _pendingStates.Enqueue(new PendingState(MOVEMENT_DEFAULT, true, null, OnRespawned));
            _messageBus.Publish(new DudeRespawnedMessage(this, true));
        }

        const string defaultState = MOVEMENT_DEFAULT;

        /// <summary>
        /// Only the Dead bit is cleared here; any other locks stay in force.
        /// </summary>
        private void OnRespawned(AnimationResult result)
        {
            PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.PlayerDeath);
            UnSetMovementLock(MovementLockType.Dead);
        }
        
        /// <summary>
        /// Publishes before unsubscribing. The token list is cleared afterwards so that a repeated
        /// call disposes nothing twice.
        /// </summary>
        private void OnDestroy()
        {
            _messageBus.Publish(new DudeDestroyedMessage(this, this));

            if (_tokens != null)
            {
                foreach (var token in _tokens)
                {
                    token.Dispose();
                }

                _tokens.Clear();
            }
        }
        
        private void UseAttachment()
        {
            // Refused while a state change is pending or when no slot is equipped.
            if (_stateChangePending || _equipmentManager == null || _equipmentManager.EquippedSlot == null)
                return;

            var toolUseState = string.Empty;
            if (_equipmentManager.EquippedSlot.Item != null)
            {
                toolUseState = _products.GetModelForTemplate(_equipmentManager.EquippedSlot.Item.ProductTemplate.Id);
            }

            // Example: a model named axe becomes axe_moving while Speed is above zero if the
            // controller has that state, otherwise axe_local if present, otherwise plain axe.
            var stateMoving = toolUseState + "_moving";
            var stateLocal = toolUseState + "_local";

            if (Speed > 0 && _aac.HasState(stateMoving))
            {
                toolUseState = stateMoving;
            }
            else if (_aac.HasState(stateLocal))
            {
                toolUseState = stateLocal;
            }
            else if (_equipmentManager.EquippedSlot.Item != null)
            {
                toolUseState = _products.GetModelForTemplate(_equipmentManager.EquippedSlot.Item.ProductTemplate.Id);
            }

            // With no matching animator state, the character interacts with entities here and
            // ahead instead. Vector3.zero still counts as a hit position, so hittables are tried
            // first.
            if (!_aac.HasState(toolUseState))
            {
                this.InteractInplace(Vector3.zero);
            }
            else if (_pendingStates.FirstOrDefault(each => each.StateName == toolUseState) == null &&
                _aac.CurrentStateName != toolUseState)
            {
                // Skipped if the same state is already queued or playing, so repeated presses
                // don't stack. ClearCurrentStates is requested only for tools that the action
                // button does not trigger.
                _pendingStates.Enqueue(new PendingState(toolUseState, false) {
                    ClearCurrentStates = !_equipmentManager.EquippedSlot.Item.ProductTemplate.GetExtensionData<IToolTemplate>().ActionButtonTriggersUse
                });
            }
        }

        /// <summary>
        /// Only requests the unequip. The switch itself waits for the default animation, as handled
        /// in OnRequestUnequip and OnAnimationFinished.
        /// </summary>
        public void UnEquipSlot()
        {
            if (_equipmentManager.EquippedSlot != null)
            {
                _equipmentManager.RequestUnequipSlot(_equipmentManager.EquippedSlot, null);
            }
        }

        /// <summary>
        /// Queued with a null state name so that Update plays the named animation instead of a
        /// visual state. The request is dropped while the equip lock is held.
        /// </summary>
        public void PlaySpecialAnimation(string animationName, AnimationCompleteCallback callback = null, bool immediately = false)
        {
            if (_animationLock == false)
            {
                Logger.Log("PlaySpecialAnimation: " + animationName, LogLevel.INFO);
                _pendingStates.Enqueue(new PendingState(null, false, animationName, callback, immediately));
            }
        }

        /// <summary>
        /// Clears animator bools and the override controller at once, then queues the state as an
        /// animator state. The request is dropped while locked.
        /// </summary>
        public void SetVisualState(string visualState, AnimationCompleteCallback callback = null)
        {
            if (_animationLock == false)
            {
                ClearCurrentStates();
                _pendingStates.Enqueue(new PendingState(visualState, true, null, callback));
            }
        }

        public void SetMovementTarget(NavigationNode node, MoveSpeed speed, Action onFinished = null, Action onCanceled = null)
        {
            SetMovementTarget(node, Vector3.zero, speed, onFinished, onCanceled);
        }

        /// <summary>
        /// A failed path search only fires onCanceled. A zero targetRotation selects the plain
        /// mover, which applies no final rotation.
        /// </summary>
        public void SetMovementTarget(NavigationNode node, Vector3 targetRotation, MoveSpeed speed, Action onFinished = null,
            Action onCanceled = null)
        {
            if (_pathFinder.Find(ActualNavigationNode, node, null, 25, 0))
            {
                Mover = targetRotation.sqrMagnitude > 0 ? 
                    (IDudeMover) new PointClickDudeRotateMove(this, _pathFinder.GetPath(), onFinished, onCanceled, Quaternion.Euler(targetRotation)) : 
                    new PointClickDudeMover(this, _pathFinder.GetPath(), onFinished, onCanceled);
            }
            else
            {
                if (onCanceled != null)
                    onCanceled();
            }
        }

        /// <summary>
        /// An empty node path leaves only the final rotation to perform.
        /// </summary>
        public void SetTargetRotation(Vector3 targetRotation, Action onFinished = null)
        {
            this.Mover = new PointClickDudeRotateMove(this, new NavigationNode[0], onFinished, null, Quaternion.Euler(targetRotation));
        }

        public Vector3 CurrentRotation
        {
            get { return transform.rotation.eulerAngles; }
            set { transform.localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Queues the default animator state. Unlike SetVisualState, it ignores the animation lock
        /// and does not clear states beforehand.
        /// </summary>
        public void Reset()
        {
            _pendingStates.Enqueue(new PendingState(MOVEMENT_DEFAULT, true));
        }

        /// <summary>
        /// Fires the cancel callback even for an inactive mover, then clears the field directly,
        /// bypassing the Mover setter so the callback runs only once. Speed is damped one step
        /// here, and Update keeps damping it to zero.
        /// </summary>
        public void StopMovement()
        {
            if (Mover != null)
            {
                AccelerateDamped(0);

                if (Mover.OnCanceled != null)
                {
                    Mover.OnCanceled();
                }

                _mover = null;
            }
        }

        /// <summary>
        /// Skipped when the entity, its AgentModule or the node is missing.
        /// </summary>
        public void UpdateAgent()
        {
            if (Entity != null && Entity.HasModule<AgentModule>() && _actualNavigationNode != null)
            {
                Entity.GetModule<AgentModule>().ActualNavigationNode = _actualNavigationNode;
            }
        }
        
        public void StopAgent()
        {
            if (Entity != null && Entity.HasModule<AgentModule>())
            {
                Entity.GetModule<AgentModule>().CancelAllJobs();
            }
        }

        public void Say(string locaKey)
        {
            // Ignored while another dialogue is running.
            if (!_dialogueManager.InDialogue)
                _dialogueManager.StartDialogue(_entity, locaKey, DialogueType.Talk, true);
        }

        #endregion

        #region messagebus events

        /// <summary>
        /// Lets the queue advance only when the animation player has nothing pending.
        /// </summary>
        private void OnToolStateChangeComplete(AnimationResult result)
        {
            if (_aac.Player.PendingAnimation == null)
            {
                _stateChangePending = false;
            }
        }

        private void OnSetMovementLock(SetMovementLockMessage msg)
        {
            SetMovementLock(msg.MovementLockType);
        }

        /// <summary>
        /// Example: with the Dead lock and another lock both set, unsetting Dead leaves the other
        /// bit, so MovementEnabled stays false.
        /// </summary>
        public void SetMovementLock(MovementLockType mlt)
        {
            _movementLocks |= mlt;
        }

        private void OnUnSetMovementLock(UnSetMovementLockMessage msg)
        {
            UnSetMovementLock(msg.MovementLockType);
        }

        public void UnSetMovementLock(MovementLockType mlt)
        {
            _movementLocks &= ~mlt;
        }

        /// <summary>
        /// The default state is queued only when no equip animation holds the lock. The request is
        /// stored in either case, so it is answered when a later default state finishes.
        /// </summary>
        private void OnRequestUnequip(RequestUnequipMessage msg)
        {
            if (_animationLock == false)
            {
                _pendingStates.Enqueue(new PendingState(MOVEMENT_DEFAULT, true));
            }
            _requestUnequipMsg = msg;
        }

        private void OnEquipped(EquippedMessage msg)
        {
            if (msg.Slot == null || msg.Slot.Item == null)
            {
                return;
            }

            // The carry type comes from the tool template, and items without one default to
            // one-handed.
            var itemStyle = msg.Slot.Item.ProductTemplate.GetExtensionData<IToolTemplate>();

            var state = MOVEMENT_ONEHANDED;

            if (itemStyle != null)
            {
                state = itemStyle.CarryType;
            }
            if (_animationLock == false)
            {
                // The lock is taken after queuing and released by OnEquippingFinished, whatever
                // the animation result.
                _waitingForEquipFinish = true;

                _pendingStates.Enqueue(new PendingState(state, true, callback: OnEquippingFinished));
                _animationLock = true;

            }
            // A tool use deferred by PlayToolAnimationMessage runs now, even when the carry
            // animation was not queued.
            if (_waitingForEquip)
            {
                UseAttachment();
                _waitingForEquip = false;
            }
        }

        /// <summary>
        /// A result other than COMPLETED is announced so others can react to the failed equip.
        /// </summary>
        private void OnEquippingFinished(AnimationResult result)
        {
            _animationLock = false;

            if (result != AnimationResult.COMPLETED)
                _messageBus.Publish(new EquippingAnimationFailedMessage(this));
        }

        /// <summary>
        /// Drops the mover without its cancel callback or any damping. Update then brakes Speed to
        /// zero.
        /// </summary>
        private void OnMovementCanceled(CancelMovementMessage obj)
        {
            _mover = null;
        }

        /// <summary>
        /// A locked character reports cancellation at once. A missing target, or a blocked one with
        /// no free neighbour, is dropped silently. A failed path search makes the character say a
        /// message instead.
        /// </summary>
        private void OnMoveAndInteract(MoveAndDoSomethingMessage msg)
        {
            if (MovementEnabled == false)
            {
                if (msg.OnCancel != null)
                    msg.OnCancel();
                return;
            }

            var targetNode = msg.TargetNode;

            if (targetNode == null)
                return;

            if (targetNode.Blocked)
            {
                // Picks the unblocked neighbour nearest to the current node center by squared
                // distance.
                var validNode = targetNode.Neighbours.OrderBy(item => (item.Center - _actualNavigationNode.Center).sqrMagnitude).FirstOrDefault(each => !each.Blocked);
                if (validNode != null)
                {
                    targetNode = validNode;
                } else
                {
                    return;
                }
            }

            if (!_pathFinder.Find(ActualNavigationNode, targetNode, null, 0, 0))
            {
                Say("message_cant_find_path");
                return;
            }

            var path = _pathFinder.GetPath();

            // Facing runs from the path's last node toward LookAtPosition, flattened to the
            // horizontal plane. A zero vector means the target lies straight above or below, and
            // then no final rotation is applied.
            var rotation = msg.LookAtPosition - path.Last().Center;
            rotation.y = 0;

            // Without an explicit action, arriving uses the equipped tool.
            var action = msg.ToDo ?? UseAttachment;
            Mover = rotation.sqrMagnitude > 0 
                ? (IDudeMover)new PointClickDudeRotateMove(this, path, action, msg.OnCancel, Quaternion.LookRotation(rotation, gameObject.transform.up)) 
                : new PointClickDudeMover(this, path, action, msg.OnCancel);
        }

        /// <summary>
        /// Collects non-ground entities in the character's own cell and the cell ahead. A given hit
        /// position goes to hittables first; otherwise, or if none accepts it, the entities get a
        /// collide interaction.
        /// </summary>
        private void InteractInplace(Vector3? hitPosition = null)
        {
            if (!MovementEnabled)
                return;

            Cell actionCell;
            // Example: position (3.7, 1.5, -4.2) gives X 3, Y 3 and Z -4, so the action cell is
            // Cell.GetCell(3, 4, 3).
            var entities = EntityManager.GetNonGroundEntitiesAt(actionCell = Cell.GetCell(X, -Z, Y));

            var fPos = CellExtensions.ToVector3(actionCell);
            fPos += _aac.transform.forward;

            // The cell one step ahead is found by adding the forward vector to the cell position,
            // rounding each axis and converting back with the same mapping as Cell.GetCell(X, -Z,
            // Y).
            var fCell = Cell.GetCell((int)Mathf.Round(fPos.x), (int)Mathf.Round(-fPos.z), (int)Mathf.Round(fPos.y));
            entities = entities.Concat(EntityManager.GetNonGroundEntitiesAt(fCell));


            IHittableEntity hittableEntityUnderCrosshair = null;

            if (hitPosition.HasValue)
            {
                // The first hittable module that handles hits takes it, with the own cell's
                // entities ahead of those in front.
                hittableEntityUnderCrosshair = (from each in entities from hittable in each.GetModules<IHittableEntity>() where hittable.HandlesHit() select hittable).FirstOrDefault();

                if (hittableEntityUnderCrosshair != null)
                {
                    hittableEntityUnderCrosshair.OnHit(hitPosition.Value);
                }
            }

            if (hittableEntityUnderCrosshair == null)
            {
                // Entities are tried in order, and the loop stops at the first one that reports it
                // handled the collide interaction.
                foreach (var gameEntity in entities)
                {
                    if (gameEntity.HasModule<EntityInteractionModule>() && gameEntity.GetModule<EntityInteractionModule>().Interact(InteractionType.Collide))
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Queues the default state and also sets it directly. Clearing the pending flag lets
        /// Update start the queued entry on the next frame and enables tool use.
        /// </summary>
        private void InitAnimationController()
        {
            _aac = gameObject.GetComponent<AutoAnimationController>();

            _pendingStates.Enqueue(new PendingState(defaultState, true));
            _stateChangePending = false;
            SetState(defaultState);
            _currentControllerState = new PendingState(defaultState, true);
        }

        private void OnNavigationLoaded(NavigationLoadedMessage obj)
        {
            // Navigation loaded for another instance is ignored. The node is looked up from the
            // rounded transform position, and a null result throws in the setter.
            if (Entity.EntityManager == _instanceManager.Current.EntityManager)
            {
                ActualNavigationNode = obj.NavigationProvider.GetNavigationNode(X, Y, Z, true);
            }
        }

        /// <summary>
        /// With an item equipped, only tools whose action button triggers use react, and any other
        /// item makes the click do nothing. Without an item, entities here and ahead get
        /// interaction without a hit position.
        /// </summary>
        private void OnDPadClicked(DPadClickedMessage message)
        {
            if(_equipmentManager.EquippedSlot != null && _equipmentManager.EquippedSlot.Item != null)
            {
                var template = _equipmentManager.EquippedSlot.Item.ProductTemplate;

                if (template.HasExtensionData<IToolTemplate>() && template.GetExtensionData<IToolTemplate>().ActionButtonTriggersUse)
                {
                    UseAttachment();
                }
            }
            else
            {
                InteractInplace();
            }

        }

        private void OnDPadUsed(DPadUsedMessage dPadUsedMessage)
        {
            // The message itself serves as the mover, given a back reference to this character
            // first. It is ignored while movement is locked.
            dPadUsedMessage.Dude = this;

            if(MovementEnabled)
                Mover = dPadUsedMessage;
        }

        #region animation callbacks

        /// <summary>
        /// The coroutine is started by name so that StopTimer can stop it by the same name.
        /// </summary>
        protected void StartTimer(float seconds)
        {
            _timerInterval = seconds;
            StartCoroutine("TimerEvent");
        }

        protected void StopTimer()
        {
            StopCoroutine("TimerEvent");
        }

        /// <summary>
        /// Publishes _inShadow as it stands when the wait ends.
        /// </summary>
        IEnumerator TimerEvent()
        {
            yield return new WaitForSeconds(_timerInterval);
            _messageBus.Publish(new PlayerInShadowChangedMessage(this, _inShadow));
        }

        private float _timerInterval;
        private bool _inShadow;

        #endregion

        private IDudeMover _mover;

        #region Unity Update

        /// <summary>
        /// Each frame: steer by the mover, move along the navigation corridor, report cell and
        /// light changes, update behaviours, then start at most one queued animation request.
        /// </summary>
        private void Update()
        {
            if (Mover == null)
            {
                AccelerateDamped(0);
            }
            else if (!Mover.Active && Mover.TargetRotationReached)
            {
                // finished
                AccelerateDamped(0);
                // OnFinished is read first and the mover cleared before calling it, so a callback
                // may set a new mover without it being wiped. The setter fires no cancel here
                // because the mover is inactive.
                var onFinished = Mover.OnFinished;
                Mover = null;

                if (onFinished != null)
                    onFinished();
            }
            else if (Mover.Active)
            {
                var value = Mover.DeltaTransformed.magnitude;
                var speedModifier = 1f;

                
                // LookRotation needs a non-zero direction, so steering is skipped for a zero
                // delta.
                if (value > float.Epsilon)
                {
                    RotateToDamped(Mover.DeltaTransformed, out speedModifier);
                }

                speedModifier = Mathf.Min(MaxSpeed, speedModifier);

                // The target speed is the delta length times the modifier, and AccelerateDamped
                // moves Speed toward it gradually.
                AccelerateDamped(value * speedModifier);
            }
            else
            {
                // The mover is inactive but its rotation is not reached, so the character turns in
                // place toward it while braking.
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Mover.TargetRotation, 360 * TurnRate * Time.deltaTime);
                AccelerateDamped(0);
            }

            // Runs only while the animator Speed is above zero and a node is known.
            if (Speed > float.Epsilon && _actualNavigationNode != null)
            {
                var oldNode = _actualNavigationNode;
                // CorrectGoto writes the new node straight into the field, bypassing the
                // null-checking setter, so UpdateAgent is called by hand.
                var target = _actualNavigationNode.CorrectGoto(transform.position, MoveCorridor, out _actualNavigationNode);
                UpdateAgent();

                Move(target);

                if (oldNode != _actualNavigationNode)
                {
                    var oldC = oldNode.Center.ToCell();
                    var newC = _actualNavigationNode.Center.ToCell();

                    _messageBus.Publish(new DudeMovedMessage(this, oldC, newC));

                    // A cell counts as lit when the extension manager reports its X and Y as
                    // unlocked. Only crossings between lit and unlit cells restart the timer: 2 s
                    // into shadow, 1 s out of it. The old timer is stopped first, so only the
                    // latest change is published.
                    bool wasInLight = _extensionManager.IsPositionUnlocked(oldC.X, oldC.Y);

                    bool isInLight = _extensionManager.IsPositionUnlocked(newC.X, newC.Y);

                    if (wasInLight && !isInLight)
                    {
                        StopTimer();
                        _inShadow = true;
                        StartTimer(2f);
                    }
                    else if (!wasInLight && isInLight)
                    {
                        StopTimer();
                        _inShadow = false;
                        StartTimer(1f);
                    }
                }
            }
            
            _behaviourHandler.UpdateBehaviours();

            if (!_stateChangePending && _pendingStates != null && _pendingStates.Count > 0)
            {
                // Set before playing so no second entry starts until OnAnimationFinished or
                // InitAnimationController clears it.
                _stateChangePending = true;

                var currentPendingState = _pendingStates.Dequeue();

                _currentControllerState = currentPendingState;

                // TriggerAnimatorState sets this one animator bool after clearing the others.
                // Otherwise the bools are cleared only if the entry asks for it.
                if (currentPendingState.TriggerAnimatorState)
                    SetState(currentPendingState.StateName);
                else if (currentPendingState.ClearCurrentStates)
                    ClearCurrentStates();

                // A named animation takes precedence over the visual state, and both report to
                // OnAnimationFinished.
                if (currentPendingState.AnimationName != null)
                {
                    _aac.PlayAnimation(currentPendingState.AnimationName, OnAnimationFinished, currentPendingState.Immediately);
                }
                else
                {
                    _aac.SetVisualState(currentPendingState.StateName, OnAnimationFinished);
                }
            }
        }

        private bool MovementStateActive
        {
            get
            {
                // True when the controller's current state is one of the three movement states.
                return _aac.CurrentStateName == MOVEMENT_DEFAULT || _aac.CurrentStateName == MOVEMENT_ONEHANDED || _aac.CurrentStateName == MOVEMENT_TWOHANDED;
            }
        }

        /// <summary>
        /// Exactly one tracked bool stays true afterwards. Before Start creates _states, the
        /// animator is left untouched.
        /// </summary>
        private void SetState(string state)
        {
            ClearCurrentStates();
            if (_states != null)
            {
                _states[state] = true;
                _animator.SetBool(state, true);
            }
        }

        private void ClearCurrentStates()
        {
            // Also drops the override controller, which requires AAC.Player to be a
            // DudeAnimationPlayer.
            if (AAC != null)
            {
                (AAC.Player as DudeAnimationPlayer).ClearOverrideController();
            }
        
            if (_states != null)
            {
                // The keys are copied first because the dictionary is written inside the loop.
                var keys = _states.Keys.ToArray();
                foreach (var key in keys)
                {
                    _states[key] = false;
                    _animator.SetBool(key, false);
                }
            }
        }

        /// <summary>
        /// Runs for every queued entry. A finished default state drops all attachments, the pending
        /// flag is cleared so the queue can advance, and then the entry's callback receives the
        /// result.
        /// </summary>
        private void OnAnimationFinished(AnimationResult result)
        {
            if (_entity != null && _currentControllerState.StateName == MOVEMENT_DEFAULT)
            {
                _entity.GetModule<AttachmentModule>().DetachAll();
            }
    
            _stateChangePending = false;

            if (_currentControllerState.Callback != null)
            {
                _currentControllerState.Callback(result);
            }

            // Only when no further animation is pending does a finished default state accept a
            // stored unequip, or a finished carry state report equipping done. The entry's
            // animator bools are then reapplied.
            if (_aac.Player.PendingAnimation == null)
            {
                if (_currentControllerState.StateName == MOVEMENT_DEFAULT && _requestUnequipMsg != null)
                {
                    _messageBus.Publish(new UnequipAcceptedMessage(this, _requestUnequipMsg.Slot, _requestUnequipMsg.SlotToEquip));
                    _requestUnequipMsg = null;
                }
                else if ((_currentControllerState.StateName == MOVEMENT_TWOHANDED || _currentControllerState.StateName == MOVEMENT_ONEHANDED) && _waitingForEquipFinish)
                {
                    _waitingForEquipFinish = false;
                    _messageBus.Publish(new EquippingFinishedMessage(this));
                }
                if (_currentControllerState.TriggerAnimatorState)
                    SetState(_currentControllerState.StateName);
                else if (_currentControllerState.ClearCurrentStates)
                    ClearCurrentStates();
            }
        }

        /// <summary>
        /// Spatial coordinates are (x, -z, 2y), matching the X, Y and Z properties below, while the
        /// transform takes the world position unchanged.
        /// </summary>
        private void Move(Vector3 newPosition)
        {
            _spatial.MoveTo(newPosition.x, -newPosition.z, newPosition.y * 2);
            transform.position = newPosition;
        }

        /// <summary>
        /// Backed by the animator's Speed float. Writes within float.Epsilon of the current value
        /// are skipped.
        /// </summary>
        private float Speed
        {
            get { return _animator.GetFloat("Speed"); }
            set
            {
                if (Math.Abs(Speed - value) < float.Epsilon) return;
                _animator.SetFloat("Speed", value);
            }
        }

        /// <summary>
        /// Turns toward the direction by at most 360 * TurnRate * deltaTime degrees this frame.
        /// </summary>
        private void RotateToDamped(Vector3 localOffset, out float speedModifier)
        {
            var target = Quaternion.LookRotation(localOffset, Vector3.up);
            speedModifier = Math.Max(1, Quaternion.Dot(target, transform.localRotation));
            target = Quaternion.RotateTowards(transform.localRotation, target, 360 * TurnRate * Time.deltaTime);
            transform.localRotation = target;
        }

        /// <summary>
        /// Moves Speed toward the target by at most Acceleration * deltaTime, never below zero.
        /// Example: Speed 1, target 0, Acceleration 2 and deltaTime 0.1 give 0.8.
        /// </summary>
        private void AccelerateDamped(float speed)
        {
            var delta = speed - Speed;
            Speed = Math.Max(0, Speed + Math.Sign(delta) * Math.Min(Math.Abs(delta), Acceleration * Time.deltaTime));
        }

        /// <summary>
        /// Grid coordinates of the transform: x floored, y doubled and rounded, z ceiled, so y is
        /// counted in half-unit steps.
        /// </summary>
        private short X { get { return (short)Mathf.FloorToInt(transform.position.x); } }
        private short Y { get { return (short)Mathf.RoundToInt(transform.position.y * 2); } }
        private short Z { get { return (short)Mathf.CeilToInt(transform.position.z); } }

        /// <summary>
        /// One queued animation request. Update reads its fields to choose between an animator
        /// bool, a named animation and a visual state, and ClearCurrentStates matters only when
        /// TriggerAnimatorState is false.
        /// </summary>
        private class PendingState
        {
            public PendingState(string stateName, bool triggerAnimatorState, string animationName = null, AnimationCompleteCallback callback = null, bool immediately = false)
            {
                StateName = stateName;
                TriggerAnimatorState = triggerAnimatorState;
                AnimationName = animationName;
                Callback = callback;
                Immediately = immediately;
            }

            public string StateName { get; private set; }

            public string AnimationName { get; private set; }

            public bool TriggerAnimatorState { get; private set; }

            public AnimationCompleteCallback Callback { get; private set; }

            public bool Immediately { get; private set; }

            public bool ClearCurrentStates { get; set; }
        }
        #endregion
    }
}
