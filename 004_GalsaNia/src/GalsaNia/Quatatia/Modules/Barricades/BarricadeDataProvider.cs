/*
 * Gives other entity modules a barricade's lock state, unlock price and shadow state. Locked reads
 * and writes the backing VOBarricade, and the price comes from the template. PlayEffect publishes
 * a RepairSmoke particle effect at the entity's centre cell.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Unlock;
using GalsaNia.WonderlandEditor;
using GalsaNia.Quatatia.Modules.Effects;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Barricades
{
	public class BarricadeDataProvider : ParkObjectDataProvider<VOBarricadeTemplate, VOBarricade>, IShadowInfluenced, IUnlockable
	{
        private IExtensionManager _extensions;
		private IMessageBus _bus;

		public BarricadeDataProvider(GameEntity owner, VOBarricadeTemplate template, VOBarricade data, IBatchManager batchManager, IMessageBus bus, IExtensionManager extensions) : base(owner, template, data, GameEntityTypeStone.BARRICADES, batchManager)
        {
            _extensions = extensions;
			_bus = bus;
        }

		public bool Locked
		{
			get{ return data.Locked; }
			set{ data.Locked = value; }
		}

		public IBasePrice UnlockPrice
		{
			get{ return template.UnlockPrice; }
		}

		public void PlayEffect()
		{
			// The scale is Vector3.one, and the position is recomputed from the spatial centre
			// cell on each call.
			_bus.Publish(new EffectMessage(this, new ParticleVisualEffect(Owner.Spatial.CenterCell.ToWorldPos(), Vector3.one, "RepairSmoke")));
		}

		public bool InShadows
        {
            get
            {
                // The barricade is in shadow as soon as one listed extension id is missing from
                // the user's extensions. An empty list, or a list whose ids are all owned, leaves
                // it out of shadow.
                foreach (var id in data.extension_ids)
                {
                    if (!_extensions.HasUserExtension(id))
                        return true;
                }
                return false;

            }
        }
	}
}
