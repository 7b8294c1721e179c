using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using GameModel;

public class MoveGenerator : IMoveGenerator
{
	private readonly Subject<IMove> moveGenerated = new Subject<IMove>();
	private readonly Subject<MoveGenerationState> moveGeneratorStateChanged =
		new Subject<MoveGenerationState>();
	private readonly IRules rules;
	private MoveGenerationState currentState;

	public MoveGenerator(IRules rules, MoveGenerationState initialState)
	{
		this.rules = rules;
		this.currentState = initialState;
	}

	public IObservable<IMove> GetMoveGeneratedObservable() { return moveGenerated; }

	public IObservable<MoveGenerationState> GetMoveGeneratorStateObservable()
	{
		return moveGeneratorStateChanged;
	}

	public static MoveGenerationState DefaultInitialState
	{
		get
		{
			return new MoveGenerationState()
			{
				phase = MoveGenerationPhase.Empty
			};
		}
	}

	public MoveGenerationPhase GetPhase() { return currentState.phase; }

	public void MoveToNextState(Square square, BoardState boardState)
	{
		currentState = NextState(square, boardState);
		if (currentState.phase == MoveGenerationPhase.Complete)
		{
			var move = rules.CreateMove(currentState.moveData, boardState);
			moveGenerated.OnNext(move);
		}

		moveGeneratorStateChanged.OnNext(currentState);
	}

	public void MoveToNextState(PieceType promotedPiece, BoardState boardState)
	{
		currentState = new MoveGenerationState()
		{
			moveData = new MoveData()
			{
				originSquare = currentState.moveData.originSquare,
				targetSquare = currentState.moveData.targetSquare,
				promotedPiece = promotedPiece
			},
			phase = MoveGenerationPhase.Complete,
		};
		var move = rules.CreateMove(currentState.moveData, boardState);
		moveGenerated.OnNext(move);
		moveGeneratorStateChanged.OnNext(currentState);
	}

	private MoveGenerationState NextState(Square square, BoardState boardState)
	{
		switch (currentState.phase)
		{
			case MoveGenerationPhase.Empty:
			case MoveGenerationPhase.Complete:
			{
				var pieceCanMove = rules.SquaresWithMovablePiece(boardState).Contains(square);
				if (!pieceCanMove)
				{
					return new MoveGenerationState() { phase = MoveGenerationPhase.Empty };
				}

				return new MoveGenerationState()
				{
					moveData = new MoveData() { originSquare = square },
					illegalReachableSquares = rules.IllegalReachableSquares(square, boardState),
					availableSquares = rules.AvailableSquaresForPieceAt(square, boardState),
					phase = MoveGenerationPhase.NeedsTarget
				};
			}
			case MoveGenerationPhase.NeedsTarget:
			{
				var squaresWithMovablePiece = rules.SquaresWithMovablePiece(boardState);
				// A piece was selected, and we're waiting for the player to tap the target.
				// Tapping another piece with same color invalidates the current state and starts again.
				squaresWithMovablePiece.Remove(currentState.moveData.originSquare);
				if (squaresWithMovablePiece.Contains(square))
				{
					return new MoveGenerationState()
					{
						moveData = new MoveData() { originSquare = square },
						illegalReachableSquares = rules.IllegalReachableSquares(square, boardState),
						availableSquares = rules.AvailableSquaresForPieceAt(square, boardState),
						phase = MoveGenerationPhase.NeedsTarget
					};
				}

				// Tapping on a square that's not available clears the state, but does not
				// set it up again
				if (!currentState.availableSquares.Contains(square))
				{
					return new MoveGenerationState() { phase = MoveGenerationPhase.Empty };
				}

				// Tapping on an available square for the current piece...
				// Tapping on an available square on the last rank creates a move that needs
				// a piece to promote to
				if (rules.IsPromotionMove(currentState.moveData.originSquare, square, boardState))
				{
					return new MoveGenerationState()
					{
						moveData = new MoveData() { originSquare = currentState.moveData.originSquare, targetSquare = square },
						phase = MoveGenerationPhase.NeedsPromotionPiece
					};
				}

				// Tapping on an available square creates a complete move!
				return new MoveGenerationState()
				{
					moveData = new MoveData() { originSquare = currentState.moveData.originSquare, targetSquare = square },
					phase = MoveGenerationPhase.Complete
				};
			}
			case MoveGenerationPhase.NeedsPromotionPiece:
			default:
				return new MoveGenerationState() { phase = MoveGenerationPhase.Empty };
		}
	}
}
