/*
 * Mecanim animation player whose InputRequired is false while its NPCController agent is moving.
 */
using GalsaNia.Animations;

namespace GalsaNia.Quatatia.Modules.Villagers.Scripts
{
    public class NPCAnimationPlayer : SimpleMecanimAnimationPlayer
    {
        public NPCController Agent;

        public override bool InputRequired
        {
            get
            {
                return !Agent.Moving && base.InputRequired;
            }
        }
    }

}
