/*
 * Connection levels from broken = 0 through low and mid to high = 3.
 */
namespace GalsaNia.Scripts.Services
{
	public enum ConnectionStrenght
	{
		broken=0, low=1, mid=2, high=3
	}
}
