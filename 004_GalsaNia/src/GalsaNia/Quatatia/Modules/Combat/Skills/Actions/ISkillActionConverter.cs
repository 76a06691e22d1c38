/*
 * Turns skill action JSON into the concrete action class named by its "type" field, which
 * VOSkillAction writes as the class's short name.
 */
using System;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    class ISkillActionConverter : JsonCreationConverter<ISkillAction>
    {
        protected override ISkillAction Create(Type objectType, JObject jObject)
        {
            // A missing "type" fails here. A name that matches no class in this namespace gives
            // null, and CreateInstance then throws.
            var itemTargetType = System.Type.GetType("GalsaNia.Quatatia.Modules.Combat.Skills.Actions." + jObject["type"].ToString());
            return (ISkillAction)Activator.CreateInstance(itemTargetType);
        }
    }
}
