/*
 * Shows a randomly chosen localised loading tip. The object starts inactive and subscribes to the
 * localisation-loaded message in Awake. When that message arrives, it becomes active and fills in
 * the title and a tip text. SetTip does nothing before then, since the texts would not be
 * available.
 */
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Tips.Messages;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
    public class LoadingScreenTips : MonoBehaviour
    {
        public Text TipLabel;
        public Text TipTitle;

        bool _initialized;

        void Awake()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<LocaLoadedMessage>(OnLocaLoaded);
            gameObject.SetActive(false); // dynamic watchers are not alive aswell
        }

        private void OnLocaLoaded(LocaLoadedMessage obj)
        {
            gameObject.SetActive(true); // re enable watchers.
            _initialized = true;
            SetTip();
        }

        public void SetTip()
        {
            if (_initialized)
            {
                // Random.Range with integers excludes the upper bound, so this picks 1 to 8.
                int tipNumber = Random.Range(1,9);
                // "D3" pads to three digits, giving keys from loading_tip_001 to loading_tip_008.
                string tipToShow = "loading_tip_" + tipNumber.ToString("D3");
                TipTitle.text = Loca.Get("loading_tip_title");
                TipLabel.text = Loca.Get(tipToShow);
            }
        }
    }
}
