/*
 * Builds and drives the chess board view: a square grid, one view per piece, and overlays for the
 * selected square, the last move and move markers. Initialize builds the fixed containers.
 * SetUpWith must come after it, because it fills squareViews and pieceViews and then subscribes to
 * the view model's streams. Each stream redraws one aspect of the board, and pointer-down and drop
 * events on squares go back to the view model as index paths. Every subscription is tied to this
 * view's lifetime through AddTo.
 */
using System.Collections.Generic;
using System.Linq;
using BravaNex.DotNET;
using BravaNex.UIKit;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using GameModel;

class BoardView : View
{
    GridLayoutGroup squaresLayoutController;
    /// <summary>
    /// Keyed by piece entity id, so the piece views can be matched to entities in each new
    /// placement.
    /// </summary>
    readonly Dictionary<int, PieceView> pieceViews = new Dictionary<int, PieceView>();

    /// <summary>
    /// Indexed [i][j] the same way as IndexPath, with i running over rows and j over columns.
    /// </summary>
    SquareView[][] squareViews;

    View squaresContainer, takenPiecesContainer;
    SelectedSquareView selectedSquareView;
    LastMovedPieceView lastMoveIndicatorView;
    bool rotateBoard;
    BoardViewModel viewModel;

    public BoardView()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        SetUp();
    }

    /// <summary>
    /// Squares and pieces are added before the Start... subscriptions, because those handlers look
    /// up squareViews and pieceViews.
    /// </summary>
    public void SetUpWith(BoardViewModel viewModel, bool rotatedToBlackSide, bool shouldRotateOpponentsPieces,
        PlayerColor opponentsColor)
    {
        this.viewModel = viewModel;
        rotateBoard = rotatedToBlackSide;
        // Centring the pivot makes the 180° turn spin the grid in place instead of about a corner.
        squaresContainer.rectTransform.pivot = ReferencePoint.Center.NormalizedPosition();
        if(rotateBoard) squaresContainer.rectTransform.Rotate(new Vector3(0, 0, 180));

        selectedSquareView.SetupWith(viewModel.pieceSet);
        selectedSquareView.SetColor();
        lastMoveIndicatorView.SetWith(null);

        AddSquares();
        AddPieces(shouldRotateOpponentsPieces, opponentsColor);

        SubscribeToInteractionWithPieces();
        StartUpdatingPieces();
        StartShowingSelectedSquare();
        StartShowingMoveIndicators();
        StartShowingLastMoveIndicator();
        StartAdjustingSquareBrightness();
    }

    void SubscribeToInteractionWithPieces()
    {
        // Each square's event stream is mapped to that square's index path and all of them are
        // merged into one stream, so the view model gets a single feed of which cell was pressed.
        squareViews.Enumerated()
            .Select(indexAndSquare => indexAndSquare.item2.pointerDown
                .Select(_ => indexAndSquare.item1))
            .Merge()
            .Subscribe(viewModel.squareSelected)
            .AddTo(this);

        squareViews.Enumerated()
            .Select(indexAndSquare => indexAndSquare.item2.droppedOn
                .Select(_ => indexAndSquare.item1))
            .Merge()
            .Subscribe(viewModel.squareDroppedOn)
            .AddTo(this);
    }

    void StartUpdatingPieces()
    {
        // For every placement, each known piece view is either re-parented onto its square and
        // restyled, or hidden and parked if its entity is no longer on the board.
        viewModel.displayedPiecePlacement.Subscribe(piecePlacement =>
        {
            var pieceEntitiesOnBoard = piecePlacement.GetPiecesOnBoard().Keys;
            var whiteKingInCheck = viewModel.ShouldShowKingAsInCheck(PlayerColor.White);
            var blackKingInCheck = viewModel.ShouldShowKingAsInCheck(PlayerColor.Black);
            pieceViews.ForEach(pieceIdAndView =>
            {
                // A linear search over the board's entities, done once for each piece view.
                var piece = pieceEntitiesOnBoard.FirstOrDefault(entity => entity.id == pieceIdAndView.Key);
                
                var pieceView = pieceIdAndView.Value;
                var needsToBeRemoved = piece == null;
                if(needsToBeRemoved)
                {
                    RemovePieceFromPlay(pieceView);
                    return;
                }

                var square = piecePlacement.SquareOfPieceEntity(piece);
                // The in-check style applies only to a king whose own colour the view model
                // reports as in check.
                var kingNeedsToBeInCheck =
                    piece.piece == Piece.WhiteKing && whiteKingInCheck
                    || piece.piece == Piece.BlackKing && blackKingInCheck;
                var pieceStyle = kingNeedsToBeInCheck
                    ? PieceStyle.KingInCheck(piece.piece.Color, viewModel.pieceSet)
                    : PieceStyle.OnBoard(piece.piece.Color, viewModel.pieceSet);
                pieceView.SetPiece(piece.piece, pieceStyle, viewModel.pieceSet);
                MovePiece(pieceView, square);
            });
        }).AddTo(this);
    }

    void StartAdjustingSquareBrightness()
    {
        viewModel.squaresToDisplayHintOn.Subscribe(markedSquares =>
        {
            // Each square blinks only while its converted square is in the hint set; all other
            // squares have blinking turned off.
            squareViews.Enumerated().ForEach(indexPath_squareView =>
            {
                var square = Converter.SquareFromIndexPath(indexPath_squareView.item1);
                var highlighted = markedSquares.Contains(square);
                indexPath_squareView.item2.SetBlinking(highlighted);
            });
        }).AddTo(this);
    }

    void StartShowingSelectedSquare()
    {
        viewModel.selectedSquare.Subscribe(square =>
        {
            if(square == null)
            {
                selectedSquareView.SetVisible(false);
                return;
            }

            // A single shared selection view is handed to the chosen square instead of each square
            // owning one.
            SquareViewAtSquare(square).SetAsSelected(selectedSquareView);

        }).AddTo(this);
    }

    void StartShowingLastMoveIndicator()
    {
        viewModel.lastMoveIndicator.Subscribe(lastMoveData =>
        {
            // With null data, only SetWith(null) runs and no square is asked to host the
            // indicator.
            if(lastMoveData != null)
                SquareViewAtSquare(lastMoveData.square).SetAsLastMovedPiece(lastMoveIndicatorView);
            lastMoveIndicatorView.SetWith(lastMoveData);
            
        }).AddTo(this);
    }

    void StartShowingMoveIndicators()
    {
        viewModel.moveIndicators.Subscribe(moveIndicatorDataSet =>
        {
            squareViews.Enumerated().Select(indexPathAndSquareView => indexPathAndSquareView.item2).ForEach(squareView =>
            {
                // Markers are cleared on every square first so that none linger from the previous
                // set.
                squareView.SetAllowedIndicatorStyle(null);
            });
            
            moveIndicatorDataSet.ForEach(moveIndicatorData =>
            {
                SquareViewAtSquare(moveIndicatorData.square).SetAllowedIndicatorStyle(moveIndicatorData);
            });
            
        }).AddTo(this);
    }

    void RemovePieceFromPlay(PieceView pieceView)
    {
        // The container is inactive, and the piece is deactivated as well, so taken pieces stay
        // hidden.
        pieceView.gameObject.SetActive(false);
        pieceView.rectTransform.SetParent(takenPiecesContainer.rectTransform, false);
    }

    void MovePiece(PieceView pieceView, Square square)
    {
        SquareViewAtSquare(square).SetPiece(pieceView);
        pieceView.gameObject.SetActive(true);
    }

    SquareView SquareViewAtSquare(Square square)
    {
        var indexPath = Converter.IndexPathFromSquare(square);
        return squareViews[indexPath.i][indexPath.j];
    }

    void SetUp()
    {
        backgroundColor = Color.clear;
        
        var boardOuterBackground = UIObject.CreateUIElementWithComponent<Image>("Background");
        boardOuterBackground.rectTransform.SetParent(rectTransform);
        boardOuterBackground.sprite = Bundle.SpriteFor(BundleImage.boardBackground);
        boardOuterBackground.type = Image.Type.Sliced;
        boardOuterBackground.color = ThemeColor.boardBackground;
        boardOuterBackground.rectTransform.AnchorToStretchInParent();

        squaresContainer = UIObject.CreateUIElement<View>("SquaresContainer");
        squaresContainer.rectTransform.SetParent(rectTransform);
        squaresContainer.backgroundColor = Color.clear;

        takenPiecesContainer = UIObject.CreateUIElement<View>("TakenPieces");
        takenPiecesContainer.rectTransform.SetParent(rectTransform);
        takenPiecesContainer.gameObject.SetActive(false);

        selectedSquareView = UIObject.CreateUIElement<SelectedSquareView>();
        selectedSquareView.rectTransform.SetParent(rectTransform);

        lastMoveIndicatorView = UIObject.CreateUIElement<LastMovedPieceView>();
        lastMoveIndicatorView.rectTransform.SetParent(rectTransform);

        squaresLayoutController = squaresContainer.gameObject.AddComponent<GridLayoutGroup>();
        // The grid fills from the lower-left corner.
        squaresLayoutController.startCorner = GridLayoutGroup.Corner.LowerLeft;

        var fullControlLayoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        // The layout is recomputed every time the layout group signals an update.
        fullControlLayoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => { UpdateLayout(); }).AddTo(this);
    }

    void UpdateLayout()
    {
        // The container gets the parent's width less 10 and is made square. With a 810-unit side
        // and 8 rows, each cell is 101.25 × 101.25.
        squaresContainer.rectTransform.MatchDimensionWithParent(Dimension.Width, -10f);
        squaresContainer.rectTransform.MatchDimension(Dimension.Height, Dimension.Width);
        squaresLayoutController.cellSize = squaresContainer.rectTransform.rect.size / viewModel.boardSize.rows;
    }

    void AddSquares()
    {
        var size = viewModel.boardSize;

        squareViews = new SquareView[size.rows][];

        for(var i = 0; i < size.rows; i++)
        {
            squareViews[i] = new SquareView[size.columns];

            for(var j = 0; j < size.columns; j++)
            {
                var squareId = $"Square ({i},{j})";

                var squareView = UIObject.CreateUIElement<SquareView>(squareId);
                squareView.rectTransform.SetParent(squaresContainer.rectTransform, false);
                squareView.rectTransform.pivot = ReferencePoint.Center.NormalizedPosition();
                // Turning each square back by 180° inside the rotated container keeps square
                // contents upright.
                if(rotateBoard) squareView.rectTransform.Rotate(new Vector3(0, 0, 180));

                var forwardIndexPath = new IndexPath(i, j);
                // The square's colour comes from its unrotated index path, so the pattern follows
                // the grid and not the screen.
                var color = viewModel.ColorAt(forwardIndexPath);
                squareView.SetUpWith(color, viewModel.squareSet);

                squareViews[i][j] = squareView;
            }
        }
    }

    void AddPieces(bool shouldRotateOpponentsPieces, PlayerColor opponentsColor)
    {
        viewModel.allPieces.ForEach(pieceEntity =>
        {
            var pieceView = CreatePieceView(pieceEntity.piece, shouldRotateOpponentsPieces, opponentsColor);
            pieceViews.Add(pieceEntity.id, pieceView);
        });
    }

    PieceView CreatePieceView(Piece piece, bool shouldRotateOpponentsPieces, PlayerColor opponentsColor)
    {
        var pieceView = UIObject.CreateUIElement<PieceView>();

        // Only pieces of the opponent's colour are turned, and only when that option is on, for
        // example for two players facing each other.
        var shouldRotatePiece = shouldRotateOpponentsPieces && piece.Color == opponentsColor;
        if(shouldRotatePiece) pieceView.rectTransform.Rotate(new Vector3(0, 0, 180));

        var pieceStyle = PieceStyle.OnBoard(piece.Color, viewModel.pieceSet);
        pieceView.SetPiece(piece, pieceStyle, viewModel.pieceSet);

        return pieceView;
    }
}
