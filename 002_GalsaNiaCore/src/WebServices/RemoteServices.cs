/*
 * Each queued message is kept as an OpenMessage that holds the call's HandleResponse and
 * HandleTimeout together with its send times. The clock _time is the sum of the dtime values
 * passed to TimedUpdate, and the updater drives TimedUpdate only after SetUpdater has run. On each
 * update, every answer waiting in the queue goes through Answer, then CheckTimeouts compares the
 * open messages against the clock. The _connectionLost flag makes sure ServerTimeOutMessage is
 * published once when a connection is lost and once when it comes back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Sends the calls' messages through the IWebMessageQueue and polls it each update, handing each
    /// answer back to the call that queued it. A failed answer is sent again while the message has
    /// retries left (config "maxRetries"); so is a message without answer after "timeout" seconds.
    /// A message without answer after "maxTimeout" seconds, or after its last try timed out, is
    /// reported to its call as timed out and stays open until ResetQueueTries sends it again.
    /// </summary>
    public class RemoteServices : IRemoteServices, IConfigurable, IUpdatable
    {
        private readonly IWebMessageQueue _queue;
        private readonly IMessageBus _bus;
        private readonly List<OpenMessage> _openMessages = new List<OpenMessage>();
        private int _lastRequestId;
        private int _maxRetries = 1;
        private int _timeout = 20;
        private int _maxTimeout = 30;
        private float _time;
        private bool _connectionLost;

        public RemoteServices(IWebMessageQueue queue, IJsonConverter converter, IMessageBus bus)
        {
            _queue = queue;
            _bus = bus;
            // Converter is static, so each new RemoteServices replaces the converter for every
            // class that reads it.
            Converter = converter;
            _queue.Init();
        }

        /// <summary>
        /// The JSON converter of the game, for every class that reads or writes server JSON.
        /// </summary>
        public static IJsonConverter Converter { get; private set; }

        public void Configure(IConfig config)
        {
            // An absent key keeps the default, while a value that is not an integer makes
            // int.Parse throw.
            _maxRetries = ReadInt(config, "maxRetries", _maxRetries);
            _timeout = ReadInt(config, "timeout", _timeout);
            _maxTimeout = ReadInt(config, "maxTimeout", _maxTimeout);
            _queue.Timeout = _timeout;
            _queue.MaxTimeout = _maxTimeout;
        }

        public WebMessage CreateMessage()
        {
            // Request ids begin at 1 and go up by one for each message.
            return new WebMessage(++_lastRequestId);
        }

        public void QueueMessage<T>(AsyncCall<T> call, WebMessage message)
        {
            var open = new OpenMessage(message, call.HandleResponse, call.HandleTimeout);
            // The call's overall maxTimeout is measured from this time.
            open.FirstSent = _time;
            _openMessages.Add(open);
            Send(open);
        }

        public void ResetQueueTries()
        {
            _queue.Reset();
            foreach (var open in _openMessages.ToArray())
            {
                // Timed-out messages get tries 0, since Send adds one and the resend then counts
                // as a first try; FirstSent also starts again here.
                open.Message.tries = 1;
                if (open.TimedOut)
                {
                    open.TimedOut = false;
                    open.FirstSent = _time;
                    open.Message.tries = 0;
                    Resend(open);
                }
            }
        }

        public void SetUpdater(IUpdater updater)
        {
            updater.AddUpdatable(this);
        }

        public bool TimedUpdate(float dtime)
        {
            _time += dtime;
            while (_queue.HasNewMessages())
            {
                Answer(_queue.Receive());
            }
            CheckTimeouts();
            return true;
        }

        private void Answer(WebMessage message)
        {
            var open = _openMessages.Find(each => each.Message.requestId == message.requestId);
            // An answer to a message that has been settled already (a late answer to a resent
            // message) is dropped.
            if (open == null)
            {
                return;
            }
            // With maxRetries 1, the first send leaves tries at 1, so a failure is sent again and
            // tries becomes 2. A second failure has 2 > 1 and goes to the call, so a message is
            // sent twice at most.
            if (message.status != WebExceptionStatus.Success && message.tries <= _maxRetries)
            {
                Resend(open);
                return;
            }
            _openMessages.Remove(open);
            // Any final answer, failed or not, counts as the server being reachable again.
            if (_connectionLost)
            {
                _connectionLost = false;
                _bus.Publish(new ServerTimeOutMessage(this, true));
            }
            open.Answer(message);
        }

        private void CheckTimeouts()
        {
            foreach (var open in _openMessages.ToArray())
            {
                // Timed-out messages wait here until ResetQueueTries clears the flag.
                if (open.TimedOut)
                {
                    continue;
                }
                // Take timeout 20, maxTimeout 30 and maxRetries 1 with a message sent at 0. At 20
                // the try has expired with tries 1, so the message is resent and tries becomes 2.
                // At 30 the call has expired and TimeOut runs. The checks happen only on updates,
                // so how fine they are depends on the size of dtime.
                bool tryExpired = _time - open.LastSent >= _timeout;
                bool callExpired = _time - open.FirstSent >= _maxTimeout;
                if (callExpired || (tryExpired && open.Message.tries > _maxRetries))
                {
                    TimeOut(open);
                }
                else if (tryExpired)
                {
                    Resend(open);
                }
            }
        }

        private void TimeOut(OpenMessage open)
        {
            open.TimedOut = true;
            open.Message.status = WebExceptionStatus.Timeout;
            open.Message.error = "no answer from the server in time";
            // Loss is published only for the first timeout until an answer clears the flag.
            if (!_connectionLost)
            {
                _connectionLost = true;
                _bus.Publish(new ServerTimeOutMessage(this, false));
            }
            open.TimeOut(open.Message);
        }

        private void Resend(OpenMessage open)
        {
            var message = open.Message;
            if (message.currentPostData != null)
            {
                // The post data is built again and marked as a resend; result and error from the
                // earlier try are cleared.
                message.currentPostData.resend = true;
                message.BuildPostData();
            }
            message.result = null;
            message.error = null;
            Send(open);
        }

        private void Send(OpenMessage open)
        {
            open.LastSent = _time;
            open.Message.tries++;
            // Pending marks the message as in flight until the queue hands it back.
            open.Message.status = WebExceptionStatus.Pending;
            _queue.Send(open.Message);
        }

        private static int ReadInt(IConfig config, string key, int fallback)
        {
            return config.HasValue(key) ? int.Parse(config.GetValue(key), CultureInfo.InvariantCulture) : fallback;
        }

        /// <summary>
        /// LastSent times the per-try timeout, while FirstSent times the whole call.
        /// </summary>
        private class OpenMessage
        {
            public readonly WebMessage Message;
            public readonly Action<WebMessage> Answer;
            public readonly Action<WebMessage> TimeOut;
            public float FirstSent;
            public float LastSent;
            public bool TimedOut;

            public OpenMessage(WebMessage message, Action<WebMessage> answer, Action<WebMessage> timeOut)
            {
                Message = message;
                Answer = answer;
                TimeOut = timeOut;
            }
        }
    }
}
