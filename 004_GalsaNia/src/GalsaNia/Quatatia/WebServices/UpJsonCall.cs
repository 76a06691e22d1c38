/*
 * Sends and receives JSON-RPC calls for one remote method of a service. PrepareMessage fills a
 * WebMessage with the content type, the service URL and a body that names the method, request id,
 * service name and parameters, and the service then queues that message. When text comes back,
 * HandleResult logs it, lets PrehandleResult react to a server exception nested in the result,
 * deserializes a JsonRpcResponse<T>, and fires either the result or an error. Every error or
 * timeout routed through this class also publishes a TerminateGameMessage on the message bus.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.WebServices.JsonRPC;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;



namespace GalsaNia.Quatatia.WebServices
{
    public class UpJsonCall<T> : AsyncCall<T>
    {
        private string Method;

        /// <summary>
        /// The base gets an empty URL argument; the remote method name travels only in the JSON
        /// body built by buildPostData.
        /// </summary>
        public UpJsonCall(BaseService service, string method) : base(service, string.Empty)
        {
            ContentType = "application/json; charset=utf-8";
            Method = method;
        }

        public override void HandleResult(WebMessage message, string resultText)
        {
            // At most 4000 characters are logged: a 10000-character response is cut to its first
            // 4000, and shorter ones are logged whole.
            Logger.Log("[RPC:y]" + resultText.Substring(0, Math.Min(resultText.Length, 4000)));
            // A failure while updating the debug panel is swallowed, so it cannot stop the result
            // handling below.
            try
            {
                if (Debug.isDebugBuild)
                {
                    DebugPanel.Instance.LastResponse = resultText;
                }
            }
            catch (Exception)
            {

            }
            try
            {
                // Runs first on the raw text. Its return value is not checked, so the parse below
                // goes ahead unless this call throws.
                PrehandleResult(resultText);
                Logger.ResetTime();
                if (Debug.isDebugBuild)
                {
                    DebugPanel.Instance.ParsingStarted(message.requestId);
                }
                var response = RemoteServices.Converter.DeserializeObject<JsonRpcResponse<T>>(resultText);
                if (Debug.isDebugBuild)
                {
                    DebugPanel.Instance.ParsingEnded(message.requestId);
                }
                Logger.TimeLog("Parsing of " + typeof(T));

                // A null deserialization result is reported as an error that carries the full raw
                // response text.
                if (response == null)
                {
                    FireError(new WebError { message = "the response is empty, not deserializeable and/or wrong formatted:" + resultText });
                }
                else
                {
                    // A JSON-RPC error object takes precedence; result is passed on only when
                    // error is absent.
                    if (response.error != null)
                    {
                        FireError(JsonRpcErrorToWebError(response.error));
                    }
                    else
                    {
                        FireResult(response.result);
                        Logger.TimeLog("HandleResult for " + typeof(T));
                    }
                }
            }
            catch (Exception e)
            {
                // A NullReferenceException is rethrown unchanged; any other exception becomes a
                // WebError and is logged at error level with its stack trace.
                if (e is NullReferenceException)
                {
                    throw;
                }
                FireError(new WebError { message = e.GetFormatted() });
                Logger.Log(
                    "[Error]Error while trying to handle result (" + typeof(T) + "):" + e.Message + "\r\n" +
                    e.StackTrace + "\r\n",
                    LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Reacts to a server exception nested under result.exception, and parses only when the raw
        /// text contains the lowercase substring "exception". When forceRestart is true, code 1
        /// publishes a maintenance termination and any other code publishes a communication fault;
        /// both paths return false. Without forceRestart, it shows a localized global error message
        /// with the exception JSON and returns true. Text that has no result.exception object
        /// returns true and does nothing.
        /// </summary>
        protected virtual bool PrehandleResult(string resultText)
        {
            if (resultText.Contains("exception"))
            {
                var exceptionResponse = (RemoteServices.Converter.DeserializeObject<JsonRpcResponse<JToken>>(resultText));
                if (exceptionResponse != null && exceptionResponse.result is JObject && exceptionResponse.result["exception"] != null)
                {
                    if (exceptionResponse.result["exception"]["forceRestart"] != null && exceptionResponse.result["exception"]["forceRestart"].Value<bool>())
                    {
                        if (exceptionResponse.result["exception"]["code"] != null && exceptionResponse.result["exception"]["code"].Value<int>() == 1)
                        {
                            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TerminateGameMessage(this, TerminateError.Maintenance));
                        }
                        else
                        {
                            FireServerFault(new WebError { message = exceptionResponse.result["exception"]["message"].ToString() });
                        }
                    }
                    else
                    {
                        ServiceLocator.Instance.GetService<IMessageBus>().Publish(
                            new Modules.Notifications.Messages.ShowErrorMessage(this,
                                Loca.Get("error_main_global_error_text") + ":\n" +
                                exceptionResponse.result["exception"].ToString()));
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A fault termination is published before the base error handling runs, so every error
        /// reported here also publishes a termination message.
        /// </summary>
        protected override void FireError(WebError error)
        {
            FireServerFault(error);
            base.FireError(error);
        }

        /// <summary>
        /// Only a timeout termination is published; the base timeout handling is not called.
        /// </summary>
        protected override void FireTimeout(WebError error)
        {
            FireServerTimeout(error);
        }

        protected void FireServerFault(WebError error = null)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TerminateGameMessage(this, TerminateError.CriticalCommunicationFault, error));
        }

        protected void FireServerTimeout(WebError error = null)
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new TerminateGameMessage(this, TerminateError.CriticalCommunicationTimeout, error));
        }

        /// <summary>
        /// Copies message, code and data, with data cast to object[].
        /// </summary>
        protected WebError JsonRpcErrorToWebError(JsonRpcError jsonRpcError)
        {
            return new WebError
            {
                message = jsonRpcError.message,
                data = (object[])jsonRpcError.data,
                code = jsonRpcError.code
            };
        }

        /// <summary>
        /// currentPostData is set before BuildPostData is called, and the debug panel records
        /// message.postData only after both steps.
        /// </summary>
        public override void PrepareMessage(WebMessage message, params object[] parameters)
        {
            message.contentType = ContentType;
            message.url = Service.BuildUrl(Url);
            message.originalParameters = parameters;
            message.currentPostData = buildPostData(message.requestId, parameters);
            message.BuildPostData();
            if (Debug.isDebugBuild)
            {
                DebugPanel.Instance.RequestCreated(message.requestId, message.postData);
            }
        }

        /// <summary>
        /// In the JSON-RPC body, method is the name given to the constructor, id is the message's
        /// requestId (the same id the debug panel tracks), and source is the service name.
        /// </summary>
        private WebMessagePostData buildPostData(int requestId, params object[] parameters)
        {
            return new WebMessagePostData
            {
                method = Method,
                    id = requestId,
                    source = Service.Name,
                    @params = parameters
            };
        }
    }
}
