/*
 * Wraps the socket controller in typed request and reply calls for a game server. Each Send method
 * builds a request with a fresh unique id and prepares a stream that waits for the reply carrying
 * that id. It returns an observable that sends the request when subscribed and then yields the
 * data of the first matching reply. A reply with a non-ok status becomes a
 * NetworkMessageException, which most methods swallow, so the caller sees completion with no
 * value. The public properties instead expose server-pushed messages picked by response type,
 * keeping only ok ones. Every stream filters the controller's single shared messageReceived
 * stream.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

public class ServerAccessPoint : IServerAccessPoint {
    private readonly ServerCommunicationController serverCommunicationController;
    private readonly ServerState serverState;

    public ServerAccessPoint(ServerCommunicationController serverCommunicationController, ServerState serverState) {
        this.serverCommunicationController = serverCommunicationController;
        this.serverState = serverState;
    }

    /// <summary>
    /// Expression-bodied, so every read builds a new filtered stream. It stays open and emits the
    /// game state of each ok makeMove message, matched by response type only and not by request id.
    /// </summary>
    public IObservable<GameState> makeMoveResponse =>
        ReceivedResponseOfType<MakeMoveResponseData>(ResponseType.makeMove)
            .Select(response => response.data.gameState);

    public IObservable<ResignResponseData> resignResponse => ReceivedResponseOfType<ResignResponseData>(ResponseType.resign).Select(response => response.data);
    public IObservable<DrawResponseData> drawResponse => ReceivedResponseOfType<DrawResponseData>(ResponseType.draw).Select(response => response.data);

    /// <summary>
    /// Same pattern as the makeMove stream: each ok gameJoined message is emitted, and non-ok ones
    /// are dropped rather than raised as errors.
    /// </summary>
    public IObservable<GameJoinedResponseData> otherPlayerJoinedGameResponse =>
        ReceivedResponseOfType<GameJoinedResponseData>(ResponseType.gameJoined).Select(response => response.data);

    /// <summary>
    /// Emits one InitResponseData when the ok reply with this request's id arrives, or completes
    /// empty if that reply's status is not ok.
    /// </summary>
    public IObservable<InitResponseData> SendInitRequest() {
        Request<EmptyRequestData> request = CreateRequestOfType(RequestType.init, new EmptyRequestData());
        IObservable<Response<InitResponseData>> responseReceived = ReceivedResponseWithRequestId<InitResponseData>(request.id);

        // The send is deferred: Do runs on subscription, so nothing goes out until the caller
        // subscribes, and each further subscription enqueues the same request again. SelectMany
        // then waits for the reply, and Take(1) ends the stream after the first one.
        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .Select(response => response.data)
            .CatchIgnore()
            .Take(1);
    }

    /// <summary>
    /// The reply carries no data, so only its arrival is reported, as a single Unit.
    /// </summary>
    public IObservable<Unit> SendPushTokenRequest(string token) {
        Request<PushTokenRequestData> request = CreateRequestOfType(RequestType.pushToken, new PushTokenRequestData(token));
        IObservable<Response<NullResponseData>> responseReceived = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .AsUnitObservable()
            .CatchIgnore()
            .Take(1);
    }

    public IObservable<GetUserStateResponseData> SendUserStateRequest(string userId) {
        GetUserStateRequestData data = new GetUserStateRequestData(userId);

        Request<GetUserStateRequestData> request = CreateRequestOfType(RequestType.getUserState, data);
        IObservable<Response<GetUserStateResponseData>> responseReceived = ReceivedResponseWithRequestId<GetUserStateResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .Select(response => response.data)
            .CatchIgnore()
            .Take(1);
    }

    /// <summary>
    /// Sends the whole game state as the move. The reply type here is receipt feedback, separate
    /// from the makeMove messages emitted by makeMoveResponse.
    /// </summary>
    public IObservable<MakeMoveRequestReceivedFeedbackData> SendMakeMoveRequest(GameState gameState) {
        MakeMoveRequestData data = new MakeMoveRequestData(gameState);

        Request<MakeMoveRequestData> request = CreateRequestOfType(RequestType.makeMove, data);
        IObservable<Response<MakeMoveRequestReceivedFeedbackData>> responseReceived = ReceivedResponseWithRequestId<MakeMoveRequestReceivedFeedbackData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .Select(response => response.data)
            .CatchIgnore()
            .Take(1);
    }

    public IObservable<LeaderboardResponseData> SendLeaderboardRequest() {
        Request<EmptyRequestData> request = CreateRequestOfType(RequestType.getLeaderboard, new EmptyRequestData());
        IObservable<Response<LeaderboardResponseData>> responseReceived = ReceivedResponseWithRequestId<LeaderboardResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .Select(response => response.data)
            .CatchIgnore()
            .Take(1);
    }

    /// <summary>
    /// Unlike the other senders, this reports the outcome: true for an ok reply, false when the
    /// reply status is not ok.
    /// </summary>
    public IObservable<bool> SendTimeoutRequest(string gameId, string userTimedOut) {
        TimeoutRequestData data = new TimeoutRequestData(gameId, userTimedOut);

        Request<TimeoutRequestData> request = CreateRequestOfType(RequestType.timeout, data);
        IObservable<Response<NullResponseData>> response = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        // Only NetworkMessageException, the error ReceivedResponseWithRequestId raises for a
        // non-ok status, is turned into false; any other exception still reaches the subscriber.
        return SendRequest(request)
            .SelectMany(_ => response)
            .Select(_ => true)
            .Catch<bool, NetworkMessageException>(_ => Observable.Return(false))
            .Take(1);
    }

    public IObservable<Unit> SendResignRequest(string gameId) {
        ResignRequestData data = new ResignRequestData(gameId);

        Request<ResignRequestData> request = CreateRequestOfType(RequestType.resign, data);
        IObservable<Response<NullResponseData>> response = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => response)
            .AsUnitObservable()
            .CatchIgnore()
            .Take(1);
    }

    /// <summary>
    /// Sends the player's draw choice for the given game and completes with one Unit on an ok
    /// reply.
    /// </summary>
    public IObservable<Unit> SendDrawRequest(string gameId, bool wantsDraw) {
        DrawRequestData data = new DrawRequestData(gameId, wantsDraw);

        Request<DrawRequestData> request = CreateRequestOfType(RequestType.draw, data);
        IObservable<Response<NullResponseData>> response = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => response)
            .AsUnitObservable()
            .CatchIgnore()
            .Take(1);
    }

    public IObservable<CreateOrJoinGameResponseData> SendCreateGameRequest(MatchmakingConfiguration configuration, string boardSetupPGN) {
        // The timer setting is sent as its ToString text, together with rated, coloring and
        // preferred color from the configuration and the PGN board setup.
        CreateOrJoinGameRequestData data = new CreateOrJoinGameRequestData(configuration.timer.ToString(), configuration.rated, configuration.coloring, boardSetupPGN, configuration.preferredColor);

        Request<CreateOrJoinGameRequestData> request = CreateRequestOfType(RequestType.createOrJoinGame, data);
        IObservable<Response<CreateOrJoinGameResponseData>> responseReceived = ReceivedResponseWithRequestId<CreateOrJoinGameResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => responseReceived)
            .Select(response => response.data)
            .CatchIgnore()
            .Take(1);
    }

    public IObservable<Unit> SendDeleteGameRequest(string uuid) {
        DeleteGameRequestData data = new DeleteGameRequestData(uuid);

        Request<DeleteGameRequestData> request = CreateRequestOfType(RequestType.deleteGame, data);
        IObservable<Response<NullResponseData>> response = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => response)
            .AsUnitObservable()
            .CatchIgnore()
            .Take(1);
    }

    public IObservable<Unit> SendCompleteActiveMatchRequest(string uuid) {
        CompleteActiveMatchRequestData data = new CompleteActiveMatchRequestData(uuid);

        Request<CompleteActiveMatchRequestData> request = CreateRequestOfType(RequestType.completeActiveMatch, data);
        IObservable<Response<NullResponseData>> response = ReceivedResponseWithRequestId<NullResponseData>(request.id);

        return SendRequest(request)
            .SelectMany(_ => response)
            .AsUnitObservable()
            .CatchIgnore()
            .Take(1);
    }

    /// <summary>
    /// Each request gets a new Guid as its id, so replies can be matched by request_id, and is
    /// stamped with serverState.currentTime.
    /// </summary>
    private Request<T> CreateRequestOfType<T>(RequestType type, T data) where T : IRequestData {
        return new Request<T>(type.code, Guid.NewGuid().ToString(), serverState.currentTime, data);
    }

    /// <summary>
    /// Used for server-initiated messages, matched on response_type. Non-ok statuses are filtered
    /// out silently, so a bad status does not error these streams.
    /// </summary>
    private IObservable<Response<T>> ReceivedResponseOfType<T>(ResponseType type) where T : IResponseData =>
        ReceivedResponseWhere<T>(jsonObject => jsonObject["response_type"].ToString() == type.code)
            .Where(response => response.status == ResponseStatus.ok.code);

    /// <summary>
    /// Used for replies to this client's own requests, matched on request_id. An ok reply passes
    /// through, and any other status becomes an error carrying that status, so callers can tell
    /// failure apart from success.
    /// </summary>
    private IObservable<Response<T>> ReceivedResponseWithRequestId<T>(string requestId) where T : IResponseData =>
        ReceivedResponseWhere<T>(jsonObject => jsonObject["request_id"].ToString() == requestId)
            .SelectMany(response => response.status == ResponseStatus.ok.code
                ? Observable.Return(response)
                : Observable.Throw<Response<T>>(new NetworkMessageException(response.status)));

    /// <summary>
    /// The predicate runs on the raw JObject, so only messages that match are deserialized into
    /// Response&lt;T&gt;.
    /// </summary>
    private IObservable<Response<T>> ReceivedResponseWhere<T>(Predicate<JObject> predicate) where T : IResponseData =>
        serverCommunicationController.messageReceived
            .Where(jsonObject => predicate(jsonObject))
            .Select(jsonObject => jsonObject.ToObject<Response<T>>());

    /// <summary>
    /// ReturnUnit emits at subscription time, so the Do side effect is what hands the request to
    /// the controller's queue.
    /// </summary>
    private IObservable<Unit> SendRequest<T>(Request<T> request) where T : IRequestData =>
        Observable.ReturnUnit().Do(_ => serverCommunicationController.SendRequest(request));
}
