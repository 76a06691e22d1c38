/*
 * A production slot extends IProduction with a completion EpochTime, a building instance id, two
 * MongoIds, a settable conversion id, a lock flag and a VOProductionSlotTemplate.
 * GetAcceleratePrice derives an IPrice from a base price.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public interface IProductionSlot : IProduction
    {
        EpochTime CompletionTime { get; set; }

        string BuildingInstanceId { get; }

        MongoId Id { get; }

        MongoId ProductionSlotId { get; }
        MongoId ProductConversionId { get; set; }
        bool Locked { get; set; }

        VOProductionSlotTemplate Template { get; }

        IPrice GetAcceleratePrice(IPrice basePrice);
    }
}
