/*
 * Restores the player's energy after a combat is cancelled. ExecuteCommand reads the energy saved
 * under the player_combat_energy PlayerPrefs key, which combatant energy changes write. It applies
 * that energy through the energy manager and then deletes the key. AddTransferData sends the value
 * held in _energy, so it carries the restored amount only after ExecuteCommand has run.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Commands
{
    public class CombatCanceledCommand : AbstractCommand
    {
        private float _energy;

        public CombatCanceledCommand()
        {
            
        }

        public override string CommandName
        {
            get { return "combatCanceled"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("player_energy", _energy);
        }

        protected override void ExecuteCommand()
        {
            // PlayerPrefs.GetFloat returns 0 when the key is absent, so cancelling with nothing
            // saved sets the energy to zero.
            _energy = PlayerPrefs.GetFloat("player_combat_energy");
            ServiceLocator.Instance.GetService<IEnergyManager>().SetEnergy(_energy);
            PlayerPrefs.DeleteKey("player_combat_energy");
        }
    }
}
