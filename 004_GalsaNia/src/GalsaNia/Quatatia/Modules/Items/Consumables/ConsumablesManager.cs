/*
 * Handles using a consumable from an inventory slot. It also supplies consumable template data to
 * the product manager. Consume goes one of three ways: refuse with a dialogue, ask how many to
 * eat, or consume one at once. Both consuming paths end in
 * ConsumeProductCommand.ExecuteAfterAnimation.
 */
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Energy.Notifications;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
	public class ConsumablesManager : IConsumablesManager, IProductTemplateExtender
	{
		IDialogueManager _dialogueManager;
		IInventoryManager _inventory;
		IMessageBus _messageBus;

		public ConsumablesManager(IProductManager productManager, IInventoryManager inventory, IDialogueManager dialogueManager, IMessageBus messageBus)
		{
			_inventory = inventory;
			_dialogueManager = dialogueManager;
			_messageBus = messageBus;

			// Registers as a template extender, so the product manager can ask it for consumable
			// extension data.
			productManager.RegisterProductInfoHandler(this);
		}

		public void Consume(IInventorySlot slot)
		{
			IConsumable consumable = slot.Item.ProductTemplate.GetExtensionData<IConsumable>();
			string reason;
			// When any effect refuses, the current popup is closed and the refusal reason is
			// spoken as a talk dialogue by the player's owner.
			if (!consumable.MayConsume(out reason))
			{
				_messageBus.Publish(new CloseCurrentPopupMessage(this, true));
				_dialogueManager.StartDialogue(PlayerModule.Instance.Owner, reason, DialogueType.Talk, true);
			}
			else if(consumable.Effects.Any(e => e is AddEnergyAction) && slot.Item.Count > 1)
			{
				_messageBus.Publish(new ShowPopupMessage(this, typeof(EatFoodNotification), new NotificationButton[]{}, new EatFoodNotificationData()
					{
						Title = Loca.Get("popup_eat_food_title"),
						Product = slot.Item,
						OnConfirm = eatAmount => new ConsumeProductCommand(slot, _inventory, eatAmount).ExecuteAfterAnimation()
					}));
			}
			else
			{
				// All other cases consume exactly one unit, the command's default amount.
				ConsumeProductCommand cmdConsume = new ConsumeProductCommand(slot, _inventory);
				cmdConsume.ExecuteAfterAnimation();
			}

		}

		public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
		{
			return null;
		}
		public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
		{
			return null;
		}
		public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
		{
			// Only templates in the consumable category parse their "consumable_info" JSON into a
			// VOConsumable. Every other template gets null.
			if(template.Categories.Contains(ProductCategory.consumable))
			{
				var info = RemoteServices.Converter.DeserializeObject<VOConsumable>(data["consumable_info"].ToString(Formatting.None));
				return info;
			}
			return null;
		}
		public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
		{

		}
	}
}
