/*
 * Shows a row of captured pieces over a transparent background, framed by two gradient images, the
 * bottom one mirrored. SetPieces destroys the current PieceViews and builds one per piece inside a
 * one-row grid. On every layout update, UpdateLayout sizes the gradients and the grid cells from
 * the view's current height. The negative spacing makes neighbouring pieces overlap.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using BravaNex.UIKit;

using GameModel;

public class CapturedPiecesView : View
{
    private Image topGradientView;
    private Image bottomGradientView;

    private View pieceContainer;
    private GridLayoutGroup pieceContainerLayoutGroup;

    private List<PieceView> pieceList;

    public override void Initialize()
    {
        base.Initialize();

        pieceList = new List<PieceView>();

        backgroundColor = Color.clear;

        topGradientView = CreateGradientView("TopGradient");
        bottomGradientView = CreateGradientView("BottomGradient");
        // A Y scale of -1 flips the same sprite vertically, so the bottom gradient mirrors the top
        // one.
        bottomGradientView.rectTransform.localScale = new Vector3(1, -1, 1);

        pieceContainer = UIObject.CreateUIElement<View>("PieceContainer");
        pieceContainer.rectTransform.SetParent(rectTransform);
        pieceContainer.rectTransform.AnchorToStretchInParent();
        pieceContainer.backgroundColor = Color.clear;

        pieceContainerLayoutGroup = pieceContainer.gameObject.AddComponent<GridLayoutGroup>();
        // A fixed row count of 1 keeps every piece on a single horizontal row, however many are
        // captured.
        pieceContainerLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        pieceContainerLayoutGroup.constraintCount = 1;
        pieceContainerLayoutGroup.childAlignment = TextAnchor.MiddleCenter;

        FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.
            AsObservable().
            Subscribe(_ => UpdateLayout()).
            AddTo(this);
    }

    public void SetPieces(List<Piece> pieces, PieceSet pieceSet)
    {
        // clear out old pieces
        pieceList.ForEach(pieceView => pieceView.gameObject.DeactivateAndDestroy());
        pieceList.Clear();

        pieces.ForEach(piece =>
        {
            PieceView pieceView = UIObject.CreateUIElement<PieceView>(null);
            pieceList.Add(pieceView);

            // Passing false keeps the new view from holding on to its world position, so it takes
            // its placement from the grid.
            pieceView.rectTransform.SetParent(pieceContainer.rectTransform, false);
            PieceStyle pieceStyle = PieceStyle.Captured(piece.Color, pieceSet);
            pieceView.SetPiece(piece, pieceStyle, pieceSet);
        });
    }

    private Image CreateGradientView(string name)
    {
        Image imageView = UIObject.CreateUIElementWithComponent<Image>(name);
        imageView.rectTransform.SetParent(rectTransform);
        imageView.type = Image.Type.Sliced;
        imageView.sprite = Bundle.SpriteFor(BundleImage.curvedGradient);
        imageView.color = ThemeColor.blue;
        return imageView;
    }

    private void UpdateLayout()
    {
        topGradientView.rectTransform.MatchDimensionWithParent(Dimension.Width);
        topGradientView.rectTransform.MatchDimensionWithParent(Dimension.Height, 0, 0.5f);
        topGradientView.rectTransform.AnchorTo(ReferencePoint.Top);

        bottomGradientView.rectTransform.MatchDimensionWithParent(Dimension.Width);
        bottomGradientView.rectTransform.MatchDimensionWithParent(Dimension.Height, 0, 0.5f);
        bottomGradientView.rectTransform.AnchorTo(ReferencePoint.Bottom);

        // Cells are 80% of the view height, and the horizontal spacing is minus 30% of that. For a
        // height of 50, cells are 40 and spacing is -12, so each piece starts 28 units after the
        // previous one and overlaps it by 12.
        float pieceDimension = 0.8f * rectTransform.rect.height;
        float overlayExcess = -0.3f * pieceDimension;

        pieceContainerLayoutGroup.cellSize = new Vector2(pieceDimension, pieceDimension);
        pieceContainerLayoutGroup.spacing = new Vector2(overlayExcess, 0);

    }
}
