/*
 * Rewards mapped from an enemy's victory_info JSON object: experience, a granted_default amount
 * and a list of bonus products.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Enemies.Park
{
    public class VOVictoryInfo
    {
        public VOVictoryInfo()
        {
        }

        [JsonProperty("granted_xp")]
        public int GrantedXp { get; set; }

        [JsonProperty("granted_default")]
        public int GrantedDefault { get; set; }

        [JsonProperty("granted_products")]
        public VOBonusProduct[] GrantedProducts { get; set; }
    }
}
