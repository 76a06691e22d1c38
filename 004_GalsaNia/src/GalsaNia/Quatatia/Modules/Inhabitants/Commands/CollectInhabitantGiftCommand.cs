/*
 * Command that hands out a villager's gift. It rolls every loot slot of the villager's template,
 * redeems the drops at the owner's grid cell, plays the gift particle effect and restarts the
 * recharge timer. AddTransferData adds the villager id to the base payload.
 */
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Loot;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Inhabitants.Commands
{
	public class CollectInhabitantGiftCommand : AbstractDropProductsCommand
	{
		private IInhabitantsManager _inhabitantsManager;
		private List<VOLoot> _loot;
		private VillagerDataProvider _dataProvider;
		private ILootManager _lootManager;
		private IGameConstants _gameConstants;

		public CollectInhabitantGiftCommand (VillagerDataProvider dataProvider)
		{
			_inhabitantsManager = ServiceLocator.Instance.GetService<IInhabitantsManager>();
			_dataProvider = dataProvider;
			_lootManager = ServiceLocator.Instance.GetService<ILootManager>();
			_gameConstants = ServiceLocator.Instance.GetService<IGameConstants> ();
		}
		
		public override string CommandName
		{
			get { return "collectInhabitantGift"; }
		}

		protected override void AddTransferData (Dictionary<string, object> data)
		{
			base.AddTransferData (data);
			data.Add ("villager_id", _dataProvider.Data.Id);
		}
		
		protected override void ExecuteCommand()
		{
			// The list is rebuilt on each execution, so drops from an earlier run are not carried
			// over.
			_loot = new List<VOLoot> ();

			// A template without loot slots still redeems, plays the effect and restarts the
			// timer.
			if (_dataProvider.Template.LootSlots != null)
			{
				foreach (VOLootSlot slot in _dataProvider.Template.LootSlots)
				{
					DropRandomLoot(slot.Chance, slot.LootTableId);
				}
			}

			RedeemLoot (_dataProvider.Owner.Spatial.Cell.X, _dataProvider.Owner.Spatial.Cell.Y, _dataProvider.Owner.Spatial.Cell.Z);

			ParticleVisualEffect effect = new ParticleVisualEffect (_dataProvider.Owner.Spatial.Cell.ToWorldPos(), Vector3.one, "DwarfGiftEffect", null);
			_messageBus.Publish (new EffectMessage (this, effect));

			// The recharge constant is read as a float and truncated to a whole delta before it is
			// added to now. For example, 3600.9 becomes 3600.
			_dataProvider.Data.NextGiftTime = EpochTime.FromDelta ((long)_gameConstants.GetNumber ("inhabitant_gift_recharge_time"));
		}
	}
}
