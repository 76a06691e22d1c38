/*
 * Named float statistics that can be read, incremented by an amount, or overwritten.
 */
namespace GalsaNia.Quatatia.Modules.Statistics
{
    public interface IStatistics
    {
        float GetStatValue(string statName);
        void IncrementStat(string statName, float amount);
        void SetStat(string stat, float value);
	}
}
