/*
 * Opens one villager's context menu, finding the villager by template id in the current instance.
 * It publishes a ShowContextMenuMessage on the message bus carrying that villager's own menu and
 * owner. The config's OnClosed callback points back at this action, which then tells each
 * context-menu visibility handler module on the villager that the menu closed.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class OpenVillagerContextMenuAction : VOAction
	{
        [TypeConverter(typeof(ExcelFieldConverter))]
		[JsonProperty("villager_id")]
		[ExcelField("villagers", "identifier")]
		public string VillagerId { get; set; }

        /// <summary>
        /// Kept as a field so OnContextMenuClosed can still reach the villager after Execute
        /// returns. It holds whatever the latest Execute found, or null when nothing matched.
        /// </summary>
        [System.NonSerialized]
		private GameEntity _villager;

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			var villagers = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS);
			_villager = villagers.FirstOrDefault((e) => e.GetModule<VillagerDataProvider>().Template.Id == VillagerId);

			if (_villager != null)
			{
				VillagerDataProvider dataProvider = _villager.GetModule<VillagerDataProvider>();

				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowContextMenuMessage(this, dataProvider.ContextMenu, dataProvider.Owner, 
                    new ContextMenuBaseConfig()
                    {
					    OnClosed = OnContextMenuClosed
				    }));
			}
		}
		
		private void OnContextMenuClosed()
		{
			if(_villager != null)
			{
                foreach (IContextMenuVisibilityHandler menuItem in _villager.GetModules<IContextMenuVisibilityHandler>())
                {
                    menuItem.OnContextMenuClosed();
                }
			}
		}
	}
}
