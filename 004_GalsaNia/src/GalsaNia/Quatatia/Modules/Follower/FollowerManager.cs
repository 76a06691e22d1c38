/*
 * Holds the player's followers. The list is replaced whenever user data arrives, and AddFollower
 * appends newly created followers. Initialization hands the item of every inventory slot of every
 * follower to the product manager.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.User.Messages;
using Object = UnityEngine.Object;


namespace GalsaNia.Quatatia.Modules.Follower
{
    public class FollowerManager : InitializableService, IFollowerManager
    {
        public FollowerManager(IMessageBus messageBus, IProductManager productManager) : base(messageBus)
        {
            _productManager = productManager;
            // _followers stays null until this message arrives, so user data must be received
            // before AddFollower or InitializeSelf is called.
            messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
        }

        private IProductManager _productManager;
        private List<VOFollower> _followers;

        public IEnumerable<VOFollower> Followers => _followers;

        public override int PriorityNum
        {
            // This stays one above the product manager's value, so 4 gives 5, because
            // initialization here calls into that manager.
            get => _productManager.PriorityNum + 1;
        }

        public void AddFollower(VOFollower follower)
        {
            _followers.Add(follower);
        }

        protected override void InitializeSelf()
        {
            _followers.ForEach(f =>
            {
                if (f.Inventory != null)
                {
                    System.Array.ForEach(f.Inventory.Slots,
                        s => { _productManager.InitUserProduct(s.Item); });
                }
            });

            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
        }

        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            // If user data has no followers, the list becomes empty rather than null.
            _followers = msg.UserData.Followers != null
                ? msg.UserData.Followers.ToList()
                : new List<VOFollower>();
        }
    }
}
