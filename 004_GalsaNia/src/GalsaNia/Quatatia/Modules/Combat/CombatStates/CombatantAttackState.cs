/*
 * Base for one combatant's action; implementations must invoke onDone when the action ends, or the
 * faction turn stalls.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.CombatStates {
    public abstract class CombatantAttackState  {


         public abstract void Execute(ICombatant combatant, Action onDone, IEnumerable<ICombatant> combatants);
     }
 }
