/*
 * Published when an entity arrives at a named waypoint, and carries that entity and the waypoint
 * identifier. MoveToWaypointJob publishes it just before marking itself done.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Terrain.Navigation;

namespace GalsaNia.Quatatia.Modules.Agents.Jobs.Messages
{
    public class WaypointReachedMessage : MessageBase
    {
        public WaypointReachedMessage (object sender, GameEntity entity, string waypointIdentifier) : base(sender)
        {
            WaypointIdentifier = waypointIdentifier;
            Entity = entity;
        }

        public string WaypointIdentifier { get; private set; }
        public GameEntity Entity { get; private set; }
    }
}
