namespace GalsaNia.Quatatia.Modules.Statistics
{
    /// <summary>
    /// Counting form of IStatistics.IncrementStat: each call adds one to the stat.
    /// </summary>
    public static class StatisticsExtensions
    {
        public static void IncrementStat(this IStatistics statistics, string statName)
        {
            statistics.IncrementStat(statName, 1);
        }
    }
}
