/*
 * Displays a product template's sprite and refreshes on each assignment of Product. A null product
 * shows the placeholder, or hides the image when no placeholder is set; subclasses can override
 * where the sprite comes from.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.ValueObjects;

public class ProductImage : MonoBehaviour
{
	public Image Image;
	
	public Sprite PlaceholderIcon;
	
	private IProductTemplate product;

	public IProductTemplate Product
	{
		get { return product; }
		set
		{
			product = value;
			Refresh();
		}
	}

	private void Refresh()
    {
        if (Product != null)
        {
            Image.gameObject.SetActiveWithCheck(true);
            Image.sprite = GetProductImageSprite(Product);
        }
        else
        {
            Image.gameObject.SetActiveWithCheck(PlaceholderIcon != null);
            Image.sprite = PlaceholderIcon;
        }
    }

    protected virtual Sprite GetProductImageSprite(IProductTemplate product)
    {
        return ProductUtils.GetProductImageSprite(product);
    }
}
