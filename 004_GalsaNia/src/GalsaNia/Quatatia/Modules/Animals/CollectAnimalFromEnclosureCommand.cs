/*
 * Moves an animal out of its enclosure and into the player's inventory as a product. After the
 * base collection runs, the animal is detached from its enclosure and its entity is removed. The
 * request carries the animal's instance id, and each filled slot gets a sprite that flies from the
 * animal's screen position to that slot.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Animals
{
	public class CollectAnimalFromEnclosureCommand : CollectProductCommand
	{
		private AnimalDataProvider _animal;

		public CollectAnimalFromEnclosureCommand (AnimalDataProvider animal, IEnumerable<InventorySlotUpdateInfo> infos) : base (infos, false)
		{
			_animal = animal;
		}

		protected override void ExecuteCommand ()
		{
			base.ExecuteCommand ();

			// Clearing the enclosure goes through the AnimalDataProvider setter, which unregisters
			// the animal from the enclosure's container before the entity is removed.
			_animal.EnclosureEntity = null;

			_instanceManager.Main.EntityManager.RemoveEntity (_animal.Owner);
		}
		
		public override string CommandName
		{
			get
			{
				return "collectAnimalFromEnclosure";
			}
		}

		protected override void AddTransferData (Dictionary<string, object> data)
		{
			base.AddTransferData (data);

			data.Add ("instance_id", _animal.Id);
		}

		protected override void OnProductAdded( InventorySlotUpdateInfo info )
		{
			Vector2 startPos = WorldGUIUtils.World2UIPosition (_animal.Owner.Spatial.Cell.ToWorldPos ());

			MoveSpriteVisualEffect moveSpriteVisualEffect = new MoveSpriteVisualEffect (ProductUtils.GetProductImageSprite (_productManager.GetTemplate (_animal.Template.ProductId)), startPos, InventoryWidget.Instance.GetSlotPosition( info.Slot ), EffectLayer.Overlay, "DroppedResourceEffect");
			_messageBus.Publish (new EffectMessage (this, moveSpriteVisualEffect));
		}
	}
}
