/*
 * Carries a wanted player visibility and an animation name, both fixed at construction. It states
 * a visibility value rather than flipping the current one.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Player.Messages
{
    public class TogglePlayerVisibilityMessage : MessageBase
    {
        public TogglePlayerVisibilityMessage(object sender, bool playerVisible, string startAnimation) : base(sender)
        {
            PlayerVisible = playerVisible;
            StartAnimation = startAnimation;
        }

        public bool PlayerVisible { get; private set; }
        public string StartAnimation { get; private set; }
    }
}
