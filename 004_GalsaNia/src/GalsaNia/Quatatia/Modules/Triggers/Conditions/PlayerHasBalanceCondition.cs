/*
 * Reports progress equal to the condition's Target while the player's balance in the chosen
 * currency passes the chosen comparison, and 0 otherwise. It re-evaluates whenever a
 * BalanceChanged message arrives on the bus.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class PlayerHasBalanceCondition : VOCondition
    {
        public PlayerHasBalanceCondition()
        {
            
        }

        [JsonProperty("currency")]
        public Currency Currency { get; set; }

        [JsonProperty("compare_type")]
        public CompareType CompareType { get; set; } 

        /// <summary>
        /// Progress is all-or-nothing. Both comparisons include equality, so with Target 100 a
        /// balance of exactly 100 returns 100 for GreaterThan and also for LessThan. Any other
        /// CompareType returns 0.
        /// </summary>
        protected override int CalcProgress()
        {
            var bal = ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency);
            switch (this.CompareType)
            {
                case CompareType.GreaterThan:
                    return (bal >= Target) ? (int)Target : 0;

                case CompareType.LessThan:
                    return (bal <= Target) ? (int)Target : 0;

                default:
                    return 0;
            }

        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<BalanceChanged>(OnBalanceChanged));
        }

        private void OnBalanceChanged(BalanceChanged obj)
        {
            RefreshProgress();
        }
    }
}
