/*
 * Collects the output of a finished production slot. The base collect command runs first; this
 * subclass then grants experience, empties the slot and publishes ProductionFinishedMessage with
 * the slot and the update infos. For each added product it raises a per-product statistic and,
 * when asked, publishes an effect that flies from the building to the inventory slot. Its transfer
 * data adds the slot and building ids to the base payload.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Production.Commands
{
	public class CollectProductsForSlotCommand : CollectProductCommand
	{
		private IProductionSlot _slot;
		private GameEntity _entity;
		private bool _showIngameEffect;


		public CollectProductsForSlotCommand(IEnumerable<InventorySlotUpdateInfo> infos, IProductionSlot slot, GameEntity entity, bool showIngameEffect) : base(infos, true)
		{
			_slot = slot;
			_entity = entity;
			_showIngameEffect = showIngameEffect;
		}

		protected override void ExecuteCommand()
		{
			base.ExecuteCommand();
			
			// GrantXp reads ProductConversion and Quantity, so it must run before the reset below.
			// Run after the reset, it would dereference the nulled conversion and throw.
			GrantXp();

			_slot.ProductConversion = null;
			_slot.ProductConversionId = null;
			_slot.CompletionTime = null;
			_slot.Quantity = 0;
			
			_messageBus.Publish(new ProductionFinishedMessage(this, _slot, _infos));
		}

		private void GrantXp()
		{
			// XP is FinishXp per unit times the slot quantity, awarded at the entity's cell
			// position; for example, 10 per unit for 4 units grants 40.
			ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(_slot.ProductConversion.FinishXp*_slot.Quantity, _entity.Spatial.Cell.ToWorldPos(), true);
		}

		public override string CommandName
		{
			get { return "collectProductsSlot"; }
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			base.AddTransferData(data);
			data.Add("slot_id", _slot.Id);
			data.Add("building_instance_id", _slot.BuildingInstanceId);
		}

		protected override void OnProductAdded(InventorySlotUpdateInfo info)
		{
			// The stat key is the product id plus "_produced", raised by the amount added.
			ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(info.ProductId + "_produced", info.Amount);

			if (_showIngameEffect)
			{
				// The effect starts at the building's centre cell, mapped to UI coordinates for
				// UI_Ingame, and ends at the inventory slot that received the product.
				var position = WorldGUIUtils.World2UIPosition(_entity.Spatial.CenterCell.ToWorldPos(), "UI_Ingame");
				var effect = new CollectEffect(ProductUtils.GetProductImageSprite(_productManager.GetTemplate(info.ProductId)), position, InventoryWidget.Instance.GetSlotPosition(info.Slot), info.Amount);
				_messageBus.Publish(new EffectMessage(this, effect));
			}
		}
	}
}
