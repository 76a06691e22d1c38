using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Brings the registered services up in rounds by PriorityNum: a service starts only when
    /// every service of a lower PriorityNum reports initialized and, for an
    /// IInitializableService, its Dependencies do too. Services of one PriorityNum start in the
    /// order they were registered. Services that finish later (after a server reply) are noticed
    /// on the next TimedUpdate. When all are initialized, AllInitializedMessage is published.
    /// DeInitializeApplicationMessage deinitializes the started services, last started first, and
    /// stops a running round, so the next InitializeAll starts from scratch.
    /// </summary>
    public class ApplicationInitializer : IInitializer, IUpdatable
    {
        private readonly IMessageBus _bus;
        private readonly List<IInitializable> _initializables = new List<IInitializable>();
        private readonly List<IInitializable> _started = new List<IInitializable>();
        private bool _running;

        public ApplicationInitializer(IMessageBus bus)
        {
            _bus = bus;
            _bus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeApplication);
        }

        /// <summary>
        /// Registering a service twice changes nothing. One registered while a round runs joins
        /// it on the next TimedUpdate.
        /// </summary>
        public void RegisterInitializable(IInitializable initializable)
        {
            if (initializable == null)
                throw new ArgumentNullException("initializable");

            if (!_initializables.Contains(initializable))
            {
                _initializables.Add(initializable);
            }
        }

        /// <summary>
        /// Starts a round; ignored while one is running.
        /// </summary>
        public void InitializeAll()
        {
            if (_running)
                return;

            _started.Clear();
            _running = true;
            Advance();
        }

        public void SetUpdater(IUpdater updater)
        {
            updater.AddUpdatable(this);
        }

        public bool TimedUpdate(float dtime)
        {
            if (_running)
            {
                Advance();
            }
            return true;
        }

        private void Advance()
        {
            while (_running)
            {
                List<IInitializable> waiting = _initializables
                    .Where(each => !_started.Contains(each) || !each.IsInitialized)
                    .ToList();

                if (waiting.Count == 0)
                {
                    _running = false;
                    _bus.Publish(new AllInitializedMessage(this));
                    return;
                }

                int round = waiting.Min(each => each.PriorityNum);
                bool startedAny = false;
                foreach (IInitializable initializable in waiting.Where(each => each.PriorityNum == round && !_started.Contains(each)))
                {
                    // A service's Initialize may end the round (deinitialization).
                    if (!_running)
                        return;

                    if (!DependenciesInitialized(initializable))
                        continue;

                    _started.Add(initializable);
                    initializable.Initialize();
                    startedAny = true;
                }

                // Nothing more can start until a started service or a dependency finishes.
                if (!startedAny)
                    return;
            }
        }

        private static bool DependenciesInitialized(IInitializable initializable)
        {
            var service = initializable as IInitializableService;
            return service == null || service.Dependencies.All(each => each == null || each.IsInitialized);
        }

        private void OnDeInitializeApplication(DeInitializeApplicationMessage message)
        {
            _running = false;

            IInitializable[] started = _started.ToArray();
            _started.Clear();
            for (int i = started.Length - 1; i >= 0; i--)
            {
                started[i].DeInitialize();
            }
        }
    }
}
