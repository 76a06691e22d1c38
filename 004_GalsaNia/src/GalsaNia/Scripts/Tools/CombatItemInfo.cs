/*
 * Serializable item data: socket count, skills array and combat stat entries.
 */
using System;

namespace GalsaNia.Scripts.Tools {
    [Serializable]
    public class CombatItemInfo {
        public int socket_amount;
        public string[] skills;
        public DBCombatStat[] stats;
    }
}
