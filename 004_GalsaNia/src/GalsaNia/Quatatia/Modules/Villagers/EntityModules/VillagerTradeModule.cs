/*
 * Trader profession module that adds one shop button to a villager's context menu. Clicking the
 * button publishes a Navigate message on the injected bus. That message shows the trader window
 * with overlay, balance and inventory, keeps the context menu open and selects the "merchant"
 * music.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Trader.Scripts;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Villagers.EntityModules
{
	public class VillagerTradeModule : VillagerProfessionModule
	{
		#region ----------------------------------------------------------- Constructor -----

		private readonly IMessageBus _bus;

		public VillagerTradeModule( VillagerDataProvider dataProvider, IMessageBus bus )
			: base(dataProvider, VillagerProfession.Trader)
		{
			_bus = bus;
		}

		#endregion

		protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons()
		{
			// CloseOnClick here and HideContextMenu in OnTradeClicked are both false, so the menu
			// stays up while the trader window opens.
			yield return new ContextMenuButtonConfig
			{
				Icon = "shop",
				ToolTip = Loca.Get("tooltip_open_shop"),
				CloseOnClick = false,
				ClickDelegate = OnTradeClicked,
				Priority = -3
			};
		}

		#region ----------------------------------------- Trader ---

		private void OnTradeClicked( ContextMenuButton button )
		{
			var action = new TraderWindowAction();
			_bus.Publish(new Navigate( this, typeof(TraderWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowInventory, action, true, true, true, null )
			{
				HideContextMenu = false,
				Music = "merchant"
			});
		}
		#endregion
	}
}
