/*
 * Forwards the pointer-stopped call to the notification's StopCatchPointer, which freezes the
 * pointer and resolves the catch.
 */
using GalsaNia.Quatatia.Modules.Fishing.Notifications;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Scripts
{
	public class CatchPointerViewModel : MonoBehaviour
	{
		public CatchFishNotification Notification;

		public void OnPointerStopped()
		{
			Notification.StopCatchPointer();
		}
	}
}
