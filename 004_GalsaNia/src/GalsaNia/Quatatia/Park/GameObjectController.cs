/*
 * Plain data holders for park objects. A definition lists its component references, its occupied
 * cells, its type and optional combat skill animation names. LevelInfo carries a named level's
 * position, caching and shadow flags.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Core;

namespace GalsaNia.Quatatia.Park
{
    /// <summary>
    /// One component of a game object definition, naming the skin, state, animation and effect it
    /// uses.
    /// </summary>
    public class GameObjectComponentRef
    {
        public string id;
        public string type;
        public string skin;
        public string skin_shadow;
        public string resourcePack;
        public string state;

        public string animationBundleId;

        public string visualstate; //!< needed for objects like scenery etc
        public string animationcompletestate;

        public string animation;
        public string effect;

        public bool interruptable;
    }

    /// <summary>
    /// Components and CombatSkillAnimations are not created here and stay null until assigned.
    /// </summary>
    public class GameObjectDefinition
    {
        public string Id;
        public List<GameObjectComponentRef> Components { set; get; }

        public Core.Game.CellSet occupation;
        public string type;

        public Dictionary<Modules.Combat.Skills.CombatSkillAnimation, string> CombatSkillAnimations { set; get; }
    }

    public class LevelInfo
    {
        public LevelInfo()
        {
            // Shadows stay off unless a caller sets the flag.
            this.ForceShadow = false;
        }

        public string Name { set; get; }
        public int PosX { set; get; }
        public int PosY { set; get; }
        public int PosZ { set; get; }
        public bool Cache { set; get; }
        public bool ForceShadow { set; get; }
    }
}
