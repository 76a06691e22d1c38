/*
 * Computes a price as a base plus a per-minute rate, rounded up: base 10, rate 2 and 100 s give 10
 * + ceil(3.33) = 14.
 */
using System;

namespace GalsaNia.Quatatia.Helper
{
	public static class Calculations
	{
		public static double SECONDS_TO_MINUTE = 1.0/60.0;
		public static double SECONDS_TO_HOUR = 1.0/(60.0 * 60.0);
		public static double SECONDS_TO_DAY = 1.0/(60.0 * 60.0 * 24.0);
		
		public static uint Price (uint basePrice, double durationPrice, long seconds)
		{
			return basePrice + (uint) Math.Ceiling(durationPrice * seconds * SECONDS_TO_MINUTE);
		}
	}
}
