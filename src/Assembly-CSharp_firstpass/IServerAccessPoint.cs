/*
 * Server calls for init, moves, game deletion, match completion and user state, each answered
 * through an observable; game states from move responses also arrive on makeMoveResponse.
 */
using System;
using UniRx;

public interface IServerAccessPoint
{
	IObservable<InitResponseData> SendInitRequest();

	IObservable<MakeMoveRequestReceivedFeedbackData> SendMakeMoveRequest(GameState gameState);

	IObservable<Unit> SendDeleteGameRequest(string uuid);

	IObservable<Unit> SendCompleteActiveMatchRequest(string uuid);

	IObservable<GetUserStateResponseData> SendUserStateRequest(string userId);

	IObservable<GameState> makeMoveResponse { get; }
}
