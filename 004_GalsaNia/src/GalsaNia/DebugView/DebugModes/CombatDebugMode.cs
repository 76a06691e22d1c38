using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat;
using UnityEngine;

namespace GalsaNia.DebugView.DebugModes
{
    /// <summary>
    /// Lets testers defeat all combatants of the player or the enemy side in the current combat.
    /// </summary>
    public class CombatDebugMode : GalsaNia.Code.Scripts.DebugView.AbstractDebugMode
    {
        /// <summary>
        /// The Combat manager to get the current combat instance
        /// </summary>
        private ICombatManager _combatManager;

        public CombatDebugMode() {}

        public override GalsaNia.Code.Scripts.DebugView.DebugViewCategory Category
        {
            get { return GalsaNia.Code.Scripts.DebugView.DebugViewCategory.Test; }
        }

        /// <summary>
        /// Gets the CombatManager.
        /// </summary>
        /// <value>
        /// The CombatManager.
        /// </value>
        private ICombatManager CombatManager
        {
            get
            {
                // The lookup is retried on every access until the locator returns a non-null
                // manager; after that the result is cached.
                if (_combatManager == null)
                {
                    _combatManager = ServiceLocator.Instance.GetService<ICombatManager>();
                }

                return _combatManager;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description
        {
            get
            {
                return "See infos on the current combat and modify data.";
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                return "Combat";
            }
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public override int Priority
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Prints the scroll view content.
        /// </summary>
        public override void PrintScrollViewContent()
        {
            // empty for now
        }

        /// <summary>
        /// Prints the static content.
        /// </summary>
        public override void PrintStaticContent()
        {
            // The kill buttons stay shown even when no combat is active; this label is only a
            // notice.
            if (!CombatManager.CombatActive)
            {
                GUILayout.Label("No combat active!");
            }

            if (GUILayout.Button("Kill player faction"))
            {
                KillFaction(CombatFaction.Player);
            }

            if (GUILayout.Button("Kill enemy faction"))
            {
                KillFaction(CombatFaction.Enemy);
            }
        }

        /// <summary>
        /// Kills the faction.
        /// </summary>
        /// <param name="faction">The faction.</param>
        private void KillFaction(CombatFaction faction)
        {
            // Every entity is assumed to have an ICombatant module; a null module would throw when
            // its Data is read below.
            IEnumerable<ICombatant> combatants = CombatManager.GetCurrentCombatEntities().Select(e => e.GetModule<ICombatant>());
            foreach (ICombatant combatant in combatants)
            {
                if (combatant.Data.Faction == faction)
                {
                    // Damage equal to maximum health, which defeats the combatant when its current
                    // health is at most its maximum.
                    combatant.ReceiveDamage(combatant.Data.MaxHealth);
                }
            }
        }
    }
}
