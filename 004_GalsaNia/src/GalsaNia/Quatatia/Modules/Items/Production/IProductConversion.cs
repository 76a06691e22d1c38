/*
 * A conversion tied to a building id, with duration, upgrade stage, minimum level, finish XP and
 * price. It holds source and result entries, and each entry points back to its conversion.
 * LockedReason is settable, while HardLocked is read-only.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public interface IProductConversion
    {
        string BuildingId { get; }

        int Duration { get; }

        MongoId Id { get; }

        int UpgradeStage { get; }

        int MinLevel { get; }

        int FinishXp { get; }

        IBasePrice Price { get; }

        IEnumerable<IProductConversionEntry> ProductSources { get; }

        IEnumerable<IProductConversionEntry> ProductResults { get; }

        ProductionLockedReason LockedReason { get; set; }

        bool HardLocked { get; }
    }
}
