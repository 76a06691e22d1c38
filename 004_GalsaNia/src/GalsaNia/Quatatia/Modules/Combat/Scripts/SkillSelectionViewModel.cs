/*
 * Shows one selectable skill in a list and, on click, passes the skill up to whichever ancestor
 * handles "OnSkillSelected". The object hides itself while no skill is set.
 */
using GalsaNia.Quatatia.Modules.Combat.Skills;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
    public class SkillSelectionViewModel : MonoBehaviour
    {
        public CombatSkillViewModel SkillVM;

        public ICombatSkill Skill { get; private set; }

        public void SetData(ICombatSkill skill, ICombatant user)
        {
            Skill = skill;

            Refresh();
        }

        private void Refresh()
        {
            // A null skill deactivates the whole entry rather than showing an empty slot.
            gameObject.SetActive(Skill != null);
            SkillVM.SetData(Skill, 1);
        }

        public void OnClick()
        {
            // Unity calls OnSkillSelected on this object and on every parent.
            SendMessageUpwards("OnSkillSelected", Skill);
        }
    }
}
