/*
 * Writes an AtmoObject to a binary stream as a versioned record and reads it back. Write always
 * emits the current version, then id, special id, type as an int, world position, local Euler
 * angles and local scale. Read must consume the fields in that same order. Create supplies a fresh
 * GameObject carrying an AtmoObject for Read to fill.
 */
using UnityEngine;
using System;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	internal class AtmoObjectValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<AtmoObject>
	{
		private const int Version = 2;

		public Type FormattedType { get { return typeof(AtmoObject); } }

		public void Write(AtmoObject source, IBinarySerializer target)
		{
			target.Write(Version);
			target.Write(source.Id);
			target.Write(source.SpecialId);
			target.Write((int) source.Type);
			target.Write(source.transform.position);
			target.Write(source.transform.localEulerAngles);
			target.Write(source.transform.localScale);
		}

		public AtmoObject Create()
		{
			return new GameObject().AddComponent<AtmoObject>();
		}

		public AtmoObject Read(IBinarySerializer source, AtmoObject target)
		{
			int version = source.Read<int>();

			// A version below 1 reads nothing after the version number, and target comes back
			// unchanged.
			if (version >= 1)
			{
				target.Id = source.Read<string>();
				target.SpecialId = source.Read<string>();
				target.Type = (AtmoObjectType) source.Read<int>();
				target.Position = source.Read<Vector3>();

				// Rotation exists only from version 2 on, so a version 1 record goes straight from
				// position to scale and leaves Rotation untouched.
				if (version >= 2)
				{
					target.Rotation = source.Read<Vector3>();
				}

				target.Scale = source.Read<Vector3>();
			}

			return target;
		}
	}
}
