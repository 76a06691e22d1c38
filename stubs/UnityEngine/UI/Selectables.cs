// Stands in for the Unity engine: UI controls (Selectable, Button, Toggle, InputField, Slider, Scrollbar, ScrollRect) holding their values and calling their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    /// <summary>
    /// A control that can be interactable; its state (normal, highlighted, pressed, disabled)
    /// follows the pointer events it is sent and goes to DoStateTransition.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
        public enum Transition { ColorTint = 1, SpriteSwap }

        private bool _interactable = true;
        private bool _pointerInside, _pointerDown;

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                OnSetProperty();
            }
        }

        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public SpriteState spriteState { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (_pointerDown) return SelectionState.Pressed;
                return _pointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>Interactable itself and no parent CanvasGroup forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
                if (group != null && group.ignoreParentGroups) break;
            }
            return true;
        }

        /// <summary>
        /// Unity's Selectable also clears its pointer state when enabled and disabled; this stub
        /// has no OnDisable, so _pointerDown and _pointerInside carry over a disable and re-enable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(currentSelectionState, true);
        }

        private void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

        /// <summary>Nothing to draw; subclasses react to the state.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        /// <summary>
        /// This only sets the pressed flag. Unity's Selectable also makes this object the event
        /// system's selected object when it is interactable.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _pointerDown = true;
            OnSetProperty();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _pointerDown = false;
            OnSetProperty();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            _pointerInside = true;
            OnSetProperty();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            _pointerInside = false;
            OnSetProperty();
        }
    }

    /// <summary>A left click or a submit on an active, interactable button calls onClick.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        private void Press()
        {
            if (IsActive() && IsInteractable()) _onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }

        /// <summary>
        /// This only calls Press. Unity's Button then also shows the pressed state briefly before
        /// fading back.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    /// <summary>Switches on a click or submit; in a group, turning one on turns the others off.</summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.UnregisterToggle(this);
                _group = value;
                if (_group != null && IsActive()) _group.RegisterToggle(this);
                if (_group != null && _isOn && IsActive()) _group.NotifyToggleOn(this);
            }
        }

        /// <summary>In a group that may not be all off, the last toggle on stays on; a change calls onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (_group != null && IsActive() && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
                // When the group forces the toggle back on, this stub skips onValueChanged.
                // Unity's Toggle still calls it, with true.
                if (_isOn == value) onValueChanged.Invoke(_isOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_group != null) _group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (_group != null) _group.UnregisterToggle(this);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

        /// <summary>Turns off every other toggle of the group.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            // There is no check that toggle is in this group. Unity's ToggleGroup throws an
            // ArgumentException for a toggle that is not in it.
            foreach (var t in _toggles.ToList())
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() { return _toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return _toggles.Where(t => t.isOn); }
    }

    /// <summary>
    /// Typing needs a keyboard, so the text changes only when the game sets it; a change shows in
    /// the text component and raises onValueChanged.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string _text = string.Empty;

        public Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                // This stores the text as given. Unity's InputField strips null characters, and in
                // single-line mode it also strips line breaks and tabs.
                if (_text == (value ?? string.Empty)) return;
                _text = value ?? string.Empty;
                if (textComponent != null) textComponent.text = _text;
                onValueChanged.Invoke(_text);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _value, _minValue, _maxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return _minValue; } set { _minValue = value; this.value = _value; } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }

        /// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float _value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>Clamped to 0..1; onValueChanged is called when it changes.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// This keeps any value as set. Unity's Scrollbar clamps size to 0..1.
        /// </summary>
        public float size { get; set; }
    }

    /// <summary>There is no dragging without input; nothing of it but its place is used.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour { }
}
