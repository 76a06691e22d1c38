/*
 * A Toggle that plays a named sound through the service locator's sound manager on every click,
 * and greys its icon while disabled. When Animations has a non-null first entry, the real click is
 * deferred: the event data is stored, every animation is played, and a coroutine waits for the
 * first one to stop. OnButtonAnimFinished then forwards the stored event to the base Toggle and
 * hides the tooltip.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.ToolTips;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    public class StandardToggle : Toggle
    {
        public string Sound = "button";

        public List<Animation> Animations;

        public Graphic Icon;

        public Color DisabledIconColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        /// <summary>
        /// The icon's own color, read the first time a state transition runs, before any
        /// recolouring, so that leaving Disabled can restore it.
        /// </summary>
        private Color _graphicColor;

        private PointerEventData _eventData;

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
            if (Icon != null)
            {
                if (_graphicColor == default(Color))
                {
                    _graphicColor = Icon.color;
                }
                switch (state)
                {
                    case SelectionState.Disabled:
                        Icon.color = DisabledIconColor;
                        break;
                    default:
                        Icon.color = _graphicColor;
                        break;
                }
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            ISoundManager service = serviceLocator.GetService<ISoundManager>();
            service.PlaySound(Sound, null, false);
            // Only the first entry is tested, so a list whose first element is null takes the
            // immediate-click branch even if later entries are set.
            if (Animations != null && Animations.FirstOrDefault() != null)
            {
                _eventData = eventData;
                Animations.ForEach(delegate (Animation a)
                {
                    if (a != null)
                    {
                        a.Play();
                    }
                });
                StartCoroutine(WaitForAnim());
            }
            else
            {
                base.OnPointerClick(eventData);
                ToolTipManager.Instance.HideToolTip();
            }
        }

        private IEnumerator WaitForAnim()
        {
            // Only the first animation is awaited; the others may still be running when the click
            // goes through.
            Animation anim = Animations.First();
            while (anim.isPlaying)
            {
                yield return null;
            }
            OnButtonAnimFinished();
        }

        public void OnButtonAnimFinished()
        {
            // _eventData is cleared after forwarding, so only the first call after a deferred
            // click toggles; any later call does nothing.
            if (_eventData != null)
            {
                base.OnPointerClick(_eventData);
                ToolTipManager.Instance.HideToolTip();
            }
            _eventData = null;
        }
    }
}
