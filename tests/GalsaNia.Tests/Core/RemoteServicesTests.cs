/*
 * Drives RemoteServices through a queue that sends nothing, where the test puts the answers in by
 * hand, so the whole JSON-RPC round trip runs synchronously. A call prepares a WebMessage with the
 * service's URL and the JSON-RPC post data, and QueueMessage sends it. Each TimedUpdate then
 * processes answers and advances the timers that trigger resends, time-outs and
 * ServerTimeOutMessage. The tests cover typed results, server errors, retry counts, timeout
 * handling with a reset, and routing answers to the callbacks of the right call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.WebServices.JsonRPC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class RemoteServicesTests
    {
        /// <summary>
        /// Wraps Json.NET for IJsonConverter. PopulateObject ignores replaceValues.
        /// </summary>
        private class NewtonsoftConverter : IJsonConverter
        {
            public T DeserializeObject<T>(string text)
            {
                return JsonConvert.DeserializeObject<T>(text);
            }

            public string SerializeObject(object value)
            {
                return JsonConvert.SerializeObject(value);
            }

            public void PopulateObject(object data, string value, bool replaceValues = false)
            {
                JsonConvert.PopulateObject(value, data);
            }
        }

        /// <summary>
        /// Keeps what is sent; the test puts the answers in.
        /// </summary>
        private class TestQueue : IWebMessageQueue
        {
            public readonly List<string> Sent = new List<string>();
            public readonly Queue<WebMessage> Answers = new Queue<WebMessage>();
            /// <summary>
            /// Set by Init, which shows that queueing a message initializes the queue.
            /// </summary>
            public bool Initialized;
            public int Resets;

            public int Timeout { get; set; }
            public int MaxTimeout { get; set; }

            public void Init()
            {
                Initialized = true;
            }

            public void Send(WebMessage msg)
            {
                Sent.Add(msg.postData);
            }

            public bool HasNewMessages()
            {
                return Answers.Count > 0;
            }

            public WebMessage Receive()
            {
                return Answers.Dequeue();
            }

            public void Reset()
            {
                Resets++;
            }

            /// <summary>
            /// Marks the message as successful and puts it into the queue for the next TimedUpdate.
            /// </summary>
            public void Answer(WebMessage message, string result)
            {
                message.result = result;
                message.status = WebExceptionStatus.Success;
                Answers.Enqueue(message);
            }

            /// <summary>
            /// RequestCanceled is the failure status here, and the error text is what reaches
            /// OnError.
            /// </summary>
            public void Fail(WebMessage message, string error)
            {
                message.error = error;
                message.status = WebExceptionStatus.RequestCanceled;
                Answers.Enqueue(message);
            }
        }

        /// <summary>
        /// A missing key makes GetValue throw, since it uses the dictionary indexer. HasValue lets
        /// callers check first.
        /// </summary>
        private class TestConfig : Dictionary<string, string>, IConfig
        {
            public bool HasValue(string key)
            {
                return ContainsKey(key);
            }

            public string GetValue(string key)
            {
                return this[key];
            }
        }

        private class UtilService : BaseService
        {
            /// <summary>
            /// "util" is the service name that appears as "source" in the post data.
            /// </summary>
            public UtilService(IRemoteServices remoting) : base(remoting, "util")
            {
            }
        }

        /// <summary>
        /// A JSON-RPC call as the game's UpJsonCall makes it.
        /// </summary>
        private class JsonCall<T> : AsyncCall<T>
        {
            private readonly string _method;

            /// <summary>
            /// With an empty Url, BuildUrl returns the configured server/url unchanged, as the
            /// first test expects.
            /// </summary>
            public JsonCall(BaseService service, string method) : base(service, string.Empty)
            {
                _method = method;
            }

            public override void PrepareMessage(WebMessage message, params object[] parameters)
            {
                message.url = Service.BuildUrl(Url);
                // The request id is reused as the JSON-RPC id, which is how answers are matched to
                // calls.
                message.currentPostData = new WebMessagePostData { method = _method, id = message.requestId, source = Service.Name, @params = parameters };
                message.BuildPostData();
            }

            public override void HandleResult(WebMessage message, string resultText)
            {
                var response = RemoteServices.Converter.DeserializeObject<JsonRpcResponse<T>>(resultText);
                // A non-null error object goes to FireError with the server's code and message.
                // Otherwise the typed result goes to FireResult.
                if (response.error != null)
                {
                    FireError(new WebError { message = response.error.message, code = response.error.code });
                }
                else
                {
                    FireResult(response.result);
                }
            }
        }

        private readonly TestQueue _queue = new TestQueue();
        private readonly MessageBus _bus = new MessageBus();
        private readonly RemoteServices _remote;
        private readonly UtilService _service;
        private readonly JsonCall<int> _call;
        private readonly List<string> _heard = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with one retry, a 20
        /// second timeout and a 30 second limit.
        /// </summary>
        public RemoteServicesTests()
        {
            _remote = new RemoteServices(_queue, new NewtonsoftConverter(), _bus);
            _remote.Configure(new TestConfig { { "maxRetries", "1" }, { "timeout", "20" }, { "maxTimeout", "30" } });
            _service = new UtilService(_remote);
            _service.Configure(new TestConfig { { "server/url", "http://127.0.0.1:8080/" } });
            _call = new JsonCall<int>(_service, "getLastRecacheDate");
            _call.OnComplete += result => _heard.Add("complete:" + result);
            _call.OnError += error => _heard.Add("error:" + error.code + ":" + error.message);
            // Records whether a timeout message reports the connection as lost or re-established.
            _bus.Subscribe<ServerTimeOutMessage>(m => _heard.Add("connected:" + m.ConnectionEstablished));
        }

        /// <summary>
        /// Returns the message so the test can answer or fail it later.
        /// </summary>
        private WebMessage Queue(params object[] parameters)
        {
            var message = _remote.CreateMessage();
            _call.PrepareMessage(message, parameters);
            _remote.QueueMessage(_call, message);
            return message;
        }

        [Fact]
        public void A_call_goes_out_as_json_rpc_and_its_answer_comes_back_typed()
        {
            var message = Queue(3, "de");

            Assert.True(_queue.Initialized);
            Assert.Equal("http://127.0.0.1:8080/", message.url);
            var post = JObject.Parse(_queue.Sent.Single());
            Assert.Equal("getLastRecacheDate", (string)post["method"]);
            Assert.Equal(message.requestId, (int)post["id"]);
            Assert.Equal("util", (string)post["source"]);
            Assert.Equal(new JArray(3, "de"), post["params"]);
            // The first send carries resend false. Only repeated sends set it to true.
            Assert.False((bool)post["resend"]);

            _queue.Answer(message, "{\"id\":" + message.requestId + ",\"result\":42,\"error\":null}");
            _remote.TimedUpdate(0.1f);
            // A second answer to a request that is already done produces no further callback.
            _queue.Answer(message, "{\"result\":43}");
            _remote.TimedUpdate(0.1f);

            Assert.Equal(new[] { "complete:42" }, _heard);
            // Configure passed timeout and maxTimeout on to the queue.
            Assert.Equal(20, _queue.Timeout);
            Assert.Equal(30, _queue.MaxTimeout);
        }

        [Fact]
        public void A_server_error_reaches_OnError()
        {
            var message = Queue();

            _queue.Answer(message, "{\"error\":{\"code\":-2,\"message\":\"not logged in\"}}");
            _remote.TimedUpdate(0.1f);

            Assert.Equal(new[] { "error:-2:not logged in" }, _heard);
        }

        [Theory]
        [InlineData("0", 1)]
        [InlineData("2", 3)]
        public void A_failed_send_is_repeated_while_retries_are_left_then_reaches_OnError(string maxRetries, int sends)
        {
            // With 0 retries the call is sent once, and with 2 it is sent three times, before the
            // failure reaches OnError with code 0.
            _remote.Configure(new TestConfig { { "maxRetries", maxRetries } });
            var message = Queue();

            for (var i = 0; i < sends; i++)
            {
                _queue.Fail(message, "connection refused");
                _remote.TimedUpdate(0.1f);
            }

            Assert.Equal(sends, _queue.Sent.Count);
            Assert.Equal(sends > 1, (bool)JObject.Parse(_queue.Sent.Last())["resend"]);
            Assert.Equal(new[] { "error:0:connection refused" }, _heard);
        }

        [Fact]
        public void An_unanswered_call_is_resent_after_timeout_times_out_after_maxTimeout_and_is_sent_again_on_reset()
        {
            var message = Queue();

            // After 19 seconds the 20 second timeout has not yet passed, so only the first send
            // exists.
            _remote.TimedUpdate(19f);
            Assert.Single(_queue.Sent);
            _remote.TimedUpdate(1f);
            Assert.Equal(2, _queue.Sent.Count);
            // At 30 seconds in total maxTimeout is reached: the message is marked Timeout, the
            // lost connection is reported, and then OnError receives the error text.
            _remote.TimedUpdate(10f);
            Assert.Equal(WebExceptionStatus.Timeout, message.status);
            var timedOut = "error:0:" + message.error;
            Assert.Equal(new[] { "connected:False", timedOut }, _heard);

            _remote.TimedUpdate(100f);
            // Resetting resets the queue, sends the timed-out message a third time and sets its
            // tries back to 1.
            _remote.ResetQueueTries();
            Assert.Equal(1, _queue.Resets);
            Assert.Equal(3, _queue.Sent.Count);
            Assert.Equal(1, message.tries);

            _queue.Answer(message, "{\"result\":7}");
            _remote.TimedUpdate(0.1f);
            // The first answer after the outage reports the connection as re-established before
            // the result is delivered.
            Assert.Equal(new[] { "connected:False", timedOut, "connected:True", "complete:7" }, _heard);
        }

        [Fact]
        public void Call_hands_each_answer_to_the_callbacks_of_its_own_call()
        {
            var own = new List<string>();
            _call.Call(r => own.Add("first:" + r), e => own.Add("first failed"), 1);
            // An explicit object array fills the params argument, so it is sent as [2], not as a
            // nested array.
            _call.Call(r => own.Add("second:" + r), null, new object[] { 2 });
            var first = JObject.Parse(_queue.Sent[0]);
            var second = JObject.Parse(_queue.Sent[1]);
            Assert.Equal(new JArray(2), second["params"]);

            // These are new WebMessage objects that carry only the request ids, and the answers
            // arrive in reverse order. Results still reach the right callbacks, so matching goes
            // by id.
            _queue.Answer(new WebMessage((int)second["id"]), "{\"result\":20}");
            _queue.Answer(new WebMessage((int)first["id"]), "{\"result\":10}");
            _remote.TimedUpdate(0.1f);

            Assert.Equal(new[] { "second:20", "first:10" }, own);
            // The call's shared OnComplete fires for every answer, in addition to each call's own
            // callback.
            Assert.Equal(new[] { "complete:20", "complete:10" }, _heard);
        }
    }
}
