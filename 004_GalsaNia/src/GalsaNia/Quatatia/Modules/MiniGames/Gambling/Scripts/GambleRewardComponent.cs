/*
 * Shows a price pin over each reward in a gamble scene. Awake gathers every GambleRewardAnchor
 * below this object, inactive ones included. On first use of a reward type, ShowRewards creates
 * one PinConfig for it, bound to the first anchor of that type, and reuses it afterwards,
 * refreshing only its data before publishing a show message. HideRewards publishes a hide message
 * for every config created so far.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling.Scripts
{
    public class GambleRewardComponent : MonoBehaviour
    {
        private GambleRewardAnchor[] initializedRewards;
        private Dictionary<GambleRewardType, PinConfig> _configs;
        private IMessageBus _bus;

        public List<GameObjectGameObjectPair> AnchorsToSelectors; 

        /// <summary>
        /// Resolved from the service locator on first use and kept from then on.
        /// </summary>
        private IMessageBus bus
        {
            get
            {
                if (_bus == null)
                {
                    _bus = ServiceLocator.Instance.GetService<IMessageBus>();
                }
                return _bus;
            }
        }				

        public void Awake()
        {
            initializedRewards = gameObject.GetComponentsInChildren<GambleRewardAnchor>(true);
            _configs = new Dictionary<GambleRewardType, PinConfig>();
        }

        public void OnDestroy()
        {
            initializedRewards = new GambleRewardAnchor[] {};
            AnchorsToSelectors.Clear();
        }

        public void ShowRewards(Dictionary<GambleRewardType, GambleReward> rewards)
        {
            foreach (KeyValuePair<GambleRewardType, GambleReward> kvp in rewards)
            {
                PinConfig config;
                if (!_configs.TryGetValue(kvp.Key, out config))
                {
                    config = new PinConfig("Gamble_Reward_" + kvp.Key, PinBaseType.Price, float.PositiveInfinity);
                    // If no anchor has this type, the provider stays null.
                    config.PinProvider = initializedRewards.Where(each => each.Type == kvp.Key).FirstOrDefault();
                    config.RemoveOnClick = false;
                    config.Layer = PinLayerType.alwaysVisible;

                    _configs.Add(kvp.Key, config);
                }
                // Updated on every call, so a reused config shows the latest reward.
                config.Data = kvp.Value.AsPrice;


                ShowPinMessage msg = new ShowPinMessage(this, config);

                bus.Publish(msg);
            }
        }

        public void HideRewards()
        {
            // Covers every type ever shown, not only those passed to the last ShowRewards call.
            foreach (PinConfig each in _configs.Values)
            {
                bus.Publish(new HidePinMessage(this, each));
            }
        }
    }
}
