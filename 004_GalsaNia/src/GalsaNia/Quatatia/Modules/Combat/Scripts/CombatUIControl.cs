/*
 * Shows or hides the combat HUD when a ToggleCombatUIMessage arrives. It sets every ToHide object
 * to the opposite visibility and, when showing, fills the character card list with the
 * player-faction combatants.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Helper;
using System;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using System.Linq;
namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
	public class CombatUIControl : MonoBehaviour
	{
		public GameObject[] ToHide;
		public ListConfig CharacterInfoConfig;
		private ListProvider<ICombatant, CharacterInfoViewModel> _characterListProvider;
		void Awake()
		{
			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Subscribe<ToggleCombatUIMessage>(new Action<ToggleCombatUIMessage>(this.OnToggleUI));
			// The HUD starts hidden; the bus subscription does not depend on the object being
			// active, so the message can still show it.
			this.gameObject.SetActive(false);
		}

		private void OnToggleUI(ToggleCombatUIMessage obj)
		{
			foreach (GameObject hide in this.ToHide)
			{
				hide.SetActive(!obj.Visible);
			}
			this.gameObject.SetActive(obj.Visible);
			if (obj.Visible)
			{
				this.RefreshCharacterInfos(obj.Combatants);
			}
		}

		private void RefreshCharacterInfos(IEnumerable<ICombatant> combatants)
		{
			// The provider is created on the first visible toggle and reused for later ones.
			if (this._characterListProvider == null)
			{
				this._characterListProvider = new ListProvider<ICombatant, CharacterInfoViewModel>(this.CharacterInfoConfig)
				{
					UpdateDelegate = this.UpdateInfo
				};
			}

			// Only player-faction combatants get cards; for example, two players and three enemies
			// produce two cards.
			this._characterListProvider.UpdateData(combatants.Where(e=> e.Data.Faction == CombatFaction.Player));
		}

		private void UpdateInfo(CharacterInfoViewModel comp, ICombatant data)
		{
			// Assigning Combatant triggers the card's own refresh.
			comp.Combatant = data;
		}
	}
}
