/*
 * Response body listing the product templates as a serialisable list.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Items.Products.DataTransfer
{
    [System.Serializable]
    public class GetProductsResponse
    {
        public GetProductsResponse()
        {
        }

        public List<VOProductTemplate> Templates { get; set; }
    }
}
