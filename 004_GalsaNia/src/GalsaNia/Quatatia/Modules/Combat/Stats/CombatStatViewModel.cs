/*
 * Shows a combat stat's name, value and icon, rebuilding them whenever SetData is called. A null
 * stat hides the object, and after OnDestroy any further refresh is ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Combat.Stats {

	public class CombatStatViewModel : ViewModelBehavior {
		public Text Name;
		public Text Value;
		public Image Icon;

		private CombatStat _stat;
		/// <summary>
		/// Set in OnDestroy so Refresh no longer touches the destroyed object's widgets.
		/// </summary>
		private bool _destroyed;
		
		public void SetData(CombatStat stat) {
			_stat = stat;
			Refresh();
		}

		public void OnDestroy() {
			_destroyed = true;
		}

		IEnumerator DelayedRefresh() {
			yield return new WaitForSeconds(3);
			Refresh();
		}

		private void Refresh() {
			if (_destroyed) {
				return;
			}

			if (_stat == null) {
				gameObject.SetActive(false);

			} else {
				gameObject.SetActive(true);

				if (Name != null) {
					Name.text = CombatStat.GetName(_stat.Type);
				}
				if (Value != null) {
					Value.text = _stat.Value + "";
				}
				if (Icon != null) {
					Icon.sprite = IconUtils.GetIcon(CombatStat.GetIcon(_stat.Type));
				}
			}
		}
	}

}
