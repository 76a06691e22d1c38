/*
 * Shows one inventory product and its count in the combat item picker. Setting Product refreshes
 * the entry, and a null product hides it. A click sends the product up the hierarchy.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CombatItemSelectionViewModel : MonoBehaviour
	{
		public ProductQuantity ProductQuantity;
		private IUserProduct _product;
		public IUserProduct Product
		{
			get
			{
				return this._product;
			}
			set
			{
				this._product = value;
				this.Refresh();
			}
		}
		private void Refresh()
		{
			if (this.Product == null)
			{
				this.gameObject.SetActive(false);
				return;
			}
			this.gameObject.SetActive(true);

			this.ProductQuantity.ProductCount = new ProductUserCount
			{
				Count = this.Product.Count,
				Product = this.Product.ProductTemplate
			};
		}

		public void OnClick()
		{
			// SendMessageUpwards calls any OnItemSelected method on this object and its ancestors,
			// passing the product.
			this.SendMessageUpwards("OnItemSelected", this.Product);
		}
	}
}
