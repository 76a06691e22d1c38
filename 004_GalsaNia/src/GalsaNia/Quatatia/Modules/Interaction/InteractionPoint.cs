/*
 * Scene marker that gives the grid cell and euler rotation of an interaction spot from its
 * transform. When selected in the editor, it draws a translucent flat box offset half a unit along
 * Z.
 */
using GalsaNia.Core.Game;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Interaction
{
	public class InteractionPoint : MonoBehaviour
	{
		public bool FindLowestCell;
		public string AnimationState;
		
		public Cell Cell
		{
			get
			{
				return transform.position.FromWorldCell();
			}
		}

		public Vector3 Rotation
		{
			get
			{
				return transform.rotation.eulerAngles;
			}
		}

		void OnDrawGizmosSelected()
		{
			Color gizmoColor = Color.white;
			gizmoColor.a = 0.5f;
			Gizmos.color = gizmoColor;
			Gizmos.DrawCube(transform.position + new Vector3(0, 0, 0.5f), new Vector3(1, 0.2f, 1));
		}
	}
}
