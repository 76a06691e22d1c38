/*
 * Unity context menu for a plant. It shows the template's name and first product icon, and
 * refreshes the remaining time and watering progress once per second until DeInit cancels the
 * refresh.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Agriculture.Scripts
{
	public class PlantContextMenu : ContextMenuBase
	{
		public Text Name;
		public Text Time;
		public Image Icon;

		private PlantDataProvider _dataProvider;

		public override void Init()
		{
			base.Init();
			_dataProvider = _entity.GetModule<PlantDataProvider>();

			InvokeRepeating("UpdateTime", 0, 1);
			Name.text = _dataProvider.Template.Translation;
			// A template with no products leaves the icon unchanged.
			if (_dataProvider.Template.Products.Count > 0)
			Icon.sprite = ProductUtils.GetProductImageSprite(_dataProvider.Template.Products[0].ProductId);
		}

		protected override void DeInit()
		{
			base.DeInit();
			CancelInvoke();
		}

		private void UpdateTime()
		{
			// The count in brackets is waterings done out of waterings required: a template value
			// of 3 with 1 remaining shows "(2/3)".
			Time.text = string.Format("{0} ({1}/{2})", DateUtils.timeSpanString(_dataProvider.CompletionTime.GetRemainingSeconds()), _dataProvider.Template.RequiredWater - _dataProvider.Data.RequiredWater, _dataProvider.Template.RequiredWater);
		}
	}
} // namespace
