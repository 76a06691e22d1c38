/*
 * Base trigger condition whose progress is the current value of one statistic. It refreshes
 * whenever a statistic change message names that statistic.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    using GalsaNia.Core.Service;
    using GalsaNia.Quatatia.Modules.Statistics;
    using GalsaNia.Quatatia.Modules.Statistics.Messages;

    public abstract class StatisticChangedCondition : VOCondition
    {
        protected IStatistics _statistics;


        /// <summary>
        /// Key compared against each change message. It must match exactly.
        /// </summary>
        protected abstract string StatisticField { get; }

        protected override void Init()
		{
			_statistics = ServiceLocator.Instance.GetService<IStatistics>();
			Subscribe(_bus.Subscribe<StatisticChangedMessage>(OnStatisticChanged));
		}

		protected virtual void OnStatisticChanged(StatisticChangedMessage msg)
        {
            // Changes to other statistics are ignored.
            if (msg.Stat == StatisticField)
            {
                RefreshProgress();
            }
        }

		protected override int CalcProgress()
		{
            // The float value is truncated toward zero, so 2.9 counts as 2.
            return (int)_statistics.GetStatValue(StatisticField);
		}
	}
}
