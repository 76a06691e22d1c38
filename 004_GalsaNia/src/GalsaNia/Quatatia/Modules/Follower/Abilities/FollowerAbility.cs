/*
 * Abstract base for follower abilities serialized with Newtonsoft. Each subclass fills in follower
 * data, reacts to the follower being selected, and adds its own backend parameters when
 * SelectFollowerCommand sends them.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    [System.Serializable]
    [JsonObject]
    public abstract class  FollowerAbility : IFollowerAbility
    {
        public abstract void ExtendData(VOFollower data);
        public abstract void FollowerSelected(VOFollower follower);
        public abstract void AddBackendParams(VOFollower follower, Dictionary<string, object> backendParams);
    }
}
