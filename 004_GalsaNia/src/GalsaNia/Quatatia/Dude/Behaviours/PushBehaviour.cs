/*
 * Lets the dude push movable objects. Enter and exit messages from movable objects build a list of
 * nearby objects. The first entry slows the owner and disables D-pad path finding, and the last
 * exit restores the owner. While the behaviour is active, each Execute call from the handler
 * compares the walking direction with each nearby object to choose a pushable target. It then
 * switches to the push visual state and announces the choice with a PreparePushMessage. A confirm
 * or D-pad message then runs Push, which locks movement, snaps the dude to its cell and to a right
 * angle, and plays the push animation while the object moves. When the animation ends,
 * CompletePush moves the dude into the object's former cell. Owner must be assigned before any of
 * this, because its setter makes the bus subscriptions.
 */
using System.Collections.Generic;

using GalsaNia.Animations;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;

using UnityEngine;


namespace GalsaNia.Quatatia.Dude.Behaviours {

    public class PushBehaviour : IDudeBehaviour {

        private Dude _owner;
        private State _state;
        private IMessageBus _bus;
        private MovableObject _target;
        /// <summary>
        /// Holds the owner's speed and move corridor, saved by Activate and restored by Deactivate.
        /// </summary>
        private float _prevMaxSpeed;
        private float _prevMoveCorridor;

        public string Name {
            get {
                return "push";
            }
        }
        public Dude Owner {
            get {
                return _owner;
            }
            // Each assignment disposes the tokens held so far and subscribes the three handlers
            // again, even when the value is null.
            set {
                if (_tokens != null) {
                    foreach (MessageSubscriptionToken token in _tokens) {
                        token.Dispose();
                    }
                }
                _owner = value;
                _tokens.Add(_bus.Subscribe<MovableObject.TriggeredMovableObject>(OnTriggeredMovableObject));
                _tokens.Add(_bus.Subscribe<ConfirmPushMessage>(OnConfirmPush));
                _tokens.Add(_bus.Subscribe<DPadClickedMessage>(OnDPadClickedMessage));
            }
        }

        public PushBehaviour(IMessageBus messageBus) {
            _bus = messageBus;
        }

        public DudeBehaviourPriority Priority {
            get {
                return DudeBehaviourPriority.Overwrite;
            }
            
        }

        private Vector3 _direction = Vector3.zero;
        private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken>();
        private List<MovableObject> _targets = new List<MovableObject>();

        /// <summary>
        /// Entering objects are added, and the first one activates pushing. A leaving object is
        /// kept while it is the target of a push in progress (state Active), so the list cannot
        /// empty and deactivate in the middle of the animation.
        /// </summary>
        private void OnTriggeredMovableObject(MovableObject.TriggeredMovableObject msg) {
            if (!_targets.Contains(msg.MovableObject) && msg.Entered) {
                if (_targets.Count == 0) {
                    Activate();
                }
                _targets.Add(msg.MovableObject);
            } else if (_targets.Count > 0 && !msg.Entered) {
                if (_targets.Contains(msg.MovableObject) && (_state != State.Active || _target != msg.MovableObject)) {
                    _targets.Remove(msg.MovableObject);
                }
                if (_targets.Count == 0) {
                    Deactivate();
                }
            }
        }

        /// <summary>
        /// The previous values are saved before they are overwritten so that Deactivate can restore
        /// them.
        /// </summary>
        private void Activate() {
            _state = State.Prepare;
            _prevMaxSpeed = Owner.MaxSpeed;
            _prevMoveCorridor = Owner.MoveCorridor;
            Owner.MaxSpeed = 0.5f;
            Owner.MoveCorridor = 0f;
            Owner.PreventDPadPathFinding = true;
        }

        /// <summary>
        /// The target is captured before it is cleared, so that listeners learn which object is no
        /// longer being prepared.
        /// </summary>
        private void Deactivate() {
            MovableObject oldTarget = _target;
            _target = null;
            _state = State.None;
            _direction = Vector3.zero;
            Owner.MaxSpeed = _prevMaxSpeed;
            Owner.MoveCorridor = _prevMoveCorridor;
            Owner.PreventDPadPathFinding = false;
            Owner.SetVisualState("default");
            _bus.Publish(new PreparePushMessage(this, oldTarget, false));
        }

        private static Vector3 VECTOR3_ZERO = Vector3.zero;

        /// <summary>
        /// Locates the dude relative to the object's footprint, which spans x from position.x to
        /// position.x + Width and z from position.z - Height to position.z. A dude beside one side
        /// pushes across it, and a diagonal (corner) position gives zero. For example, with the
        /// target at x=3, z=0, Width 1 and Height 1 and the dude at x=2, z=-0.5, only isLeft holds,
        /// so the direction is right. Walking along (1,0,0) gives a dot product of 1 and keeps
        /// right, while walking along (0,0,1) gives zero. dudeDirection is not normalized, so its
        /// length scales the test.
        /// </summary>
        private Vector3 GetDirection(Vector3 dudePosition, Vector3 dudeDirection, MovableObject target, bool ignoreForce = false) {
            bool isLeft = dudePosition.x < target.transform.position.x;
            bool isRight = dudePosition.x > target.transform.position.x + target.Width;
            bool isBack = dudePosition.z > target.transform.position.z;
            bool isForward = dudePosition.z < target.transform.position.z - target.Height;

            Vector3 dir = Vector3.zero;
            if (isLeft && !isBack && !isForward) {
                dir = Vector3.right;
            } else if (isRight && !isBack && !isForward) {
                dir = Vector3.left;
            } else if (isBack && !isLeft && !isRight) {
                dir = Vector3.back;
            } else if (isForward && !isLeft && !isRight) {
                dir = Vector3.forward;
            }

            return (Vector3.Dot(dir, dudeDirection) > 0.8f || ignoreForce) ? dir : VECTOR3_ZERO;
        }

