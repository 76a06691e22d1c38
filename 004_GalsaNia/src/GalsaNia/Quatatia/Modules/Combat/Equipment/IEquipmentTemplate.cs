/*
 * Equipment template contract over IRepearableTemplate, IProductTemplateExtension and
 * IExtensionData. It exposes base CombatStat values, an integer socket count, the EquipmentType
 * values it lists and a string carry type.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
	public interface IEquipmentTemplate : IRepearableTemplate, IProductTemplateExtension, IExtensionData
	{
        IEnumerable<CombatStat> BaseStats { get; }
        int SocketsAmount { get; }
        IEnumerable<EquipmentType> EquipmentTypes { get; }
        string CarryType { get; }
	}
}
