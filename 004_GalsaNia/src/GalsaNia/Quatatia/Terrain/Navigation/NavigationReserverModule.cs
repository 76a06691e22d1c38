/*
 * Entity module that acts as a navigation reserver with fixed flags and, on disposal, releases
 * every claim it holds on any node through NavigationReservations.Instance.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public class NavigationReserverModule : IGameEntityModule, INavigationReserver
    {
        private ReserveFlag _reserveFlags;

        public NavigationReserverModule(GameEntity owner, ReserveFlag flags)
        {
            Owner = owner;
            _reserveFlags = flags;
        }

        #region IGameEntityModule implementation

        public GameEntity Owner { get; set; }

        /// <summary>
        /// Set once in the constructor; Blocks compares it with other reservers' flags.
        /// </summary>
        public ReserveFlag ReserveFlags { get { return _reserveFlags; } }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            NavigationReservations.Instance.ReleasePreviousReservations(this, null);
        }
        #endregion
    }
}
