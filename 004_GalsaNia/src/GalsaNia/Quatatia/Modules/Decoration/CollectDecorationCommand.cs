/*
 * Collects a placed decoration back into the inventory. After the base product-collect logic runs,
 * the command removes the decoration's entity from the main instance. It then subtracts the
 * decoration's value, which undoes what placement added. The server request carries the
 * decoration's instance id. Each product added to a slot flies a sprite from the decoration's
 * screen position to that slot.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;

using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Decoration
{
	public class CollectDecorationCommand : CollectProductCommand
	{
		private DecorationDataProvider _decoration;

		/// <summary>
		/// The slots come from the caller's inventory check; see OnRemoveDecoration in
		/// DecorationDataProvider.
		/// </summary>
		public CollectDecorationCommand(DecorationDataProvider decoration, IEnumerable<InventorySlotUpdateInfo> infos)
			: base(infos, false)
		{
			_decoration = decoration;
		}

		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();
			
			_instanceManager.Main.EntityManager.RemoveEntity(_decoration.Owner);
			ServiceLocator.Instance.GetService<IDecorationManager>().ChangeDecorationValue(-_decoration.Template.DecorationValue);
		}

		public override string CommandName
		{
			get { return "collectDecoration"; }
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			base.AddTransferData(data);
			data.Add("instance_id", _decoration.Id);
		}

		protected override void OnProductAdded(InventorySlotUpdateInfo info)
		{
			var worldPos = _decoration.Owner.Spatial.Cell.ToWorldPos();
			Vector2 start = WorldGUIUtils.World2UIPosition(worldPos, "UI_Ingame");

			var constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();
			// The sprite shows the product of this template's construction plan, which is the same
			// product the inventory slots were chosen for.
			var plan = constructionManager.GetPlanForObject(_decoration.Template.Id);

			var effect = new MoveSpriteVisualEffect(ProductUtils.GetProductImageSprite(plan.ProductTemplate), start,
																		   InventoryWidget.Instance.GetSlotPosition(info.Slot),
																		   EffectLayer.Overlay, "DroppedResourceEffect");
			_messageBus.Publish(new EffectMessage(this, effect));
		}
	}
}
