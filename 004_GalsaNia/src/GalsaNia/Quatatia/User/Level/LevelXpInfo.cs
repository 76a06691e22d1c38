/*
 * Pairs a level number with its xp_needed XP threshold.
 */
namespace GalsaNia.Quatatia.User.Level
{
	public class LevelXpInfo
	{
		public LevelXpInfo ()
		{
		}
		
		public int Level { get; set; }

		[Newtonsoft.Json.JsonProperty("xp_needed")]
		public long XpNeeded { get; set; }
	}
}
