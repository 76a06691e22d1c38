/*
 * Drag data contract: a sprite, the drag source object, a position Transform and a
 * DragDropControle.
 */
using GalsaNia.Quatatia.Input.DragDrop;
using UnityEngine;

namespace GalsaNia.Scripts.UI
{
	public interface IDragObjectDataProvider
	{
		Sprite Sprite { get; }
		object DragSource { get; }
		Transform DragObjectPosition { get; }
		DragDropControle DragControle { get; }
	}
}
