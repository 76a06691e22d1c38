/*
 * Animal context menu that also shows the remaining production time. It is placed at the
 * renderer's prefab instance, refreshes the time once a second, closes itself when the time runs
 * out, and stops the repeating call on DeInit.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine.UI;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
	public class AnimalProductionContextMenu : AnimalContextMenu
	{
		public Text Time;

		protected override Vector3 GetWorldPosition()
		{
			if (_entity != null)
			{
				return (_entity.Renderer as MeshRenderModule).PrefabInstance.transform.position;
			}

			return Vector3.zero;
		}

		public override void Init ()
		{
			base.Init ();

			// The string must match the UpdateTime method name, or the repeating refresh never
			// runs.
			InvokeRepeating ("UpdateTime", 0f, 1f);
		}

		protected override void DeInit ()
		{
			base.DeInit ();

			CancelInvoke ();
		}

		private void UpdateTime()
		{
			long remainingSeconds = _animal.CompletionTime.GetRemainingSeconds();
			Time.text = DateUtils.timeSpanString (remainingSeconds, false);

			if (remainingSeconds <= 0)
				Close ();
		}
	}
}
