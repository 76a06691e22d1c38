using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Trader
{
    public partial class TraderManager
    {
        /// <summary>
        /// The backend sends offers and trades by product id only: each entry gets its product
        /// template here. Entries whose product is unknown are dropped, as neither their price nor
        /// their view can be built; missing lists become empty ones.
        /// </summary>
        private void ComplementItems()
        {
            _offers = Complement(_offers);
            _trades = Complement(_trades);
        }

        private List<T> Complement<T>(IEnumerable<T> items) where T : ITraderItem
        {
            var complemented = new List<T>();
            if (items == null)
            {
                return complemented;
            }
            foreach (var item in items)
            {
                item.ProductTemplate = _products.GetTemplate(item.ProductId);
                if (item.ProductTemplate != null)
                {
                    complemented.Add(item);
                }
            }
            return complemented;
        }
    }
}
