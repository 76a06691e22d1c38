/*
 * Message carrying its sender and two flags set at construction: playAfterEquip is exposed as
 * PlayerAfterEquip and useTool as AutoUseTool.
 */
namespace GalsaNia.Quatatia.User.Messages
{
    using GalsaNia.Core.Messages;

    public class PlayToolAnimationMessage : MessageBase
    {
        public PlayToolAnimationMessage(object sender, bool playAfterEquip, bool useTool)
            : base(sender)
        {
            PlayerAfterEquip = playAfterEquip;
            AutoUseTool = useTool;
        }

        public bool PlayerAfterEquip { get; private set; }
        public bool AutoUseTool { get; private set; }
    }
}
