/*
 * Equipment contract built from IRepearable, IUserProductExtension and IExtensionData. It adds
 * enumerable CombatStat values and IEquipmentSocket entries.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public interface IEquipment : IRepearable, IUserProductExtension, IExtensionData
	{
        IEnumerable<CombatStat> Stats { get; }
        IEnumerable<IEquipmentSocket> Sockets { get; }
    }
}
