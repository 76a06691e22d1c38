/*
 * Value object for a user's equipment item: its product, durability, stats, sockets and a flag
 * recording whether the broken effect was played.
 */
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class VOEquipment : IEquipment, IRepearable {
        public IUserProduct UserProduct { get; set; }
        public float Durability { get; set; }
        public IEnumerable<CombatStat> Stats { get; set; }
        public IEnumerable<IEquipmentSocket> Sockets { get; set; }
        public bool PlayedBrokenEffect { get; set; }

	}
}
