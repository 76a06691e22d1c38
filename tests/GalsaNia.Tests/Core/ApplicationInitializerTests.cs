/*
 * Tests the application initializer and updater. Registered services are started across updater
 * ticks in order of priority number and dependency, and AllInitializedMessage is published once
 * all of them are up. A DeInitializeApplicationMessage takes the started services down, newest
 * first, and drops their bus subscriptions. An updatable whose update returns false is removed
 * from the updater. The nested Service logs each init and deinit into a shared list and can hold
 * back its completion, so tests can see both the order and the waiting.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class ApplicationInitializerTests
    {
        private class Ping : MessageBase
        {
            public Ping(object sender) : base(sender)
            {
            }
        }

        /// <summary>
        /// A service whose priority and dependencies are set per test. Its init and deinit write
        /// into the shared log, and it counts Ping messages while subscribed.
        /// </summary>
        private class Service : InitializableService
        {
            private readonly string _name;
            private readonly int _priority;
            private readonly List<string> _log;
            private readonly IInitializable[] _dependencies;

            public Service(IMessageBus bus, List<string> log, string name, int priority, params IInitializable[] dependencies)
                : base(bus)
            {
                _log = log;
                _name = name;
                _priority = priority;
                _dependencies = dependencies;
            }

            // When false, the service finishes only when Finish is called, like one waiting for
            // a server reply.
            public bool FinishAtOnce = true;
            public int PingsHeard;

            public override int PriorityNum
            {
                get { return _priority; }
            }

            protected override IEnumerable<IInitializable> Dependencies
            {
                get { return _dependencies; }
            }

            public void Finish()
            {
                // Marks completion outside InitializeSelf. The initializer picks it up on a later
                // updater tick, as the tests show.
                IsInitializedSelf = true;
            }

            protected override void InitializeSelf()
            {
                _log.Add("init " + _name);
                // The subscription is registered for cleanup, so it stops once the service is
                // deinitialized; the second test checks this through PingsHeard.
                AddSubscribtionForCleanup(_bus.Subscribe<Ping>(m => PingsHeard++));
                if (FinishAtOnce)
                    IsInitializedSelf = true;
            }

            protected override void DeInitializeSelf()
            {
                _log.Add("deinit " + _name);
            }
        }

        private readonly MessageBus _bus = new MessageBus();
        private readonly List<string> _log = new List<string>();
        private readonly ApplicationInitializer _initializer;
        private readonly ApplicationUpdater _updater = new ApplicationUpdater();

        public ApplicationInitializerTests()
        {
            _initializer = new ApplicationInitializer(_bus);
            _initializer.SetUpdater(_updater);
            _bus.Subscribe<AllInitializedMessage>(m => _log.Add("all initialized"));
        }

        [Fact]
        public void Brings_services_up_by_priority_and_dependency_then_publishes_AllInitialized()
        {
            // user doesn't finish on its own, so every service with a higher priority number waits
            // behind it.
            var user = new Service(_bus, _log, "user", 1) { FinishAtOnce = false };
            var products = new Service(_bus, _log, "products", 3);
            var extension = new Service(_bus, _log, "extension", 3, products);
            var templates = new Service(_bus, _log, "templates", -1);
            // The dependency is registered after the service that waits for it.
            _initializer.RegisterInitializable(extension);
            _initializer.RegisterInitializable(products);
            _initializer.RegisterInitializable(user);
            _initializer.RegisterInitializable(templates);

            _initializer.InitializeAll();
            _updater.Update(0.1f);
            // Lower priority numbers go first. templates (-1) finishes at once, and user (1)
            // starts and stays pending. products and extension (3) wait.
            Assert.Equal(new[] { "init templates", "init user" }, _log);

            user.Finish();
            _updater.Update(0.1f);
            // Once user finishes, products starts before extension even though extension was
            // registered first, because extension depends on it. The all-initialized message
            // follows.
            Assert.Equal(new[] { "init templates", "init user", "init products", "init extension", "all initialized" }, _log);
            Assert.True(extension.IsInitialized);

            _updater.Update(0.1f);
            // A further tick adds nothing to the log, so the all-initialized message is published
            // only once.
            Assert.Equal(5, _log.Count);
        }

        [Fact]
        public void Deinitialization_resets_the_started_services_for_the_next_round()
        {
            var first = new Service(_bus, _log, "first", 0);
            var waiting = new Service(_bus, _log, "waiting", 1) { FinishAtOnce = false };
            var later = new Service(_bus, _log, "later", 2);
            _initializer.RegisterInitializable(first);
            _initializer.RegisterInitializable(waiting);
            _initializer.RegisterInitializable(later);
            _initializer.InitializeAll();
            // Both first and waiting hear this Ping, since each subscribed in InitializeSelf.
            _bus.Publish(new Ping(this));

            // Only started services are deinitialized, newest first. later never started, so it
            // gets no deinit.
            _bus.Publish(new DeInitializeApplicationMessage(this));
            // first's subscription was dropped on deinit, so this Ping leaves its count at 1.
            _bus.Publish(new Ping(this));
            waiting.Finish();
            // This tick starts nothing: the round ended with the deinit message, and the Finish
            // came after it.
            _updater.Update(0.1f);

            Assert.Equal(new[] { "init first", "init waiting", "deinit waiting", "deinit first" }, _log);
            Assert.False(first.IsInitialized);
            Assert.Equal(1, first.PingsHeard);

            // The late Finish above does not count for the new round.
            _log.Clear();
            _initializer.InitializeAll();
            _updater.Update(0.1f);
            Assert.Equal(new[] { "init first", "init waiting" }, _log);

            waiting.Finish();
            _updater.Update(0.1f);
            _bus.Publish(new Ping(this));

            Assert.Equal(new[] { "init first", "init waiting", "init later", "all initialized" }, _log);
            // The subscription made in the new round counts the last Ping, bringing first to 2.
            Assert.Equal(2, first.PingsHeard);
        }

        [Fact]
        public void An_updatable_returning_false_is_dropped()
        {
            var calls = new List<float>();
            var once = new Updatable(dt => { calls.Add(dt); return false; });
            var always = new Updatable(dt => { calls.Add(-dt); return true; });
            _updater.AddUpdatable(once);
            _updater.AddUpdatable(always);
            _updater.AddUpdatable(once);

            _updater.Update(1f);
            _updater.Update(2f);

            // Tick 1 calls once (1) and then always (-1). once returns false and is dropped, so
            // tick 2 calls only always (-2). The second registration of once adds no extra call.
            Assert.Equal(new[] { 1f, -1f, -2f }, calls);
        }

        private class Updatable : IUpdatable
        {
            private readonly System.Func<float, bool> _update;

            public Updatable(System.Func<float, bool> update)
            {
                _update = update;
            }

            public void SetUpdater(IUpdater updater)
            {
                // Registers itself with the updater it is handed.
                updater.AddUpdatable(this);
            }

            public bool TimedUpdate(float dtime)
            {
                return _update(dtime);
            }
        }
    }
}
