using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Messages
{
    /// <summary>
    /// Delivers each message at once, inside Publish, to every subscriber of its class, of a base
    /// class or of an interface it implements (a ShowTextMessage reaches the ShowPopupMessage
    /// subscribers), in the order they subscribed. A handler subscribed while a message is being
    /// delivered first hears the next one; a subscription removed during delivery is skipped if its
    /// turn has not come yet. A handler's exception ends the delivery and reaches the publisher.
    /// </summary>
    public class MessageBus : IMessageBus
    {
        private class Subscription
        {
            public long Order;
            public MessageSubscriptionToken Token;
            public Action<IMessage> Deliver;
            public bool Removed;
        }

        // Tokens may be disposed from a finalizer, so the tables are only touched under this lock.
        private readonly object _sync = new object();
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();
        private readonly Dictionary<Type, Type[]> _receivingTypes = new Dictionary<Type, Type[]>();
        private long _nextOrder;

        public MessageSubscriptionToken Subscribe<T>(Action<T> handler) where T : IMessage
        {
            var subscription = new Subscription
            {
                Token = new MessageSubscriptionToken(this, typeof(T)),
                Deliver = message => handler((T)message)
            };

            lock (_sync)
            {
                subscription.Order = _nextOrder++;

                List<Subscription> list;
                if (!_subscriptions.TryGetValue(typeof(T), out list))
                {
                    list = new List<Subscription>();
                    _subscriptions.Add(typeof(T), list);
                }
                list.Add(subscription);
            }
            return subscription.Token;
        }

        /// <summary>
        /// A null token, or one already removed, is ignored.
        /// </summary>
        public void Unsubscribe(MessageSubscriptionToken token)
        {
            if (token == null)
                return;

            lock (_sync)
            {
                List<Subscription> list;
                if (!_subscriptions.TryGetValue(token.MessageType, out list))
                    return;

                int index = list.FindIndex(each => each.Token == token);
                if (index < 0)
                    return;

                list[index].Removed = true;
                list.RemoveAt(index);
                if (list.Count == 0)
                    _subscriptions.Remove(token.MessageType);
            }
        }

        public void Publish<T>(T message) where T : IMessage
        {
            var receivers = new List<Subscription>();
            lock (_sync)
            {
                int types = 0;
                foreach (Type type in ReceivingTypes(message.GetType()))
                {
                    List<Subscription> list;
                    if (_subscriptions.TryGetValue(type, out list))
                    {
                        receivers.AddRange(list);
                        types++;
                    }
                }
                if (types > 1)
                {
                    receivers.Sort((a, b) => a.Order.CompareTo(b.Order));
                }
            }

            foreach (Subscription subscription in receivers)
            {
                if (subscription.Removed)
                    continue;
                subscription.Deliver(message);
            }
        }

        /// <summary>
        /// The message's class, its base classes and its interfaces: the subscription types that
        /// receive it.
        /// </summary>
        private Type[] ReceivingTypes(Type messageType)
        {
            Type[] types;
            if (!_receivingTypes.TryGetValue(messageType, out types))
            {
                var list = new List<Type>();
                for (Type type = messageType; type != null; type = type.BaseType)
                {
                    list.Add(type);
                }
                list.AddRange(messageType.GetInterfaces());
                types = list.ToArray();
                _receivingTypes.Add(messageType, types);
            }
            return types;
        }
    }
}
