/*
 * Two genders; Male is 0, so an unset Gender field reads as Male.
 */
namespace GalsaNia.Quatatia.Modules.Player
{
	public enum Gender
	{
		Male,
		Female,
	}
}
