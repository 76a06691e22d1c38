/*
 * Trigger condition that adds one to Progress for each EntityHitWithoutEnergyMessage, while
 * CalcProgress always returns 0.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Energy;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class EntityHitNotEnoughEnergyCondition : VOCondition
    {
        protected override void Init()
        {
            // The subscription is handed to the base Subscribe helper.
            Subscribe(_bus.Subscribe<EntityHitWithoutEnergyMessage>(OnEntityHit));
        }

        private void OnEntityHit(EntityHitWithoutEnergyMessage msg)
        {
            Progress += 1;
        }

        protected override int CalcProgress()
        {
            return 0;
        }
    }
}
