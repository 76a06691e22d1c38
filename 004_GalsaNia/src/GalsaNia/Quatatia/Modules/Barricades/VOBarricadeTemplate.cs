/*
 * Holds a barricade's unlock data: the localization key of its unlock text, its unlock type, and
 * an unlock price parsed from a JSON token.
 */
#region

using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json.Linq;

#endregion

namespace GalsaNia.Quatatia.Modules.Barricades
{
    [Serializable]
    public class VOBarricadeTemplate : VOParkObjectTemplate
    {
        public IBasePrice UnlockPrice { get; private set; }

        public string UnlockText
        {
            // For Id gate1 the key is barricade_gate1_unlock_text.
            get { return "barricade_" + Id + "_unlock_text"; }
        }

        public BarricadeUnlockType UnlockType { get; set; }

        public JToken Price
        {
            // Write-only. An array becomes a composite price with Amount 1 that holds each element
            // as its own IBasePrice, and an object becomes a single IBasePrice. Null or any other
            // token type sets UnlockPrice to null.
            set
            {
                var jsonDotNetConverter = new JsonDotNetConverter();

                if (value != null && value.Type == JTokenType.Array)
                {
                    var compPrice = new VOCompositePrice {Prices = new List<IBasePrice>(), Amount = 1};
                    foreach (var elem in value)
                    {
                        var ip = jsonDotNetConverter.DeserializeObject<IBasePrice>(elem.ToString());
                        compPrice.Prices.Add(ip);
                    }
                    UnlockPrice = compPrice;
                }
                else if (value != null && value.Type == JTokenType.Object)
                {
                    var jobjPrice = jsonDotNetConverter.DeserializeObject<IBasePrice>(value.ToString());
                    UnlockPrice = jobjPrice;
                }
                else
                    UnlockPrice = null;
            }
        }
    }
}
