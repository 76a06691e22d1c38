/*
 * Sequencer step that ends a fight: it runs CombatFinishedCommand with the encountered enemy, the
 * player-faction combatants, the inventory slot changes and the energy used. It then removes every
 * combatant entity and completes at once.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Combat.Commands;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Sequencer.States;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.SequencerStates
{
    public class SequencerStateFinishCombat : AbstractSequencerState
    {
        private EnemyDataProvider _encounteredEnemy;
        private IEnumerable<GameEntity> _combatants;
        private IEnumerable<InventorySlotUpdateData> _updatedSlots;
        private int _consumedEnergy;

        public SequencerStateFinishCombat(EnemyDataProvider encounteredEnemy, IEnumerable<GameEntity> combatants, IEnumerable<InventorySlotUpdateData> updatedSlots, int consumedEnergy) : base()
        {
            _encounteredEnemy = encounteredEnemy;
            _combatants = combatants;
            _updatedSlots = updatedSlots;
            _consumedEnergy = consumedEnergy;
        }

        public override void DeInit()
        {
        }

        public override void Init()
        {
        }

        private void FadeFinished()
        {
            
        }

        public override void Process()
        {
            // Only Player-faction combatants are passed on. The LINQ filter is deferred, so it is
            // evaluated when the command enumerates it, before the removal below.
            var command = new CombatFinishedCommand(_encounteredEnemy, _combatants.Select(e => e.GetModule<ICombatant>()).Where(c => c.Data.Faction == CombatFaction.Player), _updatedSlots, _consumedEnergy);
            command.Execute();

            // Uses the first combatant's entity manager for all of them, so the combatants must
            // not be empty or First throws.
            var entityManager = _combatants.First().EntityManager;
            entityManager.RemoveEntities(_combatants);
            Done();
        }
    }
}
