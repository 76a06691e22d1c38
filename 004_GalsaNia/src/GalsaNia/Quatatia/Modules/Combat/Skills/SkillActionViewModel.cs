/*
 * Shows one skill action as an icon and a text, refreshing the display each time the Action
 * property is assigned; a null action hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Combat.Skills {
	public class SkillActionViewModel : MonoBehaviour {
		public Image Icon;
		public Text Text;

		public bool DisplayFullText;

		private ISkillAction _action;

		public ISkillAction Action {
			get { return _action; }
			set {
				_action = value;
				Refresh();
			}
		}

		private void Refresh() {
			if (Action == null) {
				gameObject.SetActive(false);

			} else {
				gameObject.SetActive(true);
				var uiData = Action.GetUIData();
				if (Icon != null) {
					Icon.sprite = IconUtils.GetIcon(uiData.IconName);
				}
				if (Text != null) {
					// The full text is used only when DisplayFullText is set and the action
					// provides a non-empty full text; otherwise the short text is shown.
					Text.text = DisplayFullText && !string.IsNullOrEmpty(uiData.FullText) ? uiData.FullText : uiData.ShortText;
				}
			}
		}
	}

}
