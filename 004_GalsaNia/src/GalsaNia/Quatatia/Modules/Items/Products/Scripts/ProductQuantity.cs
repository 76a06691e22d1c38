/*
 * Shows a product's required count and image, optionally as the user's count over the required
 * count, and tints the text red when the user has too few. Setting ProductCount refreshes the
 * view; a null value hides the whole object.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products.Scripts
{
	public class ProductQuantity : MonoBehaviour
	{
		public Text Count;
		public ProductImage Image;
		
		public bool HighlightValidCount = true;
		public bool ShowUserCount = true;
		
		private ProductUserCount _productCount;
		private Color _textColor;
		
		public ProductUserCount ProductCount
		{
			get { return _productCount; }
			set
			{
				_productCount = value;
				Refresh();
			}
		}

		private void Awake()
		{
			// Original text color, captured so that a sufficient count can restore it after the
			// text was red.
			_textColor = Count.color;
		}

		protected virtual void Refresh()
		{
			if (ProductCount == null)
			{
				gameObject.SetActiveWithCheck(false);
				return;
			}

			gameObject.SetActiveWithCheck(true);

			if (Count != null)
			{
				// For example, UserCount 3 and Count 5 give "3/5", or "5x" with ShowUserCount off.
				Count.text = ShowUserCount ? ProductCount.UserCount + "/" + ProductCount.Count : ProductCount.Count + "x";
			}

			// Unlockable text, when set, replaces either count format.
			if (_productCount.UnlockableProductText != null)
			{
				Count.text = _productCount.UnlockableProductText;
			}

			if (Image != null)
			{
				Image.Product = ProductCount.Product;
			}

			if (HighlightValidCount)
			{
				// Red whenever UserCount is below Count; equal or higher keeps the captured color.
				Count.color = ProductCount.UserCount >= ProductCount.Count ? _textColor : Color.red;
			}

		}
	}
}
