/*
 * Describes one pin request: its type, a base type that selects the prefab and base sprite, a
 * depth used for priority, lifetime, click behaviour, screen offsets and the owning provider.
 * IconName starts out equal to the pin type.
 */
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class PinConfig
    {
        public PinConfig(string pinType, PinBaseType pinBaseType = PinBaseType.Info, float lifeTime = float.PositiveInfinity)
        {
            PinType = pinType;
            IconName = pinType;
            this.PinBaseType = pinBaseType;
            LifeTime = lifeTime;
        }

        /// <summary>
        /// Within one sub type, PinUIRenderManager replaces the shown config with a new one only
        /// when the new depth is equal or higher.
        /// </summary>
        public int Depth = 1;
        /// <summary>
        /// PositiveInfinity means no time limit; any finite value sets the pop-in and pop-out
        /// timing in PinUIRenderManager.
        /// </summary>
        public float LifeTime = float.PositiveInfinity;
        public bool ShowOnScreen = true;
        public bool RemoveOnClick = true;

        public PinBaseType PinBaseType;

        /// <summary>
        /// Passed to EntityInfoComponent.DoKeepInBounds when the pin is shown.
        /// </summary>
        public bool ShowOffSceen;

        public string PinType;
        public string IconName;
        public IPinProvider PinProvider;
        public int OffsetX;
        public int OffsetY;
        public bool ShowInForeignPark;
        public object Data;
        public int NewIndicatorAmount;
        public PinSubType PinSubType;

        private string _clickSound = "pin_click";
        public string ClickSound
        {
            get
            {
                return _clickSound;
            }
            set
            {
                _clickSound = value;
            }
        }

        public PinLayerType Layer { get; set; }

        /// <summary>
        /// The copy takes the constructor values plus the listed fields only. Layer, offsets,
        /// ShowInForeignPark, NewIndicatorAmount, PinSubType and ClickSound go back to their
        /// defaults.
        /// </summary>
        public PinConfig GetCopy()
        {
            return new PinConfig(PinType, PinBaseType, LifeTime)
            {
                Depth = Depth,
                IconName = IconName,
                ShowOffSceen = ShowOffSceen,
                ShowOnScreen = ShowOnScreen,
                RemoveOnClick = RemoveOnClick,

                PinProvider = PinProvider,
                Data = Data
            };
        }
    }
}
