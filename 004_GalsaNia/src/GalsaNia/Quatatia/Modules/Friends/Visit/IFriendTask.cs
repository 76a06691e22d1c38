/*
 * A task on a GameEntity with a settable Done flag and a DoneChanged event. Clone returns another
 * IFriendTask.
 */
using System;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Friends.Visit
{
    public interface IFriendTask
    {
        event EventHandler DoneChanged;

        GameEntity Entity { get; }
        bool Done { get; set; }
        IFriendTask Clone();
        void Activate();
        void Focus();
    }
}
