/*
 * Serializable inventory slot with id, categories, lock, equip and hide flags, and a
 * back-reference to its inventory. It remembers the product id of the item it last held.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class VOInventorySlot : IInventorySlot
	{
		public const int LOCKED_SLOTS = 3;
		/// <summary>
		/// Evaluates to 4.
		/// </summary>
		public const int SLOTS = LOCKED_SLOTS + 1;

		private IUserProduct _item;

		IUserProduct IInventorySlot.Item
		{
			get { return _item; }
			set
			{
				// Before an item is replaced or cleared, its product id is saved in LastItemId.
				// Setting null keeps the old id.
				if(_item != null)
				{
					LastItemId = _item.ProductId;
				}
				_item = value;
			}
		}

		[JsonProperty("_id")]
		public MongoId Id { get; set; }
		public bool Locked { get; set; }
		[JsonProperty("categories")]
		public IEnumerable<ProductCategory> Categories { get; set; }
		public bool Equipped {get;set;}

		public bool Hidden{ get; set; }

		public VOUserProduct Item
		{
			get
			{
				return (VOUserProduct)_item;
			}
			set
			{
				if(_item != null)
				{
					LastItemId = _item.ProductId;
				}
				_item = value;
			}
		}

		public string LastItemId { get; set;}

		[JsonIgnore]
		public IInventory Inventory
		{
			get;
			set;
		}

		/// <summary>
		/// For the same product, the result is the remaining stack room, for example MaxStack 10
		/// and Count 7 give 3. An empty slot gives the full MaxStack, and a slot holding another
		/// product gives 0.
		/// </summary>
		public int GetSpaceForProduct(IProductTemplate template)
		{
			if(Item != null && Item.ProductId == template.Id)
			{
				return template.MaxStack - Item.Count;
			}
			else if(Item == null)
			{
				return template.MaxStack;
			}
			return 0;
		}
	}
}
