/*
 * Lets the player pick a combatant as a skill target. HighlightTarget shows a pin that stays after
 * clicks and carries the icon of the skill's first action. Clicking that pin reports the owning
 * entity to the input manager as a selected entity.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park.EntityModules;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Combat.Entities
{
    public class CombatantTargetModule : IGameEntityModule, IPinActionHandler
    {
        private IInputManager _input;
        private ICombatant _combatant;

        public CombatantTargetModule(IInputManager inputManager, ICombatant combatant)
        {
            _input = inputManager;
            _combatant = combatant;
        }

        public GameEntity Owner { get; set; }

        public void HighlightTarget(ICombatSkill skill)
        {
            // First throws if the skill has no actions.
            string iconName = skill.Actions.First().GetUIData().IconNameHighRes;
            // Enemy combatants get an offset of 50 and all others 120.
            int offsetY = _combatant.Data.Faction == CombatFaction.Enemy ? 50 : 120;

            Owner.GetModule<PinModule>().ShowPin(new PinConfig("choose_skill_target", PinBaseType.Info)
            {
                IconName = iconName,
                RemoveOnClick = false,
                Layer = PinLayerType.alwaysVisible,
                OffsetY = offsetY
            });
        }

        public void CommitPinAction(PinConfig pinConfig)
        {
            // Only the target-choice pin is forwarded; other pin types on this entity are ignored.
            if (pinConfig.PinType == "choose_skill_target")
            {
                _input.InjectEntitySelected(Owner);
            }
        }
    }
}
