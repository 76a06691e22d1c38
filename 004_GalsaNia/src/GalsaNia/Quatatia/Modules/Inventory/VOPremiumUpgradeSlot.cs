using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Inventory
{
	public class VOPremiumUpgradeSlot : IInventorySlot
	{
		IInventory _inventory;

		ProductCategory[] _categories = new ProductCategory[]{};

		public IEnumerable<ProductCategory> Categories
		{
			get
			{
				return _categories;
			}
			set
			{

			}
		}

		public bool Equipped
		{
			get
			{
				return false;
			}
			set
			{

			}
		}

		public bool Hidden { get; set; }

		public MongoId Id
		{
			get
			{
				return "CLIENT_tmp_premium_upgrade";
			}
		}

		public IInventory Inventory
		{
			get
			{
				return _inventory;
			}
			set
			{
				_inventory = value;
			}
		}

		public IUserProduct Item
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		public string LastItemId
		{
			get
			{
				return null;
			}
		}

		public bool Locked
		{
			get
			{
				return true;
			}
			set
			{

			}
		}

		public int GetSpaceForProduct(IProductTemplate template)
		{
			// Returns -1, which sets it apart from a full slot's 0.
			return -1;
		}
	}
}
