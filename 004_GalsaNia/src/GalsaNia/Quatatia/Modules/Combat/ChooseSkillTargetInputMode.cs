/*
 * Input mode that lets the player pick a target for a chosen skill. Start collects the combat
 * entities the skill may target and highlights them. Clicking a valid combatant stores it and
 * stops the mode with Commit, and CommitInternal hands the skill and target to the callback.
 * CleanUp clears the highlight arrows and hides pins on the valid targets. Cancelling invokes no
 * callback.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Park.EntityModules;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat
{
    public class ChooseSkillTargetInputMode : InputMode
    {
        private ICombatSkill _skill;
        private ICombatant _selectedTarget;
        private ICombatant _user;
        private OnSkillAndTargetSelected _onCommit;
        /// <summary>
        /// A deferred LINQ query, so every enumeration re-runs IsValidTarget against the current
        /// combat entities.
        /// </summary>
        private IEnumerable<GameEntity> _validTargets;

        private IMessageBus _bus;

        public ChooseSkillTargetInputMode(ICombatSkill skill, ICombatant user, OnSkillAndTargetSelected onCommit)
        {
            _skill = skill;
            _user = user;
            _onCommit = onCommit;
        }

        public override bool ShouldScrollAtBorder
        {
            get
            {
                return false;
            }
        }

        public override void Start()
        {
            // _bus is only assigned here, so CleanUp relies on Start having run.
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _validTargets = ServiceLocator.Instance.GetService<ICombatManager>().GetCurrentCombatEntities().Where((e) => { return _skill.IsValidTarget(_user, e.GetModule<ICombatant>()); });
            UpdateHighlights();
        }

        private void UpdateHighlights()
        {
            if (_selectedTarget == null)
            {
                if (_skill.TargetType == TargetType.AreaOfEffect)
                {
                    // For area skills only the first valid entity gets HighlightTarget; First()
                    // throws if no entity is valid.
                    _validTargets.First().GetModule<CombatantTargetModule>().HighlightTarget(_skill);
                }
                else
                {
                    foreach (GameEntity target in _validTargets)
                    {
                        target.GetModule<CombatantTargetModule>().HighlightTarget(_skill);
                    }
                }
            }
            else
            {
                IEnumerable<GameEntity> sTarget = Enumerable.Repeat(_selectedTarget.Owner, 1);
                // The selected entity goes in the first set and every other valid entity in the
                // second, with a (0, 120) offset.
                _bus.Publish(new ShowEntityHighlightArrowsMessage(this, sTarget, _validTargets.Except(sTarget), null, new Vector3(0, 120)));
            }
        }

        public override void OnEntitySelected(GalsaNia.Core.Game.Entities.GameEntity entity)
        {
            base.OnEntitySelected(entity);

            ICombatant combatant = entity.GetModule<ICombatant>();
            // Entities without a combatant module, or failing IsValidTarget, are ignored and the
            // mode stays open.
            if (combatant != null && _skill.IsValidTarget(_user, combatant))
            {
                _selectedTarget = combatant;
                ServiceLocator.Instance.GetService<IInputManager>().StopInputMode(InputModeStop.Commit);
            }
        }

        protected override void CancelInternal()
        {
        }

        protected override void CommitInternal()
        {
            _onCommit.Invoke(_skill, _selectedTarget);
        }

        protected override void CleanUp()
        {
            _bus.Publish(new ShowEntityHighlightArrowsMessage(this));

            // Hides pins on every entity that is valid at clean-up time, because the query is
            // re-evaluated here.
            foreach (GameEntity target in _validTargets)
            {
                target.GetModule<PinModule>().HideAllPins();
            }
        }
    }
}
