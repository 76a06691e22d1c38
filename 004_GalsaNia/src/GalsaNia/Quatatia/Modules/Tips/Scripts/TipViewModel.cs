/*
 * Shows one step of a tip: assigning Tip fills the icon, description and a localized title, or
 * hides the object when Tip is null.
 */
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using System.Linq;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
	public class TipViewModel : MonoBehaviour
	{
		public Image Image;
		public Text Name;
		public Text Description;
		
		private VOTipStep _tip;

		public VOTipStep Tip
		{
			get { return _tip; }
			set
			{
				_tip = value;
				Refresh();
			}
		}

		private void Refresh()
		{
			if (Tip == null)
			{
				gameObject.SetActiveWithCheck(false);
				return;
			}

			gameObject.SetActiveWithCheck(true);
			Image.sprite = IconUtils.GetTipIcon(Tip.Image);
			Description.text = Tip.Description;

			// The title takes the parent tip's name, the last character of StepId and the step
			// count. For example, a step id ending in 2 in a 4-step tip gives step_id "2" and
			// step_count "4". Parent is set by VOTip.Initialize.
			var title = Services.Loca.Get("tip_step_title", new string[] { "name", Tip.Parent.Name, "step_id", Tip.StepId.Last().ToString(),
				"step_count", Tip.Parent.Steps.Count.ToString() });

			Name.text = title;
		}

	}
}
