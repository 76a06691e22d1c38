/*
 * Park manager whose UserId override returns the id passed to its constructor; every other
 * dependency is handed unchanged to ZooMobileParkManager.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Games.ZooMobile
{
    public class FriendParkManager : ZooMobileParkManager
    {
        /// <summary>
        /// Readonly, so each instance stays tied to one user id for its whole lifetime.
        /// </summary>
        private readonly string _userId;

        public FriendParkManager(IMessageBus messageBus, ParkService parkService, IEntityManager entityManager, IUserManager userManager, string userId, IFollowerManager followerManager, ITerrain terrain) : base(messageBus, parkService, entityManager, userManager, followerManager, terrain)
        {
            _userId = userId;
        }

        protected override string UserId
        {
            get { return _userId; }
        }
    }
}
