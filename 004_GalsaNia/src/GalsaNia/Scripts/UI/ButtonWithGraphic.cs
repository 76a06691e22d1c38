/*
 * A Button that also updates a separate graphic on state changes, plays a sound on click, and can
 * delay the click until a set of animations has played. When the first entry in Animations is set,
 * the click event is stored, the animations play, and a coroutine waits for the first one before
 * the base click and tooltip hiding run. A separate onPress event fires on left-button pointer
 * down instead of on release.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Sound.Scripts;


namespace GalsaNia.Scripts.UI
{
    public class ButtonWithGraphic : Button
    {
        public Image ButtonGraphic;
        public Sprite DisabledSprite;
        /// <summary>
        /// Half-grey tint used on ButtonGraphic when disabled and no DisabledSprite is set.
        /// </summary>
        public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        /// <summary>
        /// Name passed to the sound manager on every click.
        /// </summary>
        public string Sound = "button";
        public List<Animation> Animations;


        /// <summary>
        /// The graphic's sprite and colour recorded on the first state change, used to restore them
        /// after the disabled state.
        /// </summary>
        private Sprite _activeSprite;
        private Color _graphicColor;
        private PointerEventData _eventData;

        /// <summary>
        /// Selectable components also run in the editor, so the sprite state is only changed in
        /// play mode and the saved settings are not rewritten.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (Application.isPlaying)
            {

                // Uses the normal sprite as the highlighted sprite, so hovering does not swap the
                // image. The disabled and pressed sprites are kept.
                spriteState = new SpriteState()
                {
                    disabledSprite = spriteState.disabledSprite,
                    highlightedSprite = image.sprite,
                    pressedSprite = spriteState.pressedSprite
                };
            }
        }
        /// <summary>
        /// Runs the base transition on the button's own image, then switches ButtonGraphic between
        /// its disabled look and its original look.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            if (ButtonGraphic != null)
            {
                // Recorded lazily here rather than in Awake, so the values are whatever the
                // graphic shows at its first transition.
                if (_activeSprite == null)
                {
                    _activeSprite = ButtonGraphic.sprite;
                }

                // An unset Color equals default (all components 0), which is how this line detects
                // that no colour has been recorded yet.
                if (_graphicColor == default(Color))
                {
                    _graphicColor = ButtonGraphic.color;
                }

                // Make our Sprite change based on the state
                switch (state)
                {
                    // A DisabledSprite swaps the sprite; without one, the graphic is tinted with
                    // DisabledColor instead.
                    case SelectionState.Disabled:
                        if (DisabledSprite != null)
                        {
                            ButtonGraphic.sprite = DisabledSprite;
                        }

                        else
                        {
                            ButtonGraphic.color = DisabledColor;
                        }
                        break;

                    // Undoes whichever change the disabled branch made, using the same
                    // DisabledSprite test to choose between sprite and colour.
                    default:
                        if (DisabledSprite != null)
                        {
                            ButtonGraphic.sprite = _activeSprite;
                        }

                        else
                        {
                            ButtonGraphic.color = _graphicColor;
                        }

                        break;
                }
            }
        }


        /// <summary>
        /// The sound plays on every click this handler receives, before the base click handling
        /// runs.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(Sound);

            // Only the first entry decides whether to wait. Later null entries are skipped by the
            // ForEach.
            if (Animations != null && Animations.FirstOrDefault() != null)
            {
                _eventData = eventData;

                Animations.ForEach(a =>
                {
                    if (a != null)
                        a.Play();
                });

                StartCoroutine(WaitForAnim());
            }
            else
            {
                base.OnPointerClick(eventData);
                ToolTipManager.Instance.HideToolTip();
            }

        }

        /// <summary>
        /// Waits on the first animation only. A looping clip ends the wait at once, so the click
        /// fires without delay.
        /// </summary>
        private IEnumerator WaitForAnim()
        {
            var anim = Animations.First();

            // Checked before yielding, so an animation that already stopped releases the click in
            // the same frame.
            while (anim.isPlaying && anim.clip.wrapMode != WrapMode.Loop)
            {
                yield return null;
            }

            OnButtonAnimFinished();
        }

        /// <summary>
        /// Public, so it can also be triggered from outside. The null check and the reset below
        /// make the stored click fire at most once per wait.
        /// </summary>
        public void OnButtonAnimFinished()
        {
            if(_eventData != null)
            {
                base.OnPointerClick(_eventData);
                ToolTipManager.Instance.HideToolTip();
            }

            _eventData = null;
        }

        [System.Serializable]
        public class ButtonPressEvent : UnityEvent { }

        /// <summary>
        /// Keeps event listeners saved under the field's former name "onPress".
        /// </summary>
        [FormerlySerializedAsAttribute("onPress")]
        [SerializeField]
        private ButtonPressEvent _onPress = new ButtonPressEvent();

        /// <summary>
        /// Pointer-down reaches the base handling for every button, but onPress reacts only to the
        /// left button.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Press();
        }

        /// <summary>
        /// Inactive or non-interactable buttons do not raise onPress.
        /// </summary>
        private void Press()
        {
            if (!IsActive() || !IsInteractable())
                return;


            _onPress.Invoke();
        }

        public ButtonPressEvent onPress
        {
            get { return _onPress; }
            set { _onPress = value; }
        }

    }
}
