/*
 * Tracks how many objects of one entity type have been unlocked, read from the statistic named
 * "<type>_unlocked", which UnlockObjectRequest increments. The type comes from JSON
 * "game_entity_type" and is resolved through GameEntityTypeStone. StatisticField builds the key,
 * OnStatisticChanged recomputes progress only for that key, and CalcProgress reads the value as an
 * int.
 */
using System;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class UnlockObjectCondition : StatisticChangedCondition
    {
        /// <summary>
        /// Excluded from both serializers so that only the string form in GameEntityType is written
        /// and read.
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        private GameEntityTypeStone _gameEntityType;

        public UnlockObjectCondition()
        {
        }

        [JsonProperty("game_entity_type")]
        public string GameEntityType
        {
            get {
                // An unresolved type yields an empty string, which makes the statistic key just
                // "_unlocked".
                if (_gameEntityType == null) {
                    return string.Empty;
                }
                return _gameEntityType;
            }
            set
            {
                // The as-cast leaves the field null when the lookup returns something other than a
                // GameEntityTypeStone, and the getter then reports an empty string.
                _gameEntityType = GameEntityTypeStone.GetGameEntityType(value) as GameEntityTypeStone;
            }
        }

        protected override string StatisticField
        {
            get { return GameEntityType + "_unlocked"; }
        }

        protected override void OnStatisticChanged(StatisticChangedMessage msg)
        {
            if (msg.Stat == StatisticField)
            {
                RefreshProgress();
            }
        }

        protected override int CalcProgress()
        {
            // The cast drops any fraction, so a stored value of 2.9 reports progress 2.
            return (int)_statistics.GetStatValue(StatisticField);
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_unlock_" + GameEntityType);
        }
    }
}
