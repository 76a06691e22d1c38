/*
 * Pin that shows a progress bar fed by an IPinProgressProvider passed in Config.Data. Init reads
 * the animation flag and the maximum and current amounts. Update copies the current amount
 * whenever it differs. FinishEffect is active exactly when the current amount equals the maximum.
 */
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class ProgressPin : Pin
    {
        public ProgressBar ProgressBar;
        public GameObject FinishEffect;
        private IPinProgressProvider _progressProvider;

        public override void Init()
        {
            base.Init();

            // Config.Data must implement IPinProgressProvider here. Update reads this field, so
            // Init has to run first, as PinUIRenderManager ensures before activating the pin.
            _progressProvider = (IPinProgressProvider)Config.Data;

            ProgressBar.Animate = _progressProvider.AnimateProgress;
            // The maximum is read only here; later changes to it are not picked up by Update.
            ProgressBar.MaxAmount = _progressProvider.MaxProgressAmount;
            ProgressBar.CurrentAmount = _progressProvider.CurrentProgressAmount;

            UpdateEffect();
        }

        private void Update()
        {
            if (ProgressBar.CurrentAmount != _progressProvider.CurrentProgressAmount)
            {
                ProgressBar.CurrentAmount = _progressProvider.CurrentProgressAmount;

                UpdateEffect();
            }
        }

        private void UpdateEffect()
        {
            if (_progressProvider.CurrentProgressAmount == _progressProvider.MaxProgressAmount)
            {
                FinishEffect.SetActive(true);
            }
            else
            {
                FinishEffect.SetActive(false);
            }
        }
    }
}
