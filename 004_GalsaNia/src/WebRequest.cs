/*
 * Sends one HTTP request through Unity's WWW, with optional gzip decoding and a cookie header, and
 * announces its start and finish on the message bus. Send starts the Call coroutine through the
 * ICoroutineStarter service and returns a separate Wait enumerator. The caller yields on Wait
 * until Call has stored Result or Error. Set headers, cookies and Gzip before Send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using UnityEngine;

public class WebRequest {

    private readonly byte[] bytes;
    private readonly string url;
    private bool isDone;

    public WebRequest(string url, byte[] bytes) {
        RequestHeaders = new Dictionary<string, string>();
        this.url = url;
        this.bytes = bytes;
    }

    public bool Gzip { private get; set; }

    public string Error { get; private set; }

    public Dictionary<string, string> RequestHeaders { get; private set; }

    public Dictionary<string, string> ResponseHeaders { get; private set; }

    public string Result { get; private set; }

    public IEnumerator Send() {
        if (Gzip) {
            // Dictionary.Add rejects an existing key, so a second Send with Gzip set throws.
            RequestHeaders.Add("Accept-Encoding", "gzip");
        }

        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new WebRequestStartedMessage(this, this));
        ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(Call());

        return Wait();
    }

    private static string UnZip(byte[] byteArray) {
        using (var memoryStream = new MemoryStream(byteArray)) {
            using (var gStream = new Unity.IO.Compression.GZipStream(memoryStream, Unity.IO.Compression.CompressionMode.Decompress)) {
                using (var sr = new StreamReader(gStream)) {
                    return sr.ReadToEnd();
                }
            }
        }
    }

    public void BuildCookie(Dictionary<string, string> cookie) {
        var cookiestring = string.Empty;
        if (cookie != null) {
            foreach (var each in cookie) {
                // Pairs are joined as "key=value; ", e.g. {a:1, b:2} gives "a=1; b=2; "; null or
                // empty input adds no header.
                cookiestring += each.Key + "=" + each.Value + "; ";
            }
        }

        if (!string.IsNullOrEmpty(cookiestring)) {
            RequestHeaders.Add("Cookie", cookiestring);
        }
    }

    private IEnumerator Call() {
        var www = new WWW(url, bytes, RequestHeaders);
        yield return www;
        if (www.error == null) {
            try {
                // If decompression throws, for instance when the body was not gzipped, the raw
                // text is used instead.
                Result = Gzip ? UnZip(www.bytes) : www.text;
            } catch (Exception) {
                Result = www.text;
            }
            Error = null;
            ResponseHeaders = www.responseHeaders;
        } else {
            // On failure ResponseHeaders is not assigned and Result is null, so callers should
            // check Error first.
            Result = null;
            Error = www.error;
        }
        isDone = true;
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new WebRequestFinishedMessage(this, this));
    }

    private IEnumerator Wait() {
        while (!isDone) {
            yield return null;
        }
    }
}
