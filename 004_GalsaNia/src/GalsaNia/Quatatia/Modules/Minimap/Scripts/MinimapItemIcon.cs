/*
 * Shows a minimap loot item as a product image with a current/max count, refreshing whenever Data
 * is set and hiding the object while Data is null.
 */
using GalsaNia.Core.Game;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
    public class MinimapItemIcon : MonoBehaviour
    {
        public ProductImage ProductImage;
        public Text CountText;
        
        MiniMapItemLootData _data;
        public MiniMapItemLootData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                Refresh();
            }
        }

        void Refresh()
        {
            if (Data == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            ProductImage.Product = Data.ProductTemplate;
            // Amounts of 3 and 10 are shown as "3/10".
            CountText.text = string.Format("{0}/{1}", Data.CurrentAmount.ToString(), Data.MaxAmount.ToString());
        }
    }
}