        /// <summary>
        /// Parameters are ignored, so clicks and "update" calls alike trigger it whenever it is
        /// activated with objects nearby.
        /// </summary>
        public bool Triggered(params object[] triggerParameters) {
            return _state > State.None && _targets.Count > 0;
        }

        /// <summary>
        /// Returns true in every state past None, including Active, where it does nothing, so the
        /// handler never calls ShowCause for it.
        /// </summary>
        public bool Execute() {
            if (_state > State.None) {
                switch (_state) {
                    case State.Prepare:
                        Prepare();
                        break;
                    case State.Prepared:
                        Prepared();
                        break;
                }
                return true;
            }
            return false;
        }

        

        public void ShowCause() {
        }

        /// <summary>
        /// A target is searched for only while the mover is active and moving. The first listed
        /// object that yields a direction and accepts it via MayPush wins. The message is published
        /// on every call, with a flag telling whether a target was found.
        /// </summary>
        private void Prepare() {

            if (Owner.Mover != null && Owner.Mover.Active) {
                if (Owner.Mover.DeltaTransformed.sqrMagnitude > 0) {
                    _target = null;
                    foreach (MovableObject obj in _targets) {
                        Vector3 direction = GetDirection(Owner.ActualNavigationNode.Center, Owner.Mover.DeltaTransformed, obj);
                        if (direction.sqrMagnitude > 0 && obj.MayPush(direction)) {
                            _target = obj;
                            _direction = direction;
                            break;
                        }
                    }
                }
            }

            if (_target != null) {
                _state = State.Prepared;
                Owner.UnEquipSlot();
                Owner.SetVisualState("push");
            }
            _bus.Publish(new PreparePushMessage(this, _target, _target != null));
        }

        /// <summary>
        /// Walking on in a direction the target cannot be pushed drops back to Prepare and tells
        /// listeners the target is released.
        /// </summary>
        private void Prepared() {
            if (Owner != null && Owner.Mover != null && Owner.Mover.Active) {
                if (Owner.Mover.DeltaTransformed.sqrMagnitude > 0 && _target != null && !_target.MayPush(GetDirection(Owner.ActualNavigationNode.Center, Owner.Mover.DeltaTransformed, _target))) {
                    _state = State.Prepare;
                    _target = null;
                    _direction = VECTOR3_ZERO;
                    Owner.SetVisualState("default");
                    _bus.Publish(new PreparePushMessage(this, _target, false));
                }
            }
        }

        /// <summary>
        /// Runs only from Prepared. ignoreForce lets a confirm or D-pad press start the push
        /// without the dude moving. The current mover is stored before StopMovement so that
        /// CompletePush can reinstate it. Rotation is rounded to multiples of 90; for example, y =
        /// 87 gives RoundToInt(0.967) = 1, which becomes 90. nextCell is the object's cell before
        /// it moves, and the object is pushed along the direction stored during preparation.
        /// </summary>
        private void Push() {
            if (_state == State.Prepared && _target.MayPush(GetDirection(Owner.ActualNavigationNode.Center, Vector3.zero, _target, true))) {
                _state = State.Active;
                IDudeMover mover = Owner.Mover;
                Owner.StopMovement();
                Owner.SetMovementLock(MovementLockType.Animation);
                Owner.MoveToCell(Owner.ActualNavigationNode.Center.FromWorldCell());

                Owner.CurrentRotation = new Vector3(
                    Mathf.RoundToInt(Owner.CurrentRotation.x / 90.0f) * 90, Mathf.RoundToInt(Owner.CurrentRotation.y / 90.0f) * 90, Mathf.RoundToInt(Owner.CurrentRotation.z / 90.0f) * 90);
                Cell nextCell = _target.transform.position.FromWorldCell();
                Owner.PlaySpecialAnimation("default_push", (AnimationResult result) => {
                    CompletePush(mover, nextCell);
                });
                _target.Push(_direction, 0.88f);
            }

        }

        /// <summary>
        /// Returning to Prepared allows another push straight away. The push visual is dropped only
        /// if the object cannot be pushed again from the new position.
        /// </summary>
        private void CompletePush(IDudeMover mover, Cell nextCell) {
            _state = State.Prepared;
            Owner.UnSetMovementLock(MovementLockType.Animation);
            Owner.Mover = mover;
            Owner.MoveToCell(nextCell, false);
            if (_target != null && !_target.MayPush(GetDirection(Owner.ActualNavigationNode.Center, Vector3.zero, _target, true))) {
                Owner.SetVisualState("default");
            }
        }

        void OnConfirmPush(ConfirmPushMessage msg) {
            Push();
        }

        void OnDPadClickedMessage(DPadClickedMessage msg) {
            Push();
        }

        /// <summary>
        /// Triggered and Execute test state &gt; None, so None must stay the first member.
        /// </summary>
        enum State {
            None,
            Prepare,
            Preparing,
            Prepared,
            Active
        }
    }

    
}
