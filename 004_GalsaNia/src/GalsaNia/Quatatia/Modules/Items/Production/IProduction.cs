/*
 * A settable conversion and quantity, plus two read-only checks: MayProduce and HasAllResources.
 */
namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public interface IProduction
    {
        IProductConversion ProductConversion { get; set; }

        int Quantity { get; set; }

        bool MayProduce { get; }

        bool HasAllResources { get; }
    }
}
