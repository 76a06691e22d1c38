/*
 * Checks MessageBus delivery. Subscribers are called in the order they subscribed, also across
 * base and derived message types, and a message reaches the subscribers of its runtime type and of
 * each base type. Unsubscribing works through the bus or by disposing the token. The last test
 * shows how subscribe and dispose calls made inside a handler affect delivery.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class MessageBusTests
    {
        private class Ping : MessageBase
        {
            public Ping(object sender) : base(sender)
            {
            }
        }

        /// <summary>
        /// Derives from Ping so that delivery to base-type subscribers can be observed.
        /// </summary>
        private class LoudPing : Ping
        {
            public LoudPing(object sender) : base(sender)
            {
            }
        }

        [Fact]
        public void Publish_reaches_the_subscribers_in_order_until_they_unsubscribe()
        {
            var bus = new MessageBus();
            var heard = new List<string>();
            MessageSubscriptionToken first = bus.Subscribe<Ping>(m => heard.Add("first:" + m.Sender));
            MessageSubscriptionToken second = bus.Subscribe<Ping>(m => heard.Add("second:" + m.Sender));

            bus.Publish(new Ping("a"));
            // Unsubscribe and Dispose on a token both remove the subscription, so "b" is heard by
            // neither subscriber.
            bus.Unsubscribe(first);
            second.Dispose();
            bus.Publish(new Ping("b"));

            Assert.Equal(new[] { "first:a", "second:a" }, heard);
            Assert.Equal(typeof(Ping), first.MessageType);
        }

        [Fact]
        public void A_message_reaches_the_subscribers_of_its_type_and_of_its_base_types()
        {
            var bus = new MessageBus();
            var heard = new List<string>();
            bus.Subscribe<Ping>(m => heard.Add("ping"));
            bus.Subscribe<LoudPing>(m => heard.Add("loud"));
            bus.Subscribe<Ping>(m => heard.Add("ping again"));

            bus.Publish(new LoudPing(this));
            // Publishing as Ping still reaches the LoudPing subscriber, so delivery follows the
            // runtime type, not the type argument.
            bus.Publish<Ping>(new LoudPing(this));
            bus.Publish(new Ping(this));

            // Within one message the handlers run in subscription order across types: ping, loud,
            // ping again.
            Assert.Equal(new[] { "ping", "loud", "ping again", "ping", "loud", "ping again", "ping", "ping again" }, heard);
        }

        [Fact]
        public void Changes_during_delivery_apply_from_the_next_message()
        {
            var bus = new MessageBus();
            var heard = new List<string>();
            // Assigned below before anything is published, so the handler never sees null.
            MessageSubscriptionToken later = null;
            bus.Subscribe<Ping>(m =>
            {
                heard.Add("first");
                later.Dispose();
                bus.Subscribe<Ping>(n => heard.Add("added"));
            });
            later = bus.Subscribe<Ping>(m => heard.Add("later"));

            bus.Publish(new Ping(this));
            // Disposing "later" inside the handler already keeps it from this message, while the
            // subscriber added there is not called until the next one.
            Assert.Equal(new[] { "first" }, heard);

            heard.Clear();
            bus.Publish(new Ping(this));
            // The first handler adds another subscriber each time, but only the one added during
            // the first publish is called here.
            Assert.Equal(new[] { "first", "added" }, heard);
        }
    }
}
