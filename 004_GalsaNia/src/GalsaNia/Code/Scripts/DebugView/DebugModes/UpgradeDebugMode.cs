/*
 * Quick-play panel that lists the building modules of the current instance and offers a button for
 * each upgrade stage beyond the building's current stage. Pressing a button wraps an
 * UnlockUpgradeVariation for that building and upgrade id in a DebugCommand and executes it at
 * once.
 */
using System.Collections.Generic;
using GalsaNia.Code.Scripts.DebugView;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class UpgradeDebugMode : AbstractListDebugMode<BuildingDataProvider>
	{
		public UpgradeDebugMode()
		{
		}

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.QuickPlay; }
		}

		public override string Name
		{
			get { return "Upgrades"; }
		}

		public override string Description
		{
			get { return "Allows you to easily unlock upgrades"; }
		}

		List<string> _toUnlock = new List<string>();

		private EnsuredService<IInstanceManager> _instanceManager = new EnsuredService<IInstanceManager>();
		private EnsuredService<IFactoryManager> _factory = new EnsuredService<IFactoryManager>();

		protected override void Draw(BuildingDataProvider t)
		{
			GUILayout.Label(t.Template.Id.ToString(), DebugView.LABEL_STYLE);

			if (t.Template.upgrades != null)
			{
				foreach (VOUpgradeTemplate upgrade in t.Template.upgrades)
				{
					// Only stages strictly greater than the current stage get a button: with
					// UpgradeStage 1 and upgrades at stages 1, 2 and 3, buttons appear for 2 and
					// 3. The && short-circuits, so no button is drawn for lower stages.
					if (upgrade.Stage > t.UpgradeStage && GUILayout.Button("Unlock:" + upgrade.Id, DebugView.BUTTON_STYLE))
					{
						DebugCommand c = new DebugCommand(new UnlockUpgradeVariation(t, upgrade.Id));
						c.Execute();
					}
				}
			}
		}

		protected override bool Filter(BuildingDataProvider filterObj)
		{
			return filterObj.Template.Id.ToString().Contains(_filter);
		}

		protected override void UpdateList()
		{
			List<BuildingDataProvider> dataProviders = new List<BuildingDataProvider>();

			if (_instanceManager.Ensured)
			{
				IEnumerable<GalsaNia.Core.Game.Entities.GameEntity> buildings = _instanceManager.Service.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
				foreach (GalsaNia.Core.Game.Entities.GameEntity entity in buildings)
				{
					// Each building entity contributes its BuildingDataProvider module, in the
					// order the entity manager enumerates them.
					dataProviders.Add(entity.GetModule<BuildingDataProvider>());
				}
			}
			// The list is replaced on every update and stays empty while the instance manager is
			// unavailable.
			this._myList = dataProviders;
		}

		public override void PrintStaticContent()
		{
			base.PrintStaticContent();
		}
	}
}
