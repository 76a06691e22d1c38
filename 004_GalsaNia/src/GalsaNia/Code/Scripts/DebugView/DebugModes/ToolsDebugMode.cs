/*
 * Test panel that lists inventory slots whose item carries repairable extension data and offers
 * buttons that set the tool's durability to full or empty. UpdateList gathers the slots from the
 * inventory manager, Filter narrows them by product id, and Draw renders each one. After each
 * change it publishes a slot-changed message on the message bus so other listeners see the new
 * durability.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Code.Scripts.DebugView;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class ToolsDebugMode : AbstractListDebugMode<IInventorySlot>
	{
		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Test; }
		}

		private EnsuredService<IInventoryManager> _inventory = new EnsuredService<IInventoryManager>();


		public ToolsDebugMode()
		{
		}

		public override string Name
		{
			get { return "Debugging Tools"; }
		}

		public override string Description
		{
			get { return "Allows you to debug tools"; }
		}
		public override int Priority
		{
			get { return 50; }
		}

		/// <summary>
		/// Slots without repairable data draw nothing at all.
		/// </summary>
		protected override void Draw(IInventorySlot t)
		{
			IRepearable tool = Tool(t);
			if (tool != null)
			{
				GUILayout.Label(t.Item.ProductTemplate.Translation);
				if (GUILayout.Button("Fill", DebugView.BUTTON_STYLE))
				{
					tool.Durability = 100f;
					ServiceLocator.Instance.GetService<IMessageBus>().Publish(new InventorySlotChangedMessage(this, t));
				}

				if (GUILayout.Button("DeFill", DebugView.BUTTON_STYLE))
				{
					tool.Durability = 0f;
					ServiceLocator.Instance.GetService<IMessageBus>().Publish(new InventorySlotChangedMessage(this, t));
				}
			}
		}

		/// <summary>
		/// Empty slots are excluded, and matching is a case-sensitive substring test on the product
		/// template id.
		/// </summary>
		protected override bool Filter(IInventorySlot filterObj)
		{
			return filterObj.Item != null && filterObj.Item.ProductTemplate.Id.Value.Contains(_filter);
		}


		protected override void UpdateList()
		{

			// While the inventory service is unavailable, the previous list is kept unchanged.
			if (_inventory.Ensured)
			{
				List<IInventorySlot> tools = new List<IInventorySlot>();

				IInventoryManager invManage = _inventory.Service;
				foreach (IInventorySlot slot in invManage.GetAllSlots(false))
				{
					if (Tool(slot) != null)
					{
						tools.Add(slot);
					}
				}


				this._myList = tools;
			}
		}

		/// <summary>
		/// Returns null for an empty slot or for an item without repairable extension data; Draw
		/// and UpdateList both rely on that null.
		/// </summary>
		private IRepearable Tool(IInventorySlot slot)
		{
			IRepearable rep = null;
			if (slot.Item != null)
			{
				rep = slot.Item.GetExtensionData<IRepearable>();
			}

			return rep;
		}
	}
}
