/*
 * Turns pointer input on a UI rectangle into a virtual stick and a tap handler. Pointer-down
 * events queue Touch records. Each Update removes released touches and treats short, unmoved
 * releases as clicks, which go to the dialogue view model or, through a physics raycast, to a
 * clickable scene object. Only the oldest remaining touch publishes started and used messages with
 * a shaped delta. Start must run before any pointer event, because it creates the touch list and
 * fetches the message bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Input.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RTRaycaster))]
public class DPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
	/// <summary>
	/// Dead-zone radius as a fraction of the saturation radius, not of the canvas.
	/// </summary>
	public float DeadZoneNormalized = 0.1f;
	/// <summary>
	/// Saturation radius as a fraction of the shorter canvas side; see SaturationMagnitude.
	/// </summary>
	public float SaturationNormalized = 0.1f;
	public float ClickTime = 1.5f;
	/// <summary>
	/// Window after a moved touch ends in which a nearby tap counts as a DPad click; it also delays
	/// the deferred ended message.
	/// </summary>
	public float MoveClickTime = 0.5f;
	/// <summary>
	/// These six weights form a 2×3 matrix used by GetDeltaTransformed; the defaults pass x and y
	/// through and leave z at zero.
	/// </summary>
	public float XXWeight = 1f;
	public float XYWeight = 0f;
	public float XZWeight = 0f;
	public float YXWeight = 0f;
	public float YYWeight = 1f;
	public float YZWeight = 0f;
	public Camera MainCamera;
    public GalsaNia.Quatatia.Modules.Dialogues.Scripts.DialogueViewModel DialogueVM;
    private float _canvasShortSize;
	private IMessageBus _messageBus;
	private LinkedList<Touch> _touches;
	private float _lastTouchEndedTime;
	private Vector2 _lastTouchPosition;
	/// <summary>
	/// Pending ended message without cooldown, published once the move-click window has passed.
	/// </summary>
	private DPadEndedMessage _endedMessage;

	private void Start() {
		RectTransform rectTransform = GetComponent<RectTransform>();
		_canvasShortSize = Math.Min(rectTransform.rect.width, rectTransform.rect.height);
		_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
		_touches = new LinkedList<Touch>();
	}

	private void Update() {
		LinkedListNode<Touch> node = _touches.First;
		bool anyTouch = node != null;
		// Taken before removals, so a tap released while another touch was down still counts as a
		// DPad click.
		bool multiTouch = _touches.Count > 1;
		while (node != null) {
			LinkedListNode<Touch> nextNode = node.Next;
			Touch touch = node.Value;
			if (touch.Ended) {
				if (touch.Moved) {
					_lastTouchEndedTime = Time.time;
					_lastTouchPosition = touch.DownPosition;
				}
				_touches.Remove(node);
				if (touch.Clicked) {
                    // Example with MoveClickTime 0.5 and saturation 100 px: a tap released 0.3 s
                    // after a stick release, within 100 px of that stick's start, becomes a DPad
                    // click instead of a scene click.
                    if (multiTouch || (Time.time - _lastTouchEndedTime <= MoveClickTime && (_lastTouchPosition - touch.DownPosition).sqrMagnitude <= SaturationMagnitude * SaturationMagnitude)) {
						_messageBus.Publish(new DPadClickedMessage(this));
						// Refreshing time and position lets quick repeated taps chain as DPad
						// clicks.
						_lastTouchEndedTime = Time.time;
						_lastTouchPosition = touch.DownPosition;
                        DialogueVM.DPadClicked();
					} else if (DialogueVM.DialogueActive) {
                        DialogueVM.DPadClicked();
                    } else {
						ClickToScene(touch.GetScreenPosition());
					}
				}
			}
			node = nextNode;
		}
		// Only the first touch drives the stick. Because _moved is set only in Publish, later
		// touches never count as moved.
		if (_touches.Count > 0) {
			_touches.First.Value.Publish();
		} else if (anyTouch) {
			// The ended message with cooldown goes out at once, and the one without cooldown waits
			// in _endedMessage.
			_endedMessage = new DPadEndedMessage(this, false);
			_messageBus.Publish(new DPadEndedMessage(this, true));
		}
		if (_endedMessage != null) {
			if (Time.time - _lastTouchEndedTime > MoveClickTime) {
				if (!_touches.Any(each => each.Moved && !each.Ended)) {
					_messageBus.Publish(_endedMessage);
					_endedMessage = null;
				}
			}
		}
	}

	private void ClickToScene(Vector2 screenPosition) {
		Ray ray = MainCamera.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		// Player layers are excluded, so taps reach objects behind the player.
		int layerMask = ~(1 << LayerMask.NameToLayer("PlayerCollision") | 1 << LayerMask.NameToLayer("Player"));
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
			return;
        }
        var cso = hit.collider.gameObject.GetComponentUpwards<IClickableSceneObject>();
        if (cso != null) {
            cso.OnClicked(hit.point, hit.normal);
        }
    }

    private class Touch {

		private readonly PointerEventData _eventData;
		private readonly Vector2 _startPosition;
		private DPadUsedMessage _message;
		private readonly DPad _dpad;
		private readonly float _startTime;
		private bool _ended;
		private float _endTime;
		private bool _moved;

		public Touch(PointerEventData eventData, DPad dpad) {
			_eventData = eventData;
			_dpad = dpad;
			_startPosition = _eventData.position;
			_startTime = Time.time;
			_ended = false;
		}

		public void OnPointerUp(PointerEventData data) {
			// Matching is by reference, so only the touch built from this event data object ends.
			if (data != _eventData) {
				return;
			}
			if (_message != null) {
				_message.End();
			}
			_ended = true;
			_endTime = Time.time;
		}

		public void Publish() {
			if (_message == null) {
				// Area receives the saturation radius in pixels.
				_dpad._messageBus.Publish(new DPadStartedMessage(this, _startPosition, _dpad.SaturationMagnitude));
				if (!IsDeadZone) {
					_message = new DPadUsedMessage(this, _startPosition);
					_dpad._messageBus.Publish(_message);
				}
			}
			// While the pointer stays inside the dead zone no used message exists, so nothing is
			// set.
			if (_message == null) {
				return;
			}
			Vector2 position;
			Vector2 delta = GetDelta(out position);
			if (delta != Vector2.zero) {
				_moved = true;
			}
			// The raw delta, the weighted 3D delta and the clamped offset are all updated on the
			// same message.
			_message.Set(delta, GetDeltaTransformed(delta), position);
		}

		public bool IsDeadZone {
			get {
				Vector2 position;
				return GetDelta(out position) == Vector2.zero;
			}
		}

		public bool Ended {
			get {
				return _ended;
			}
		}

		public Vector2 GetScreenPosition() {
			return _eventData.position;
		}

		private Vector2 GetDelta(out Vector2 absolute) {
			// Offset from the down point. Example: saturation 100 px and DeadZoneNormalized 0.1
			// give a 10 px dead zone.
			Vector2 position = _eventData.position - _startPosition;
			float saturationMagnitude = _dpad.SaturationMagnitude;
			float saturationMagnitude2 = saturationMagnitude * saturationMagnitude;
			float deadZone2 = saturationMagnitude2 * _dpad.DeadZoneNormalized * _dpad.DeadZoneNormalized;
			if (position.sqrMagnitude <= deadZone2) {
				absolute = Vector2.zero;
				return Vector3.zero;
			} else if (position.sqrMagnitude >= saturationMagnitude2) {
				// The offset is clamped to the saturation radius, and the delta becomes a unit
				// vector.
				absolute = position * saturationMagnitude / position.magnitude;
				return position.normalized;
			} else {
				// The factor before the product equals 1 for any DeadZoneNormalized below 1, so
				// map is |p|/s and the delta length is |p|²/s². With s=100 and |p|=50 the length
				// is 0.25, and it reaches 1 at the saturation edge to match the clamped branch.
				float map = Math.Max(0f, 1f / (1f - _dpad.DeadZoneNormalized) - _dpad.DeadZoneNormalized * (1f / (1f - _dpad.DeadZoneNormalized))) * (position.magnitude / saturationMagnitude);
				Vector2 delta = position * map / saturationMagnitude;
				absolute = position;
				return delta;
			}
		}

		private Vector3 GetDeltaTransformed(Vector2 localPosition) {
			return new Vector3(
				_dpad.XXWeight * localPosition.x + _dpad.YXWeight * localPosition.y,
				_dpad.XYWeight * localPosition.x + _dpad.YYWeight * localPosition.y,
				_dpad.XZWeight * localPosition.x + _dpad.YZWeight * localPosition.y
			);
		}

		public bool Clicked {
			get {
				// A click needs a release within ClickTime seconds and no movement out of the dead
				// zone.
				return !_moved && _ended && _endTime - _startTime <= _dpad.ClickTime;
			}
		}

		public bool Moved {
			get {
				return _moved;
			}
		}

		public Vector2 DownPosition {
			get {
				return _startPosition;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		_touches.AddLast(new Touch(eventData, this));
	}

	public void OnPointerUp(PointerEventData eventData) {
		foreach (Touch touch in _touches) {
			touch.OnPointerUp(eventData);
		}
	}

	/// <summary>
	/// While a placed object is moved, it follows the drag on the park as an item dragged from
	/// the inventory does.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		// Touches read their position from the stored event data, so a drag needs no handling here
		// beyond this forwarding.
		if (ServiceLocator.Instance.GetService<IInputManager>().GetCurrentInputMode() is IPlacementInputMode) {
			ServiceLocator.Instance.GetService<DragDropManager>().OnDrag(eventData);
		}
	}

	private float SaturationMagnitude {
		get {
			return _canvasShortSize * SaturationNormalized;
		}
	}
}

internal class DPadClickedMessage : MessageBase {

	public DPadClickedMessage(object sender) : base(sender)
	{
	}
}

internal class DPadEndedMessage : MessageBase {

	private readonly bool _cooldown;

	/// <summary>
	/// Cooldown is true for the immediate message and false for the deferred one.
	/// </summary>
	public DPadEndedMessage(object sender, bool cooldown) : base(sender) {
		_cooldown = cooldown;
	}

	public bool Cooldown {
		get {
			return _cooldown;
		}
	}
}

internal class DPadSceneClickedMessage : MessageBase {

	public DPadSceneClickedMessage(object sender, Ray ray) : base(sender)
	{
	}
}

internal class DPadStartedMessage : MessageBase {

	private readonly Vector2 _startPosition;
	private float _area;

	public DPadStartedMessage(object o, Vector2 startPosition, float area) : base(o) {
		_startPosition = startPosition;
		_area = area;
	}

	public Vector2 StartPosition {
		get {
			return _startPosition;
		}
	}

	public float Area {
		get {
			return _area;
		}
	}
}
