/*
 * Bus message carrying the energy record after a change; EnergyManager passes its live
 * VOUserEnergy, not a copy.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public class EnergyChangedMessage : MessageBase
    {
        public EnergyChangedMessage(object sender, IEnergy energyData) : base(sender)
        {
            NewEnergy = energyData;
        }

        public IEnergy NewEnergy { get; private set; }
    }
}
