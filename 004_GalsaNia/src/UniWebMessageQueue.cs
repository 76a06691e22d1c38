/*
 * Sends each web message in its own coroutine and queues the finished message, with its result or
 * error, for callers to drain with HasNewMessages and Receive. Requests post gzip JSON, carry
 * cookies from earlier SET-COOKIE headers and add the PHP session id as a query parameter. After 5
 * seconds the bus is told a request is still waiting, and after 100 the game is terminated. A
 * failed request may be resent once before an error is queued. Deinitialization stops all sends
 * and clears the queue, cookies and session id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Error;
using UnityEngine;

public class UniWebMessageQueue : MonoBehaviour, IWebMessageQueue
{
    private IMessageBus _messageBus;
    /// <summary>
    /// Static, so every instance shares it; it is set from a PHPSESSID cookie and cleared on
    /// deinitialization.
    /// </summary>
    public static string sessionId;
    private readonly Queue<WebMessage> messageQueue = new Queue<WebMessage>();
    private const int MaxResends = 1;

    public int Timeout { get; set; }
    public int MaxTimeout { get; set; }

    public bool DebugSession { get; set; }
    public string SessionId { get; set; }

    private Dictionary<string, string> cookieData;

    public bool HasNewMessages()
    {
        return messageQueue.Count > 0;
    }

    public void Init()
    {
        _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitialize);
    }

    public WebMessage Receive()
    {
        // Queue.Dequeue throws on an empty queue, so check HasNewMessages first.
        return messageQueue.Dequeue();
    }

    public void Reset()
    {
        foreach (var message in messageQueue)
        {
            // 1 already equals MaxResends, so if such a message is sent again, a failure goes to
            // the queue without a resend.
            message.tries = 1;
        }
    }

    public void Send(WebMessage msg)
    {
        if (msg != null)
        {
            StartCoroutine(SendRoutine(msg));
        }
    }

    private void OnDeInitialize(DeInitializeApplicationMessage message)
    {
        HTTP.Request.cookies = new CookieContainer();
        StopAllCoroutines();
        messageQueue.Clear();
        sessionId = string.Empty;
    }
    
    private void Resend(WebMessage msg)
    {
        msg.currentPostData.resend = true;
        msg.BuildPostData();
        msg.tries++;
        Debug.Log("Resending message " + msg.currentPostData.source + ", " + msg.currentPostData.method);
        Send(msg);
    }
    
    private IEnumerator SendRoutine(WebMessage msg)
    {
        // An empty body sends nothing and queues nothing, so no reply ever arrives for that
        // message.
        if (!string.IsNullOrEmpty(msg.postData))
        {
            var uri = msg.url;

            if (!string.IsNullOrEmpty(sessionId))
            {
                uri += "?PHPSESSID=" + sessionId;
            }

            // Needs cookieData, which exists only after a response carried SET-COOKIE; it uses the
            // SessionId property, not the static sessionId.
            if (DebugSession && cookieData != null)
            {
                cookieData["XDEBUG_SESSION"] = SessionId;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(msg.postData);

            var request = new WebRequest(uri, bytes);

            request.RequestHeaders.Add("Content-Type", "application/json");
            request.Gzip = true;
            request.BuildCookie(cookieData);

            if (Debug.isDebugBuild)
            {
                DebugPanel.Instance.RequestSent(msg.requestId);
            }
            float startTime = Time.realtimeSinceStartup;
            bool sentMessage = false;
            var sending = request.Send();
            while (sending.MoveNext())
            {
                // Both limits are checked only when the request's enumerator yields; yielding its
                // Current lets Unity wait on whatever the request waits on.
                if (!sentMessage && Time.realtimeSinceStartup - startTime > 5.0f)
                {
                    _messageBus.Publish(new WaitingForServerCommunicationMessage(this, true));
                    sentMessage = true;
                }
                if (Time.realtimeSinceStartup - startTime > 100.0f)
                {
                    _messageBus.Publish(new TerminateGameMessage(this, TerminateError.CriticalCommunicationTimeout, true));
                    break;
                }
                yield return sending.Current;
            }

            // Published even when the waiting message was never sent, so listeners always get a
            // final false.
            _messageBus.Publish(new WaitingForServerCommunicationMessage(this, false));

            if (!string.IsNullOrEmpty(request.Error))
            {
                // A message with tries 0 is resent once, with tries becoming 1; from 1 on, the
                // error is queued.
                if (msg.tries < MaxResends)
                {
                    Resend(msg);
                }
                else
                {
                    ProcessIncomingError(msg, request.Error, WebExceptionStatus.RequestCanceled);
                }
            }
            else
            {
                if (request.ResponseHeaders.ContainsKey("SET-COOKIE"))
                {
                    if (cookieData == null)
                    {
                        cookieData = new Dictionary<string, string>();
                    }

                    // Parts are not trimmed: "PHPSESSID=abc; path=/" stores PHPSESSID=abc and "
                    // path"=/, so the session id is picked up only when PHPSESSID comes first.
                    // Parts without '=' are skipped, and anything after a second '=' is dropped.
                    var split = request.ResponseHeaders["SET-COOKIE"].Split(';');

                    for (var i = 0; i < split.Length; i++)
                    {
                        var splitInner = split[i].Split('=');
                        if (splitInner.Length < 2)
                        {
                            continue;
                        }
                        cookieData[splitInner[0]] = splitInner[1];

                        if (splitInner[0] == "PHPSESSID")
                        {
                            sessionId = splitInner[1];
                        }
                    }
                }

                ProcessIncoming(msg, request.Result);
            }
        }

        yield return 0;
    }

    private void ProcessIncoming(WebMessage msg, string result)
    {
        msg.result = result;
        msg.status = WebExceptionStatus.Success;
        if (Debug.isDebugBuild)
        {
            DebugPanel.Instance.RequestResponded(msg.requestId, result);
        }
        messageQueue.Enqueue(msg);
    }

    private void ProcessIncomingError(WebMessage msg, string error, WebExceptionStatus webExceptionStatus)
    {
        msg.error = error;
        msg.status = webExceptionStatus;
        messageQueue.Enqueue(msg);
    }
}
