/*
 * Bus message that carries one statistic's name together with its value before and after a change.
 * Its sender is the statistics service that made the change.
 */
namespace GalsaNia.Quatatia.Modules.Statistics.Messages {
    using GalsaNia.Core.Messages;

    public class StatisticChangedMessage : IMessage {
        private IStatistics _statistics;

        public StatisticChangedMessage(IStatistics statistics, string stat, float newValue, float oldValue)
        {
            _statistics = statistics;
            Stat = stat;
            NewValue = newValue;
            // OldValue is 0 when the statistic did not exist before, because it comes from
            // GetStatValue.
            OldValue = oldValue;
        }

        public float NewValue {
            get;
            private set;
        }

        public float OldValue {
            get;
            private set;
        }

        public string Stat
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposes the statistics service as the sender for the IMessage interface.
        /// </summary>
        public object Sender {
            get {
                return _statistics;
            } 
        }
    }
}
