/*
 * Shows one equipment socket as a row: hidden when no socket is set, otherwise active with either
 * the socketed skill or an empty overlay. SetData stores the socket and a drop flag, then redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class EquipmentSocketViewModel : ViewModelBehavior {
        public CombatSkillViewModel SkillView;
        public Transform EmptyOverlay;

        public IEquipmentSocket Socket {
            get; private set;
        }

        /// <summary>
        /// Defaults to true when SetData is called without the second argument.
        /// </summary>
        public bool MayDrop { get; private set; }

        public void SetData(IEquipmentSocket socket, bool mayDrop = true) {
            Socket = socket;
            MayDrop = mayDrop;
            Refresh();
        }

        private void Refresh() {
            if(Socket == null) {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            // Without a skill view only the row's active state changes. A filled socket shows the
            // ICombatSkill of its product's template and hides the overlay; an empty one clears
            // the skill view and shows the overlay.
            if(SkillView != null) {
                if(Socket.Item != null) {
                    if(EmptyOverlay != null) {
                        EmptyOverlay.gameObject.SetActive(false);
                    }
                    var skill = Socket.Item.ProductTemplate.GetExtensionData<ICombatSkill>();
                    SkillView.SetData(skill, 0);
                }
                else {
                    if(EmptyOverlay != null) {
                        EmptyOverlay.gameObject.SetActive(true);
                    }
                    SkillView.SetData(null, 0);
                }
            }
        }
    }
}
