/*
 * Context menu for the portal entity that shows a countdown. UpdateTime runs at once and then
 * every second; it refreshes the remaining time and switches the title between the portal-closes
 * and next-portal-opens text as IsPortalOpen changes. DeInit cancels the repeating call.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.DailyMap.Scripts
{

	public class PortalContextMenu : ContextMenuBase
	{
		public Text Name;
		public Text Time;
		
		private PortalModule _portal;

		protected override Vector3 GetWorldPosition()
		{
			// Falls back to the origin when no entity is attached; otherwise the menu anchors to
			// the mesh prefab instance.
			if (_entity != null)
			{
				return (_entity.Renderer as MeshRenderModule).PrefabInstance.transform.position;
			}
			return Vector3.zero;
		}

		public override void Init ()
		{
			base.Init ();
			
			_portal = _entity.GetModule<PortalModule> ();

			InvokeRepeating("UpdateTime", 0, 1);
			// The title is set here too, so it is correct before the first UpdateTime tick runs.
			Name.text = _portal.IsPortalOpen ? Loca.Get ("portal_closes_time_title") : Loca.Get ("next_portal_opens_time_title");
		}

		protected override void DeInit ()
		{
			base.DeInit ();

			CancelInvoke ();
		}
		
		private void UpdateTime()
		{
			var seconds = _portal.CompletionTime.GetRemainingSeconds ();
			Time.text = DateUtils.timeSpanString (seconds);
			Name.text = _portal.IsPortalOpen ? Loca.Get ("portal_closes_time_title") : Loca.Get ("next_portal_opens_time_title");
		}
	}
}
