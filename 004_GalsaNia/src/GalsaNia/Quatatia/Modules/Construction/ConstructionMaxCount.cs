/*
 * Serializable pair of an evolution level and a count; only EvoLevel has an explicit JSON name,
 * "evolevel", and Count maps by its property name.
 */
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Construction
{
    [JsonObject]
    [System.Serializable]
    public class ConstructionMaxCount
    {
        public ConstructionMaxCount()
        {
            
        }

        [JsonProperty("evolevel")]
        public int EvoLevel { get; set; }

        public int Count { get; set; }
    }
}
