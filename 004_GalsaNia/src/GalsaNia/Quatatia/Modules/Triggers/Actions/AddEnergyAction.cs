/*
 * Trigger action that adds a fixed amount of energy, read from the JSON value key. It plays a
 * collect effect that flies a bolt icon from the player's screen position to the energy bar icon.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [System.Serializable]
    public class AddEnergyAction : VOAction
    {
        [JsonProperty("value")] public int EnergyGain;


        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            var sourceCell = PlayerModule.Instance.Owner.Spatial.Cell;
            UnityEngine.Vector2 sourcePos = WorldGUIUtils.World2UIPosition(CellExtensions.ToWorldPos(sourceCell),"UI_Ingame");
            // Relies on EnergyBar.Instance, which is set in EnergyBar.Awake.
            UnityEngine.Vector3 destinationPos = EnergyBar.Instance.ENERGY_DROP_LOCATION;

            MoveSpriteVisualEffect effect = new CollectEffect(IconUtils.GetIcon("blue_bolt_small"), sourcePos, destinationPos, EnergyGain);

            var messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
            messageBus.Publish(new EffectMessage(this, effect));

            // AddEnergy clamps at the maximum, so part of the gain is dropped when energy is
            // nearly full.
            ServiceLocator.Instance.GetService<IEnergyManager>().AddEnergy(EnergyGain);
        }

        public override bool MayExecute(out string reason)
        {
            // The reason key is set even when execution is allowed; execution is allowed only
            // while energy is below the maximum.
            reason = "add_energy_action_reason";
            var playerEnergy = ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData;

            return playerEnergy.CurrentEnergy < playerEnergy.MaxEnergy;
        }

    }
}
