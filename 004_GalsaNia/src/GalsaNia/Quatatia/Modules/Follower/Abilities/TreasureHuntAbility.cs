using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Follower.Behaviours;
using GalsaNia.Quatatia.Terrain.Navigation;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Follower.Commands;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    /// <summary>
    /// Follower Ability to start hunting for treasures.
    /// </summary>
    [System.Serializable]
    [JsonObject]
    public class TreasureHuntAbility : FollowerAbility
    {
        [JsonProperty("cooldown")]
        public int Cooldown {get; set;}
        [JsonProperty("loot_table_id")]
        public string LootTableId {get; set;}
        
        /// <summary>
        /// Called if the Players selects the follower.
        /// </summary>
        /// <param name="follower">The follower.</param>
        public override void FollowerSelected(VOFollower follower)
        {
            // Each selection restarts the cooldown, so the first dig can only happen once Cooldown
            // seconds have passed.
            follower.TreasureData.CompletionTime = EpochTime.FromDelta(Cooldown);
        }

        /// <summary>
        /// Called if anything has to be serialized as a backend param.
        /// </summary>
        /// <param name="follower">The follower.</param>
        /// <param name="backendParams">The backend parameters.</param>
        public override void AddBackendParams(VOFollower follower, Dictionary<string, object> backendParams)
        {
        }

        /// <summary>
        /// Extends the data.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void ExtendData(VOFollower data)
        {
            // Existing treasure data is kept, so a cooldown that is already running survives later
            // calls.
            if (data.TreasureData != null)
            {
                return;
            }
            // A null completion time means no cooldown has been set until the follower is
            // selected.
            data.TreasureData = new VOTreasureHuntData
            {
                LootTableId = LootTableId,
                CompletionTime = null
            };
        }
    }
}
