/*
 * Service that holds animation entities by id. On first initialization it loads every text asset
 * under the Resources folder "Imps" and parses each one as XML into a shared dictionary through
 * EntityParser. Lookups return null for unknown ids.
 */
using System.Collections.Generic;
using GalsaNia.Animations;
using UnityEngine;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Animation
{
    public class AnimationEntityDatabase : InitializableService, IAnimationEntityDatabase
    {
        Dictionary<string, Entity> entities = new Dictionary<string, Entity>();

        public AnimationEntityDatabase(IMessageBus bus) : base(bus) {}

        protected override void InitializeSelf()
        {
            if (IsInitialized)
                return;
            TextAsset[] assets = Resources.LoadAll<TextAsset>("Imps");
            foreach (TextAsset each in assets)
                ParseXML(each.text);
            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
            // Only the flag is reset; parsed entities stay in the dictionary.
            IsInitializedSelf = false;
        }
        #region IAnimationEntityDatabase

        public void ParseXML(string xml)
        {
            Entity entity;
            // EntityParser works on the dictionary by ref; the single parsed entity it outputs is
            // not used here.
            EntityParser.Parse(xml, ref entities, out entity);
        }

        public Entity GetEntityById(string id)
        {
            if (entities.ContainsKey(id))
                return entities[id];

            return null;
        }
        #endregion
    }
}
