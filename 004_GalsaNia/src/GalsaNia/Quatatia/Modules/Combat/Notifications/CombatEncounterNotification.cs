/*
 * Popup shown when an enemy is encountered, offering to fight, flee or defeat the enemy at once
 * with a sunstone. ProcessData keeps the notification data; Init enables the defeat button only
 * when the inventory holds at least one product_sunstone and plays the attack sound. StartCombat
 * hands the enemy to the combat manager, Flee reports the avoided combat and starts a timed
 * invulnerability, and DefeatEnemy closes this popup and asks for confirmation before running
 * KillEnemyCommand.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Enemies.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Services;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Combat.Notifications {
    public class CombatEncounterNotification : AbstractNotification<CombatEncounterNotificationData> {
        public Button DefeatButton;
        GameObject _effect;
        CombatEncounterNotificationData _combatData;

        protected override void ProcessData(CombatEncounterNotificationData data) {
            _combatData = data;
        }

        protected override void Init() {
            DefeatButton.interactable = _serviceLocator.GetService<IInventoryManager>().GetProductCount("product_sunstone") > 0;
            _serviceLocator.GetService<Sound.ISoundManager>().PlaySound("slug_attack");
        }

        public void StartCombat() {


            _serviceLocator.GetService<ICombatManager>().StartCombat(((CombatEncounterNotificationData)Data).EncounteredEnemy);
            Close();
        }

        public void Flee() {
            // Notifies the caller before closing; the invulnerability coroutine runs through the
            // ICoroutineStarter service rather than this component.
            _combatData.OnCombatAvoided();
            Close();
			_serviceLocator.GetService<ICoroutineStarter>().StartCoroutine (InvulnerablePlayer ());
        }

		IEnumerator InvulnerablePlayer () {

            //prevent player from being re-encountered within 10sec
            PlayerModule.Instance.SetMayBeAttacked (false, MayNotBeAttackedReason.Invulnerable);

            // The effect is parented to the player's rendered prefab at its origin, so it follows
            // the player until it is destroyed once the wait ends and the Invulnerable reason is
            // lifted.
            var effect = Resources.Load<GameObject>("Prefabs/Effects/InvincibleEffect");
			_effect = Instantiate (effect);
			_effect.transform.SetParent ((PlayerModule.Instance.Owner.Renderer as MeshRenderModule).PrefabInstance.transform);
			_effect.transform.localPosition = Vector3.zero;
			yield return new WaitForSeconds (10);
			PlayerModule.Instance.SetMayBeAttacked (true, MayNotBeAttackedReason.Invulnerable);
			Destroy (_effect);
		}

        public void DefeatEnemy() {
            // Sets DontReEnque on the stored data before this popup closes.
            _combatData.PopupFlags |= PopupFlag.DontReEnque;
            Close();
            String text = Loca.Get("confirm_defeat_encounter_text");
            String title = Loca.Get("confirm_defeat_encounter_title");

            EnemyDataProvider encounter = ((CombatEncounterNotificationData)Data).EncounteredEnemy;

            // OK looks up the slot holding product_sunstone and runs KillEnemyCommand with it and
            // the encounter; cancelling calls OnCombatAvoided instead.
            _bus.Publish(new ShowTextMessage(this, text, title, "icon_sunstone", new[] { new NotificationButton(Loca.Get("alert_button_ok"), not =>
            {
                IInventorySlot slot = _serviceLocator.GetService<IInventoryManager>().GetSlotForProduct("product_sunstone");
                KillEnemyCommand cmd = new KillEnemyCommand(encounter, slot);
                cmd.Execute();
            }, NotificationButtonType.Blue) }, false, new NotificationDelegate(not =>
            {
                // Notification got canceled. Notify caller
                _combatData.OnCombatAvoided();
            })));
        }
    }
}
