/*
 * Published by EnergyEntityModule when an energy check fails. EnergyBar plays its no-energy effect
 * and EntityHitNotEnoughEnergyCondition counts it.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public class EntityHitWithoutEnergyMessage : MessageBase
    {
        public EntityHitWithoutEnergyMessage(object sender, GameEntity entity) : base(sender)
        {
            Entity = entity;
        }

        public GameEntity Entity { get; private set; }
    }
}
