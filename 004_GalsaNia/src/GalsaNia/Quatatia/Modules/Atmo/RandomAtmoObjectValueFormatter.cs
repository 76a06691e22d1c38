/*
 * Writes a RandomAtmoObject as a versioned record of type, centre position, width and height, and
 * reads the same fields back in that order.
 */
using UnityEngine;
using System;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	internal class RandomAtmoObjectValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<RandomAtmoObject>
	{
		private const int Version = 2;

		public Type FormattedType { get { return typeof(RandomAtmoObject); } }

		public void Write(RandomAtmoObject source, IBinarySerializer target)
		{
			target.Write(Version);
			target.Write((int) source.Type);
			// Stores the area's centre rather than its corner: half the width is added on x and
			// half the height is subtracted on z. For example, localPosition (10,0,20) with width
			// 4 and height 6 is written as (12,0,17), and Read assigns that value to Position as
			// it is.
			target.Write(source.transform.localPosition + new Vector3(source.Width / 2f, 0, -source.Height / 2f));
			target.Write(source.Width);
			target.Write(source.Height);
		}

		public RandomAtmoObject Create()
		{
			return new GameObject().AddComponent<RandomAtmoObject>();
		}

		public RandomAtmoObject Read(IBinarySerializer source, RandomAtmoObject target)
		{
			int version = source.Read<int>();

			if (version >= 1)
			{
				target.Type = (AtmoObjectVisualType) source.Read<int>();
				target.Position = source.Read<Vector3>();
				target.Width = source.Read<int>();
				target.Height = source.Read<int>();
			}

			return target;
		}
	}
}
