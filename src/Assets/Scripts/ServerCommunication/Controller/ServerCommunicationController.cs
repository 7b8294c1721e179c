/*
 * Sends requests to the game server over a websocket and publishes every parsed reply. Requests
 * wait in a queue until a reply with the head request's id comes back. Every send packs the whole
 * queue into one message, so unanswered requests go out again. A timer resends the queue every
 * resendInterval seconds while it is not empty, and each send restarts that timer. Outgoing
 * messages are JSON, UTF-8 encoded and compressed; incoming bytes take the reverse path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BravaNex.DotNET;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

public struct ServerCommunicationConfiguration {
    /// <summary>
    /// Default resends after 5 seconds with debug off. Debug reuses that interval and only sets the
    /// header's debug flag to "1".
    /// </summary>
    public static readonly ServerCommunicationConfiguration Default = new ServerCommunicationConfiguration(5, false);
    public static readonly ServerCommunicationConfiguration Debug = new ServerCommunicationConfiguration(Default.resendInterval, true);

    public string platformId => "1";

    public readonly double resendInterval;
    public readonly bool debug;

    public ServerCommunicationConfiguration(double resendInterval, bool debug) {
        this.resendInterval = resendInterval;
        this.debug = debug;
    }
}

public class ServerCommunicationController {
    private readonly IWebSocket socket;
    private readonly IDataCompressor dataCompressor;
    private readonly DeviceIdProvider deviceIdProvider;
    private readonly IScheduledEventsEmitter scheduledEventsEmitter;
    private readonly ServerCommunicationConfiguration configuration;

    private readonly Encoding encoding = System.Text.Encoding.UTF8;
    /// <summary>
    /// One id per controller instance, sent in every message header.
    /// </summary>
    private readonly Guid sessionId = Guid.NewGuid();
    /// <summary>
    /// Requests stay here, and are resent with every message, until a reply to them arrives while
    /// they are at the head.
    /// </summary>
    private readonly Queue<IRequest> requestQueue = new Queue<IRequest>();

    /// <summary>
    /// Exposed as IObservable; the receive handler casts it back to Subject to emit each parsed
    /// message.
    /// </summary>
    public readonly IObservable<JObject> messageReceived = new Subject<JObject>();
    public readonly CompositeDisposable disposables = new CompositeDisposable();

    private IDisposable resendEnqueuedRequestsSubscription;

    public ServerCommunicationController(IWebSocket socket, IDataCompressor dataCompressor, DeviceIdProvider deviceIdProvider, IScheduledEventsEmitter scheduledEventsEmitter, ServerCommunicationConfiguration configuration) {
        this.socket = socket;
        this.dataCompressor = dataCompressor;
        this.deviceIdProvider = deviceIdProvider;
        this.scheduledEventsEmitter = scheduledEventsEmitter;
        this.configuration = configuration;

        StartReceivingMessages();
        SchedulePeriodicalResendOfEnqueuedRequests();
    }

    public void SendRequest(IRequest request) {
        requestQueue.Enqueue(request);
        SendQueuedRequests();
    }

    /// <summary>
    /// Disposing the old timer first keeps a single resend timer, and rescheduling afterwards
    /// restarts the interval. For example, with 5 s, a send at 3 s moves the next resend from 5 s
    /// to 8 s, if the queue is still non-empty.
    /// </summary>
    private void SendQueuedRequests() {
        DisposeScheduledResend();

        Message message = CreateMessageWithRequests(requestQueue.ToArray());
        SendMessage(message);

        SchedulePeriodicalResendOfEnqueuedRequests();
    }

    private Message CreateMessageWithRequests(IRequest[] requests) {
        Header header = new Header(version: AppInfo.serverVersion, udid: deviceIdProvider.uuid, sessionId: sessionId.ToString(), platform: configuration.platformId, debug: configuration.debug ? "1":"0");
        return new Message(header, requests);
    }

    /// <summary>
    /// Any failure in decompressing, decoding or parsing is logged and turned into null, which the
    /// receive pipeline drops, so one bad message does not end the subscription.
    /// </summary>
    private JObject TryParseResponse(byte[] bytes) {
        try {
            byte[] decompressedBytes = dataCompressor.Decompress(bytes);
            string json = encoding.GetString(decompressedBytes);
            return JObject.Parse(json);
        } catch (Exception exception) {
            LoggingService.provider.Log("Failed to parse server response");
            LoggingService.provider.LogException(exception);

            return null;
        }
    }

    private void StartReceivingMessages() {
        socket.GetMessageReceivedObservable()
            .Select(message => TryParseResponse(message.RawData))
            .Where(jsonObject => jsonObject != null)
            .Subscribe(jsonObject => {
                string responseRequestId = jsonObject["request_id"].ToString();
                // Only the head is checked, so a reply to a later request leaves the queue
                // unchanged. When the head matches, it is removed and the next queued request
                // becomes the one awaited. Every message, matched or not, is then published.
                IRequest firstQueuedRequest = requestQueue.IsEmpty() ? null : requestQueue.Peek();

                if (firstQueuedRequest != null && responseRequestId == firstQueuedRequest.id) {
                    requestQueue.Dequeue();
                }

                Debug.Log("Received message: \n" + jsonObject);
                (messageReceived as Subject<JObject>).OnNext(jsonObject);
            })
            .AddTo(disposables);
    }

    /// <summary>
    /// Ticks are skipped while the queue is empty. A tick with queued requests calls
    /// SendQueuedRequests, which replaces this subscription with a fresh one.
    /// </summary>
    private void SchedulePeriodicalResendOfEnqueuedRequests() {
        resendEnqueuedRequestsSubscription = scheduledEventsEmitter
            .Every(TimeSpan.FromSeconds(configuration.resendInterval))
            .Where(_ => !requestQueue.IsEmpty())
            .Subscribe(_ => SendQueuedRequests());
    }

    /// <summary>
    /// Returns early when no timer is scheduled, and clears the field so a later call does nothing.
    /// </summary>
    private void DisposeScheduledResend() {
        if (resendEnqueuedRequestsSubscription == null) { return; }

        resendEnqueuedRequestsSubscription.Dispose();
        resendEnqueuedRequestsSubscription = null;
    }

    /// <summary>
    /// The SendAsync result is ignored and its errors are mapped to false. A request whose send
    /// failed stays queued, so the resend timer sends it again.
    /// </summary>
    private void SendMessage(Message message) {
        string json = JsonConvert.SerializeObject(message);
        Debug.Log("Sent message: \n" + json);

        byte[] bytes = encoding.GetBytes(json);
        byte[] compressedBytes = dataCompressor.Compress(bytes);

        socket.SendAsync(compressedBytes).Catch<bool, Exception>(exception => Observable.Return(false)).Subscribe();
    }
}
