/*
 * Base component for one on-screen pin. PinUIRenderManager fills in Config, PinType, LifeTime and
 * Clicked, calls Init, and then activates the object. OnClick plays the configured click sound and
 * then hands the pin to the Clicked callback, if one is set.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class Pin : MonoBehaviour
    {
        public Image BaseImage;
        public Image IconImage;
        public BadgeNumber BadgeNumber;
        public float LifeTime;
        public bool RemoveOnClick;

        private readonly List<RaycastResult> _raycastResults = new List<RaycastResult>();

        public string PinType { get; set; }
        public PinConfig Config { get; set; }

        /// <summary>
        /// Called after Config is assigned and before the pin is activated, so subclasses can read
        /// Config.Data here.
        /// </summary>
        public virtual void Init()
        {

        }

        public void OnClick()
        {
            var soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
            soundManager.PlaySound(Config.ClickSound);

            if (Clicked != null)
            {
                Clicked(this);
            }
        }

        /// <summary>
        /// PinUIRenderManager sets this to its OnPinClicked handler, which returns true only when
        /// one of its providers owns this pin.
        /// </summary>
        public Func<Pin, bool> Clicked;
    }
}
