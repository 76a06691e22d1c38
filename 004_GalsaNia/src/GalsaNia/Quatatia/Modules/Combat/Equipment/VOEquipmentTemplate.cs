/*
 * Serializable equipment template holding repair cost, durability, base stats, socket count,
 * equipment types, product template and carry type.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Items.Equipment.Tools;
using GalsaNia.Quatatia.Modules.Items.Products;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    [Serializable]
    public class VOEquipmentTemplate : IEquipmentTemplate, IRepearableTemplate {
        public Payment.IBasePrice RepairCost {
            get; set;
        }
        /// <summary>
        /// An integer here, while VOEquipment holds its current durability as a float.
        /// </summary>
        public int Durability {
            get; set;
        }
        public IEnumerable<CombatStat> BaseStats { get; set; }
        public int SocketsAmount { get; set; }
        public IEnumerable<EquipmentType> EquipmentTypes { get; set; }
        /// <summary>
        /// Fixed to false, so equipment from this template is not flagged for destruction when
        /// broken.
        /// </summary>
        public bool DestroyIfBroken {
            get {
                return false;
            }
        }

        public IProductTemplate ProductTemplate {
            get; set;
        }
        public string CarryType {
            get; set;
        }
    }
}
