/*
 * Displays one or two price amounts, each with a matching currency icon. Each setter writes the
 * formatted amount and toggles the default and premium icons, skipping any icon that was not
 * assigned.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Payment.Scripts
{
    public class CurrencyLabel : MonoBehaviour
    {
        public Text Value;
        public GameObject IconDefault;
        public GameObject IconPremium;
        public LayoutGroup Layout;

        public Text SecondValue;
        public GameObject SecondIconDefault;
        public GameObject SecondIconPremium;

        public IPrice Price
        {
            set
            {
                // The uint amount is cast to int before formatting.
                Value.text = StringUtils.FormatNumber((int)value.Amount);

                // Any currency other than Default shows the premium icon.
                if (value.Currency == Currency.Default)
                {
                    if(IconDefault != null) IconDefault.SetActive(true);
                    if(IconPremium != null) IconPremium.SetActive(false);
                }
                else
                {
                    if(IconDefault != null) IconDefault.SetActive(false);
                    if(IconPremium != null) IconPremium.SetActive(true);
                }
            }
        }

        public IPrice SecondPrice
        {
            set
            {
                // SecondValue is required here; only the icons are allowed to be unassigned.
                SecondValue.text = StringUtils.FormatNumber((int)value.Amount);

                if (value.Currency == Currency.Default)
                {
                    if(SecondIconDefault != null) SecondIconDefault.SetActive(true);
                    if(SecondIconPremium != null) SecondIconPremium.SetActive(false);
                }
                else
                {
                    if(SecondIconDefault != null) SecondIconDefault.SetActive(false);
                    if(SecondIconPremium != null) SecondIconPremium.SetActive(true);
                }
            }
        }
    }
}
