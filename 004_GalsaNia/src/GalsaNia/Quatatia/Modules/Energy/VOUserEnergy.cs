/*
 * The user's energy record from JSON; current energy is fractional while the maximum is a whole
 * number.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Energy
{
    public class VOUserEnergy : IEnergy
    {
        public VOUserEnergy(){}

        [JsonProperty("current_energy")]
        public float CurrentEnergy { get ; set; }

        [JsonProperty("max_energy")]
        public int MaxEnergy { get ; set; }

    }
}
