/*
 * Pin that lists the prices held in Config.Data as child labels. Each frame it compares
 * Config.Data, cast to VOCompositePrice, with the last reference it saw. On a change it destroys
 * all children and instantiates one PricePrefab per price. When Data is not a composite price, no
 * labels are left.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class PricePin : Pin
    {
        public GameObject PricePrefab;

        private bool initialized = false;

        private VOCompositePrice _data;
        private void Update()
        {
            VOCompositePrice tempData = Config.Data as VOCompositePrice;

            // This is a reference comparison, so changing the prices inside the same object does
            // not rebuild the labels.
            if (tempData != _data)
            {
                transform.DestroyChildren();

                _data = tempData;

                if (tempData != null)
                {
                    foreach (IBasePrice price in tempData.Prices)
                    {
                        GameObject priceLabel = Instantiate(PricePrefab);
                        PriceDisplayConfig priceDispConfig = priceLabel.GetComponent<PriceDisplayConfig>();
                        priceDispConfig.CheckForSufficentBalance = false;

                        priceLabel.transform.SetParent(transform, false);
                        priceDispConfig.Price = price;

                        LayoutElement layout = priceLabel.GetComponent<LayoutElement>();
                        if (layout != null)
                        {
                            // Each label gets a minimum layout height of 50 when its prefab has a
                            // LayoutElement.
                            layout.minHeight = 50;
                        }
                    }
                }
                else
                {
                    transform.DestroyChildren();
                }
            }
        }
    }
}
