/*
 * Three lowercase reward tiers, from bronze = 0 to gold = 2.
 */
namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    public enum GambleRewardType
    {
        bronze,
    
        silver,
        
        gold
    }
}
