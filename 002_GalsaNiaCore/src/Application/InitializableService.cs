using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Base of the game's initializable services. Initialize runs InitializeSelf once until the
    /// next DeInitialize; the subclass sets IsInitializedSelf when its own work is done, which may
    /// be later (after a server reply). IsInitialized also needs every dependency initialized.
    /// DeInitialize runs DeInitializeSelf, then disposes the subscriptions given to
    /// AddSubscribtionForCleanup, and makes the service initializable again.
    /// </summary>
    public abstract class InitializableService : IInitializableService
    {
        protected IMessageBus _bus;

        private readonly List<MessageSubscriptionToken> _cleanupTokens = new List<MessageSubscriptionToken>();
        private bool _initializeCalled;

        protected InitializableService(IMessageBus bus)
        {
            _bus = bus;
        }

        /// <summary>
        /// Services without their own priority come up with priority 0.
        /// </summary>
        public virtual int PriorityNum
        {
            get { return 0; }
        }

        /// <summary>
        /// Services that must be initialized before this one starts; null entries are ignored.
        /// </summary>
        protected virtual IEnumerable<IInitializable> Dependencies
        {
            get { return Enumerable.Empty<IInitializable>(); }
        }

        IEnumerable<IInitializable> IInitializableService.Dependencies
        {
            get { return Dependencies; }
        }

        public bool IsInitializedSelf { get; protected set; }

        public bool IsInitialized
        {
            get { return IsInitializedSelf && Dependencies.All(each => each == null || each.IsInitialized); }
        }

        public void Initialize()
        {
            if (_initializeCalled)
                return;

            _initializeCalled = true;
            // A reply that came in after the last DeInitialize does not count for this round.
            IsInitializedSelf = false;
            InitializeSelf();
        }

        public void DeInitialize()
        {
            DeInitializeSelf();

            foreach (MessageSubscriptionToken token in _cleanupTokens)
            {
                token.Dispose();
            }
            _cleanupTokens.Clear();

            IsInitializedSelf = false;
            _initializeCalled = false;
        }

        protected abstract void InitializeSelf();

        protected abstract void DeInitializeSelf();

        /// <summary>
        /// The subscription is disposed on the next DeInitialize, so subscriptions made in
        /// InitializeSelf are made again on every initialization.
        /// </summary>
        protected void AddSubscribtionForCleanup(MessageSubscriptionToken token)
        {
            if (token != null)
            {
                _cleanupTokens.Add(token);
            }
        }
    }
}
