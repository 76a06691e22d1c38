/*
 * Puts hard-locked conversions last. Among the others a higher MinLevel comes first, while among
 * the hard-locked ones a lower MinLevel comes first; for example, unlocked levels 2 and 5 sort as
 * 5, 2.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
	public class ProductConversionComparer 
		: IComparer<IProductConversion>
	{
		public int Compare (IProductConversion itemA, IProductConversion itemB)
		{
			if (itemA.HardLocked != itemB.HardLocked)
			{
				if (itemA.HardLocked)
				{
					return 1;
				}
				return -1;
			}
			if (itemA.MinLevel > itemB.MinLevel)
			{
				return itemA.HardLocked ? 1 : -1;
			}
			if (itemA.MinLevel < itemB.MinLevel)
			{
				return itemA.HardLocked ? -1 : 1;
			}
			return 0;
		}
	}
}
