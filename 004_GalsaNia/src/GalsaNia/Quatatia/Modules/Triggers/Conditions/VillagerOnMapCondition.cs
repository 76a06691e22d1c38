/*
 * Completes once a villager with template id villager_id is on the map. CalcProgress returns 1 or
 * 0 from a scan of villager entities, and OnEntitiesAdded raises Progress as soon as a matching
 * villager is added. Init has to run first, because it fetches the instance manager that
 * CalcProgress reads.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class VillagerOnMapCondition : VOCondition
	{
		private IInstanceManager _instanceManager;

		[ExcelField("villagers", "identifier")]
		[TypeConverter(typeof(ExcelFieldConverter))]
		public string villager_id { get; set; }

		protected override int CalcProgress()
		{
			bool found = false;

		    // check current instance first, because we should not finish condition if the villager is already on main even when we are in the daily instance
            if (_instanceManager.Current.IsDaily)
            {
                found = CheckEntities(_instanceManager.Current);
            }

            // The main instance is scanned whenever the current instance is not daily or holds no
            // match. Outside daily instances, only the main instance is checked.
            if (!found)
            {
                found = CheckEntities(_instanceManager.Main);
            }

            return found ? 1 : 0;
        }

        private bool CheckEntities(Instance instance)
        {
            var entities = instance.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
            return CheckEntities(entities);
        }

        private bool CheckEntities(IEnumerable<GameEntity> entities)
        {
            return entities.Any((e) => e.HasModule<VillagerDataProvider>() && e.GetModule<VillagerDataProvider>().Template.Id == villager_id);
        }

        protected override void Init()
		{
			_instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			Subscribe(_bus.Subscribe<EntitiesAddedMessage>(OnEntitiesAdded));
		}

		private void OnEntitiesAdded(EntitiesAddedMessage msg)
		{
			// Progress is only raised while it is still zero or below, so repeated additions of
			// the villager do not push it past one step.
			if (Progress <= 0 && msg.Entities != null && CheckEntities(msg.Entities))
			{
				Progress++;
			}
		}
	}
}
