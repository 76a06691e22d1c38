/*
 * Tooltip view for one upgrade. `SetData` takes the template from the view model, copies its
 * translated title and description, and clears `Price`. It then hands itself to `InfoDisplay` as
 * the basic info source. Only a composite price has its parts listed, through a list provider
 * built on first use. `Energy` is always 0.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.ToolTips.Scripts;
using GalsaNia.Quatatia.Modules.Upgrades.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Upgrades.ToolTip
{
	public class UpgradeToolTip : BaseToolTipView<UpgradeToolTipConfig>, IBasicToolTipInfoProvider
	{
		public BasicToolTipInfo InfoDisplay;
		
		private ListProvider<IBasePrice,PriceDisplayConfig> _pageContentProvider;
		
		public ListConfig ListConfig;
		
		public UpgradeToolTip ()
		{
		}
		
		public string Title{ get; set;}
		
		public string Description{ get; set;}
		
		public string ErrorMessage{ get; set;}
		
		public IBasePrice Price{ get; set;}
		
		public int Energy
		{
			// Constant 0 for every upgrade shown here.
			get { return 0;}
		}
		
		public override void SetData(UpgradeToolTipConfig data)
		{
			VOUpgradeTemplate vo = data.Upgrade.Upgrade;
			Title = vo.Translation;
			Description = vo.DescriptionTranslation;
			Price = null;
			InfoDisplay.Data = this;
			// Created lazily on the first `SetData` and reused for later tooltips.
			if (_pageContentProvider == null)
			{
				_pageContentProvider = new ListProvider<IBasePrice, PriceDisplayConfig>(ListConfig)
					{
						UpdateDelegate = UpdatePrice
					};
			}
			// Only a composite price fills the list. For any other price type the list is not
			// updated.
			if(vo.Price is VOCompositePrice)
			{
				_pageContentProvider.UpdateData (((VOCompositePrice)vo.Price).Prices);
			}
		}
		
		void UpdatePrice (PriceDisplayConfig vm, IBasePrice data)
		{
			vm.Price = data;
		}

	}
}
