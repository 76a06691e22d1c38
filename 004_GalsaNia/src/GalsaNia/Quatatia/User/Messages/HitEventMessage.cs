/*
 * Message that carries a Vector3 position along with its sender; the position is fixed at
 * construction.
 */
namespace GalsaNia.Quatatia.User.Messages
{
    using GalsaNia.Core.Messages;
    using UnityEngine;

    public class HitEventMessage : MessageBase
    {
        public HitEventMessage(object sender, Vector3 position)
            : base(sender)
        {
            Position = position;
        }

        public Vector3 Position { get; private set; }
    }
}
