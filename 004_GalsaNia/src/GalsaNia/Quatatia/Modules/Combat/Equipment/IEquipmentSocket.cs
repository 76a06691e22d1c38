/*
 * Socket contract: a settable MongoId, a settable IUserProduct item, a settable Locked flag and a
 * read-only IEquipment.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
    public interface IEquipmentSocket
    {
        MongoId Id { get; set; }
        IUserProduct Item { get; set; }
        bool Locked { get; set; }
        IEquipment Equipment { get; }
    }
}
