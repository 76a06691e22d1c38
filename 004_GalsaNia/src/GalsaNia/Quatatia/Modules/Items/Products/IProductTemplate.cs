/*
 * Read-only product template: categories, MongoId, skin, max stack, discard flag, minimum level,
 * bag flag and two translation strings, plus extension data.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public interface IProductTemplate : IExtensionDataProvider
    {
        List<ProductCategory> Categories { get; }

        MongoId Id { get; }

        string Skin { get; }

        int MaxStack { get; }

        bool MayDiscard { get; }

        int MinLevel { get; }
        bool IsBag { get; }

        string Translation { get; }
        string DescriptionTranslation { get; }
    }
}
