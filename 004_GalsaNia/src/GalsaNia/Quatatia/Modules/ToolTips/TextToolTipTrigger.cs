/*
 * Shows a standard tooltip with a localized title and text, looked up at each show. It passes
 * itself as the trigger so the manager can match it later.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public class TextToolTipTrigger : BaseToolTipTrigger
	{
		public string TextLocaKey;
		public string TitleLocaKey;

		protected override void CreateToolTip(Vector2 position)
		{
			ToolTipManager.Instance.ShowToolTip(new ToolTipConfig(Services.Loca.Get(TitleLocaKey), Services.Loca.Get(TextLocaKey), this), position);
		}

	}
}
