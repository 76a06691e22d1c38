/*
 * Holds per-object settings for an Atmo object: its map themes, visual type, scale range and
 * whether it may rotate.
 */
using GalsaNia.Quatatia.Terrain;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	public class AtmoObjectInfo : PathBlockerComponent
	{
		public MapTheme[] Themes;
		public AtmoObjectVisualType Type;
		public float MinScale;
		public float MaxScale;
		public bool Rotatable;
	}
}
