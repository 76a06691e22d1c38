/*
 * Standard tooltip view: shows the title and text, hiding each line whose string is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public class ToolTipView : BaseToolTipView<ToolTipConfig>
	{
		public Text Title;
		public Text Text;

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
		}

		public override void SetData(ToolTipConfig data)
		{
			Title.text = data.Title;
			Title.gameObject.SetActive(!string.IsNullOrEmpty(data.Title));
			Text.text = data.Text;
			Text.gameObject.SetActive(!string.IsNullOrEmpty(data.Text));
		}
	}

}
