/*
 * Message carrying the vector direction of a clicked move arrow, set only at construction.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

public class MoveArrowClickedMessage : MessageBase
{
    public MoveArrowClickedMessage(object sender, Vector2 direction) : base(sender)
    {
        Direction = direction;
    }

    public Vector2 Direction
    {
        get;
        private set;
    }
}
