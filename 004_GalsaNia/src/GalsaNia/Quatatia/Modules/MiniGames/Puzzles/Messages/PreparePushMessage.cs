/*
 * Bus message naming a movable object and a ready flag; MovableDataProvider shows its push pin
 * only when Prepare is true and Target is its own visualization.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Messages
{
    public class PreparePushMessage : MessageBase
    {
        public bool Prepare { get; private set; }
        public MovableObject Target { get; set; }

        public PreparePushMessage(object sender, MovableObject target, bool prepare) : base(sender)
        {
            Prepare = prepare;
            Target = target;
        }
    }
}
