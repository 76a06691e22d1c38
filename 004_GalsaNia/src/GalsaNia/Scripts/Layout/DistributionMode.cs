/*
 * Layout distribution modes: Default is 0 and EvenOffset is 1.
 */
namespace GalsaNia.Scripts.Layout
{
	public enum DistributionMode
	{
		Default,
		EvenOffset
	}
}
