/*
 * Shows a product template's name and image in the UI and refreshes whenever Template is assigned.
 * Without a template it shows the placeholder, or hides the whole object when there is no
 * placeholder, and clears the image. With a template it reverses that and fills in name and image.
 * Each widget reference is optional.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class ProductViewModel : ViewModelBehavior
    {
        public ProductImage ProductImage;

        public Image Placeholder;

        public Text Name;

        private IProductTemplate _template;

        public IProductTemplate Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
                Refresh();
            }
        }

        protected virtual void Refresh()
        {
            if (Template == null)
            {
                if (Placeholder != null)
                {
                    Placeholder.gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
                if (ProductImage != null)
                {
                    // The image object stays active, only its product is cleared; setting a
                    // template activates it again.
                    ProductImage.Product = null;
                }
                return;
            }
            if (Placeholder != null)
            {
                Placeholder.gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
            if (Name != null)
            {
                Name.text = Template.Translation;
            }
            if (ProductImage != null)
            {
                ProductImage.gameObject.SetActive(true);
                ProductImage.Product = Template;
            }
        }
    }
}
