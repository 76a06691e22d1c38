/*
 * Checks ServiceManager registration and resolution: instances, singletons, aliases and
 * per-request services. Constructor arguments are filled from registered services, and the
 * Activated event fires once for each object created. The tests also show that a singleton
 * requested before LoadServices is kept, and what is returned for unregistered services.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class ServiceManagerTests
    {
        public interface IClock
        {
        }

        public interface IAlarm
        {
        }

        /// <summary>
        /// Implements both interfaces, so the alias can give IAlarm the same instance as IClock.
        /// </summary>
        public class Clock : IClock, IAlarm
        {
        }

        /// <summary>
        /// The tests expect the constructor with the most parameters that can all be resolved: the
        /// two-parameter one when IClock is registered, and the bus-only one when it is not.
        /// </summary>
        public class Reporter
        {
            public readonly IMessageBus Bus;
            public readonly IClock Clock;

            public Reporter(IMessageBus bus)
            {
                Bus = bus;
            }

            public Reporter(IMessageBus bus, IClock clock)
            {
                Bus = bus;
                Clock = clock;
            }

            // Never chosen while string is not a registered service.
            public Reporter(IMessageBus bus, IClock clock, string name)
            {
            }
        }

        [Fact]
        public void Resolves_singletons_aliases_instances_and_per_request_services_and_activates_each_once()
        {
            var manager = new ServiceManager();
            var activated = new List<object>();
            manager.Activated += activated.Add;
            var bus = new MessageBus();

            manager.RegisterInstance<IMessageBus>("bus", bus);
            manager.RegisterSingleton<IClock, Clock>();
            manager.RegisterAlias<IAlarm, IClock>();
            manager.RegisterPerRequest<Reporter, Reporter>();
            // LoadServices creates and activates the services registered so far.
            manager.LoadServices();

            IClock clock = manager.GetService<IClock>();
            Reporter first = manager.GetService<Reporter>();
            Reporter second = manager.GetService<Reporter>();

            Assert.Same(bus, manager.GetService<IMessageBus>());
            Assert.Same(clock, manager.GetService<IAlarm>());
            Assert.NotSame(first, second);
            Assert.Same(bus, first.Bus);
            Assert.Same(clock, first.Clock);
            // The bus and the clock are activated once each. Every per-request Reporter is
            // activated as it is created.
            Assert.Equal(new object[] { bus, clock, first, second }, activated);
        }

        [Fact]
        public void A_singleton_asked_for_before_LoadServices_is_created_then_and_kept()
        {
            var manager = new ServiceManager();
            var activated = new List<object>();
            // Like Bootstrap's handler, which asks the locator for services while activating.
            manager.Activated += service => activated.Add(manager.GetService<IClock>());
            manager.RegisterSingleton<IClock, Clock>();

            // Asking before LoadServices creates the singleton. LoadServices then activates that
            // same instance once instead of creating another.
            IClock early = manager.GetService<IClock>();
            manager.LoadServices();

            Assert.Same(early, manager.GetService<IClock>());
            Assert.Equal(new object[] { early }, activated);
        }

        [Fact]
        public void Unregistered_services_are_null_and_BuildInstance_serves_an_unregistered_class()
        {
            var manager = new ServiceManager();
            manager.RegisterSingleton<IMessageBus, MessageBus>();
            // The alias points to IClock, which is not registered, so IAlarm resolves to null.
            manager.RegisterAlias<IAlarm, IClock>();
            var activated = new List<object>();
            manager.Activated += activated.Add;

            // Reporter is not registered, yet BuildInstance creates it using the bus-only
            // constructor. This also creates and activates the MessageBus singleton.
            Reporter built = manager.BuildInstance<Reporter>();

            Assert.Null(manager.GetService<IAlarm>());
            Assert.False(manager.HasService<IAlarm>());
            Assert.True(manager.HasService<IMessageBus>());
            Assert.Same(manager.GetService<IMessageBus>(), built.Bus);
            Assert.Null(built.Clock);
            Assert.Equal(new object[] { built.Bus }, activated);
        }
    }
}
