/*
 * Marks an area for an Atmo object of a given visual type; it runs in edit mode and draws a yellow
 * gizmo.
 */
using UnityEngine;
using GalsaNia.TerainCreation.RoomTiles;

namespace GalsaNia.Quatatia.Modules.Atmo
{
	[ExecuteInEditMode]
	public class RandomAtmoObject : AbstractContent
	{
		public override Color GizmoColor
		{
			get { return Color.yellow; }
		}

		public AtmoObjectVisualType Type;

		public Vector3 Position { get; set; }
	}
}
