/*
 * Newtonsoft converter that builds IFollowerAbility objects by reading the JSON "type" field as a
 * class name in this namespace; for example, "TreasureHuntAbility" becomes
 * GalsaNia.Quatatia.Modules.Follower.Abilities.TreasureHuntAbility.
 */
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;
using System;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    class IFollowerAbilityConverter : JsonCreationConverter<IFollowerAbility>
    {
        protected override IFollowerAbility Create(Type objectType, JObject jObject)
        {
            Type type = Type.GetType(typeof(IFollowerAbility).Namespace.ToString() + "." + jObject["type"]);
            // A name that Type.GetType can't resolve raises NotImplementedException, and
            // CreateInstance needs a public parameterless constructor.
            if (type == null)
                throw new NotImplementedException(typeof(IFollowerAbility).Namespace.ToString() + "." + jObject["type"].ToString() + " is not implemented");
            return (IFollowerAbility)System.Activator.CreateInstance(type);
        }
    }
}
