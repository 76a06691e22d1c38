/*
 * Saved state of one upgrade on a building. The id and completion time map to JSON fields,
 * `Finished` marks completion, and `UpgradeModule` links `Template` by id.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
	public class VOUpgrade
	{
		public VOUpgrade ()
		{
		}
        [JsonProperty("upgrade_id")]
        public string UpgradeId { get; set; }
        [JsonProperty("completion_time")]
        public EpochTime CompletionTime { get; set; }

		public bool Finished{ get; set; }
		
		public VOUpgradeTemplate Template{ get; set; }

	}
}
