/*
 * Service that holds named float statistics and publishes a StatisticChangedMessage whenever one
 * is set. Its dictionary is taken from the user data message, after which
 * StatisticsReceivedMessage is published. Until that arrives, _stats is null, and reading or
 * changing a statistic fails.
 */
namespace GalsaNia.Quatatia.Modules.Statistics {
	using Core.Application;
	using Core.Messages;
	using GalsaNia.Core.Service;
	using Messages;
	using System.Collections.Generic;
	using Triggers.Conditions;
	using User.Messages;

	public class Statistics : InitializableService, IStatistics
    {
        /// <summary>
        /// Null until OnUserReceived runs.
        /// </summary>
        Dictionary<string, float> _stats;

		public Statistics(IMessageBus bus) : base(bus)
		{
            _bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
        }

		public override int PriorityNum {
			get {
				return (int)InitPrio.STATISTICS;
			}
		}

        public Dictionary<string, float> Stats {
            get {
                return _stats;
            }
        }

		protected override void DeInitializeSelf()
		{

		}

		protected override void InitializeSelf()
		{
			// Initialization completes at once; the statistics data itself arrives separately by
			// message.
			IsInitializedSelf = true;
		}

        public void IncrementStat(string statName, float amount)
        {
            if (_stats.ContainsKey(statName))
            {
                // A missing statistic starts from the amount alone. An existing 3 plus 2 is set to
                // 5.
                SetStat(statName, _stats[statName] + amount);
            }
            else
            {
                SetStat(statName, amount);
            }
        }
        
        public float GetStatValue(string statName)
        {
            if (_stats.ContainsKey(statName))
            {
                return _stats[statName];
            }

            // An unknown statistic reads as 0 and is not added to the dictionary.
            return 0;
        }

        public void SetStat(string stat, float value)
        {
            float oldValue = GetStatValue(stat);
            // The indexer adds a new key or overwrites an existing one.
            _stats[stat] = value;
            // Published on every set, even when the value is unchanged.
            _bus.Publish(new StatisticChangedMessage(this, stat, value, oldValue));
        }
     
        private void OnUserReceived(UserDataReceivedMessage response)
        {
            // Replaces the dictionary wholesale with the one carried by the user data.
            _stats = response.UserData.Statistics;
            _bus.Publish(new StatisticsReceivedMessage(this));
        }
    }
}
