/*
 * Bus message announcing that the statistics dictionary has been filled from user data.
 */
namespace GalsaNia.Quatatia.Modules.Statistics.Messages {
    using GalsaNia.Core.Messages;
    using GalsaNia.Quatatia.Modules.Statistics;

    public class StatisticsReceivedMessage : MessageBase {
        public StatisticsReceivedMessage(object sender) : base (sender) {           
        }
    }
}
