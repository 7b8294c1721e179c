/*
 * Builds a settings panel of three horizontal, snapping carousels for piece sets, square sets and
 * hints, stacked in a one-column grid over a selection frame. Initialize creates the frame, the
 * container and the three carousels, each registered in collectionViews so setup and layout can
 * treat them alike. SetUpWith fills each carousel with icons from the view model, reports scroll
 * changes back as focused indices, and restores the stored choices once layout has run.
 * UpdateLayout, driven by the FullControlLayoutGroup, sizes the rows and pads each carousel so a
 * cell can sit centered under the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BravaNex.UIKit;
using System.Linq;
using UniRx;

public class SettingsView : View {
    private FullControlLayoutGroup layoutController;
    private ColourChessCollectionView collectionViewPieceSets;
    private ColourChessCollectionView collectionViewSquareSets;
    private ColourChessCollectionView collectionViewHints;
    /// <summary>
    /// Filled by CreateCollectionView in creation order: piece sets, square sets, hints, which is
    /// also their top-to-bottom order in the grid.
    /// </summary>
    private List<ColourChessCollectionView> collectionViews = new List<ColourChessCollectionView>();
    private View collectionViewsContainer;
    private GridLayoutGroup collectionViewsLayoutGroup;
    private Image selectionFrame;
    /// <summary>
    /// Side of one option cell; it also sets the carousels' focal radius and their side padding.
    /// </summary>
    private int optionSquareSize = 130;

    public SettingsView() : base() {}
    public override void Initialize() {
        base.Initialize();
        backgroundColor = ThemeColor.clear;
        // Created before the container, so it is an earlier sibling and is drawn behind the
        // carousels.
        this.selectionFrame = UIObject.CreateUIElementWithComponent<Image>();
        this.selectionFrame.rectTransform.SetParent(this.rectTransform);
        this.selectionFrame.sprite = Bundle.SpriteFor(BundleImage.createGameSelectionFrame);
        this.selectionFrame.type = Image.Type.Sliced;
        this.selectionFrame.color = ThemeColor.whiteSelectionFrame;
        this.collectionViewsContainer = UIObject.CreateUIElement<View>("CollectionViews");
        this.collectionViewsContainer.rectTransform.SetParent(this.rectTransform);
        this.collectionViewsContainer.backgroundColor = Color.clear;
        this.collectionViewsLayoutGroup = this.collectionViewsContainer.gameObject.AddComponent<GridLayoutGroup>();
        // One fixed column stacks the carousels vertically, one per row.
        this.collectionViewsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        this.collectionViewsLayoutGroup.constraintCount = 1;
        this.collectionViewPieceSets = CreateCollectionView();
        this.collectionViewSquareSets = CreateCollectionView();
        this.collectionViewHints = CreateCollectionView();
        this.layoutController = gameObject.AddComponent<FullControlLayoutGroup>();
        this.layoutController.onLayoutUpdate.AsObservable().Subscribe((_) => {
            UpdateLayout();
        }).AddTo(this);
    }
    public void SetUpWith(SettingsViewModel viewModel, ScrollRect parentScrollRect) {
        // Each option maps to its icon, so an icon's list position is the option index that focus
        // reports use.
        var pieceSetIcons = viewModel.pieceSets.Select(BundleImage.PieceSetSettingsIcon).ToList();
        var pieceSetCollectionViewDataSource = new GameSettingCollectionViewDataSourceImages(pieceSetIcons);
        this.collectionViewPieceSets.dataSource = pieceSetCollectionViewDataSource;

        var squareSetIcons = viewModel.squareSets.Select(BundleImage.SquareSetSettingsIcon).ToList();
        var squareSetCollectionViewDataSource = new GameSettingCollectionViewDataSourceImages(squareSetIcons);
        this.collectionViewSquareSets.dataSource = squareSetCollectionViewDataSource;

        var hintIcons = viewModel.hintOptions.Select(BundleImage.HintOptionsIcon).ToList();
        var hintCollectionViewDataSource = new GameSettingCollectionViewDataSourceImages(hintIcons);
        this.collectionViewHints.dataSource = hintCollectionViewDataSource;

        // Reload happens only after all three data sources are assigned.
        collectionViews.ForEach((collectionView) => {
            collectionView.ReloadData();
            collectionView.SetParentScrollRect(parentScrollRect);
        });

        // Skip(1) ignores the first position change, the 500 ms delay lets the snapper settle
        // before the focused index is read, and DistinctUntilChanged passes only changes, so reads
        // of 2, 2, 3 report 2 then 3.
        this.collectionViewPieceSets.onNormalizePositionChanged.AsObservable().Skip(1).Delay(TimeSpan.FromMilliseconds(500)).Select(
            (_) => { return this.collectionViewPieceSets.GetIndexOfElementInFocus(); }
        ).DistinctUntilChanged().Subscribe(
            (index) => { viewModel.PieceSetIndexChanged(index); }
        ).AddTo(this);
        // Same pipeline as the piece sets, reporting to SquareSetIndexChanged.
        this.collectionViewSquareSets.onNormalizePositionChanged.AsObservable().Skip(1).Delay(TimeSpan.FromMilliseconds(500)).Select(
            (_) => { return this.collectionViewSquareSets.GetIndexOfElementInFocus(); }
        ).DistinctUntilChanged().Subscribe(
            (index) => { viewModel.SquareSetIndexChanged(index); }
        ).AddTo(this);
        // Same pipeline again, reporting to HintIndexChanged.
        this.collectionViewHints.onNormalizePositionChanged.AsObservable().Skip(1).Delay(TimeSpan.FromMilliseconds(500)).Select(
            (_) => { return this.collectionViewHints.GetIndexOfElementInFocus(); }
        ).DistinctUntilChanged().Subscribe(
            (index) => { viewModel.HintIndexChanged(index); }
        ).AddTo(this);

        // Focus is restored on the first two completed layout passes, once sizes and padding
        // exist, then the subscription ends so later layouts do not pull the carousels back to the
        // stored choices.
        layoutController.onLayoutDidUpdate.AsObservable().Take(2).Subscribe((_) => {
            this.collectionViewPieceSets.SetFocusToElement(viewModel.chosenPieceSetIndex);
            this.collectionViewSquareSets.SetFocusToElement(viewModel.chosenSquareSetIndex);
            this.collectionViewHints.SetFocusToElement(viewModel.chosenHintIndex);
        }).AddTo(this);
    }
    /// <summary>
    /// Adds a Button on a new View under parent and copies normalColor into disabledColor so
    /// disabling does not change its tint.
    /// </summary>
    private Button CreateButton(RectTransform parent, string name = null) {
        var button = UIObject.CreateUIElement<View>(name);
        button.rectTransform.SetParent(parent);
        var uiButton = button.gameObject.AddComponent<Button>();
        var colors = uiButton.colors;
        colors.disabledColor = colors.normalColor;
        uiButton.colors = colors;
        return uiButton;
    }
    /// <summary>
    /// Each carousel is one horizontal row of 130 by 130 cells spaced 9 apart, with a snapper;
    /// registering it in collectionViews is what gets it reloaded and padded.
    /// </summary>
    private ColourChessCollectionView CreateCollectionView() {
        var collectionView = UIObject.CreateUIElement<ColourChessCollectionView>();
        collectionView.rectTransform.SetParent(this.collectionViewsContainer.rectTransform);
        collectionView.scrollAxis = ScrollAxis.Horizontal;
        collectionView.gameObject.AddComponent<CollectionViewSnapper>();
        collectionView.backgroundColor = ThemeColor.clear;
        var collectionViewLayout = collectionView.layout;
        collectionViewLayout.spacing = new Vector2(9, 9);
        collectionViewLayout.cellSize = new Vector2(optionSquareSize, optionSquareSize);
        collectionViewLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        collectionViewLayout.constraintCount = 1;
        FocusedCollectionViewLayoutController layoutController = new FocusedCollectionViewLayoutController();
        // Cells at the edge get 0.9 for both attributes and the focused cell 1; focalRadius is 130
        // / 2 = 65 by integer division.
        layoutController.cellAttributesOnEdge = new CollectionViewCellLayoutAttributes(0.9f, Vector2.one * 0.9f);
        layoutController.cellAttributesInFocus = new CollectionViewCellLayoutAttributes(1f, Vector2.one);
        layoutController.focalRadius = optionSquareSize / 2;
        collectionView.layoutController = layoutController;
        collectionViews.Add(collectionView);
        return collectionView;
    }
    private void UpdateLayout() {
        // The 148 by 430 frame is pinned to the view's top and is the anchor the rows are centered
        // on.
        selectionFrame.rectTransform.SetDimensionValues(new Vector2(148, 430));
        selectionFrame.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, rectTransform, Vector2.zero);
        var width = rectTransform.rect.width;
        var rowHeight = 181;
        var cellSize = new Vector2(width, rowHeight);
        // The cast applies before the division, so a width of 601 gives 471 / 2 = 235 on each
        // side, which lets the first and last cells scroll to the center.
        var collectionViewLinePadding = (int)(width - optionSquareSize) / 2;
        collectionViews.ForEach((collectionView) => {
            collectionView.layout.padding = new RectOffset(collectionViewLinePadding, collectionViewLinePadding, 0, 0);
        });
        this.collectionViewsLayoutGroup.cellSize = cellSize;
        this.collectionViewsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        var spaceBetweenRows = 9;
        var rowHeightDifference = rowHeight - optionSquareSize;
        // Rows are 181 tall but cells only 130, a difference of 51, so spacing is 9 - 51 = -42;
        // each row then starts 139 after the previous, leaving 9 between the cells of adjacent
        // rows.
        this.collectionViewsLayoutGroup.spacing = new Vector2(0, spaceBetweenRows - rowHeightDifference);
        // Height is 181 per child, 543 for three rows; the container is centered on the frame and
        // shifted 9 down.
        collectionViewsContainer.rectTransform.SetDimensionValues(new Vector2(width, rowHeight *
            collectionViewsContainer.transform.childCount));
        collectionViewsContainer.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center,
            selectionFrame.rectTransform, new Vector2(0, -9));
    }
}
