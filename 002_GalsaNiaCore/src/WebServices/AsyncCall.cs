using System;
using System.Collections.Generic;
using System.Net;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// One remote method of a service with a result of type T. PrepareMessage fills a message,
    /// RemoteServices sends it, and the answer comes back through HandleResult (or FireError and
    /// FireTimeout) to the OnComplete and OnError listeners and to the callbacks given to Call.
    /// </summary>
    public abstract class AsyncCall<T>
    {
        private readonly Dictionary<int, CallCallbacks> _callbacks = new Dictionary<int, CallCallbacks>();
        private WebMessage _currentMessage;

        protected AsyncCall(BaseService service, string url)
        {
            Service = service;
            Url = url;
        }

        public event Action<T> OnComplete;
        public event Action<WebError> OnError;

        public BaseService Service { get; private set; }

        /// <summary>
        /// The call's part of the address, which the service's BuildUrl completes.
        /// </summary>
        public string Url { get; private set; }

        public string ContentType { get; protected set; }

        /// <summary>
        /// Sends one call. onComplete and onError (either may be null) hear only this call's
        /// answer, after the listeners of OnComplete and OnError.
        /// </summary>
        public void Call(Action<T> onComplete, Action<WebError> onError, params object[] parameters)
        {
            var message = Service.RemoteServices.CreateMessage();
            if (onComplete != null || onError != null)
            {
                _callbacks[message.requestId] = new CallCallbacks { OnComplete = onComplete, OnError = onError };
            }
            PrepareMessage(message, parameters);
            Service.RemoteServices.QueueMessage(this, message);
        }

        public abstract void PrepareMessage(WebMessage message, params object[] parameters);

        public abstract void HandleResult(WebMessage message, string resultText);

        /// <summary>
        /// The final answer to a message: a successful one goes to HandleResult, a failed one
        /// becomes a WebError holding the transport's error text.
        /// </summary>
        internal void HandleResponse(WebMessage message)
        {
            _currentMessage = message;
            try
            {
                if (message.status == WebExceptionStatus.Success)
                {
                    HandleResult(message, message.result ?? string.Empty);
                }
                else
                {
                    FireError(new WebError { message = message.error });
                }
            }
            finally
            {
                _currentMessage = null;
                _callbacks.Remove(message.requestId);
            }
        }

        /// <summary>
        /// The message got no answer in time. Its callbacks are kept, since the message stays
        /// open and may still be answered after a retry.
        /// </summary>
        internal void HandleTimeout(WebMessage message)
        {
            _currentMessage = message;
            try
            {
                FireTimeout(new WebError { message = message.error });
            }
            finally
            {
                _currentMessage = null;
            }
        }

        protected void FireResult(T result)
        {
            var handler = OnComplete;
            if (handler != null)
            {
                handler(result);
            }
            var callbacks = CurrentCallbacks();
            if (callbacks != null && callbacks.OnComplete != null)
            {
                callbacks.OnComplete(result);
            }
        }

        protected virtual void FireError(WebError error)
        {
            var handler = OnError;
            if (handler != null)
            {
                handler(error);
            }
            var callbacks = CurrentCallbacks();
            if (callbacks != null && callbacks.OnError != null)
            {
                callbacks.OnError(error);
            }
        }

        /// <summary>
        /// A timeout reaches the listeners as an error.
        /// </summary>
        protected virtual void FireTimeout(WebError error)
        {
            FireError(error);
        }

        private CallCallbacks CurrentCallbacks()
        {
            CallCallbacks callbacks = null;
            if (_currentMessage != null)
            {
                _callbacks.TryGetValue(_currentMessage.requestId, out callbacks);
            }
            return callbacks;
        }

        private class CallCallbacks
        {
            public Action<T> OnComplete;
            public Action<WebError> OnError;
        }
    }
}
