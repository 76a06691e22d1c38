/*
 * Drop handler contract: a drop check and the drop itself, pointer enter and exit, and drag start
 * and stop.
 */
using UnityEngine.EventSystems;

namespace GalsaNia.Scripts.UI
{
	public interface IDropHandler
	{
		bool CheckDrop ();
		void Drop ();
		
		void PointerEntered(PointerEventData eventData);
		void PointerExited (PointerEventData eventData);
		
		void DragStarted ();
		void DragStopped ();
	}
}
