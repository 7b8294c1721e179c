/*
 * Shows a horizontal, snapping carousel of challenge cards, one per difficulty level, and serves
 * as its own collection-view data source. SetUpWith creates the collection view and reloads it now
 * and on every currentChallengeUpdated emission. Cells are rebuilt from the view model on each
 * reload. Tapping a card forwards its difficulty to NextChallengeTapped.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using GameModel;
using UniRx;
using BravaNex.DotNET;
using System;

public class ChallengeView : View, ICollectionViewDataSource {

  ColourChessCollectionView challenges;
  ChallengeViewModel viewModel;

  public ChallengeView() : base() {
  }

  public override void Initialize() {
    base.Initialize();
    this.backgroundColor = ThemeColor.clear;

    var layoutGroup = this.gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(ChallengeViewModel viewModel, ScrollRect parentScrollRect) {
    this.viewModel = viewModel;
    challenges = CreateCollectionView();
    // Handing over the parent scroll rect lets the horizontal carousel sit inside the menu's
    // scrolling.
    challenges.SetParentScrollRect(parentScrollRect);

    challenges.dataSource = this;
    challenges.ReloadData();

    viewModel.currentChallengeUpdated.Subscribe(_ => {
      challenges.ReloadData();
    }).AddTo(this);
  }

  ColourChessCollectionView CreateCollectionView() {
    var collectionView = UIObject.CreateUIElement<ColourChessCollectionView>(null);
    collectionView.rectTransform.SetParent(this.rectTransform);
    collectionView.scrollAxis = ScrollAxis.Horizontal;
    collectionView.gameObject.AddComponent<CollectionViewSnapper>();
    collectionView.backgroundColor = ThemeColor.clear;

    var layout = collectionView.layout;
    layout.spacing = new Vector2(9, 9);
    layout.cellSize = new Vector2(245, 368);
    layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
    layout.constraintCount = 1;

    var layoutController = new FocusedCollectionViewLayoutController();
    // Cards at the edge are drawn at 0.8 scale and the focused card at full size. The 122 focal
    // radius is about half a 245-wide cell.
    layoutController.cellAttributesOnEdge = new CollectionViewCellLayoutAttributes(1, Vector2.one * 0.8f);
    layoutController.cellAttributesInFocus = new CollectionViewCellLayoutAttributes(1, Vector2.one);
    layoutController.focalRadius = 122;
    collectionView.layoutController = layoutController;

    return collectionView;
  }

  /// <summary>
  /// The cell index is mapped to a difficulty, and the title and controlled pieces come from that
  /// difficulty's current challenge. The tap subscription is tied to the cell's lifetime.
  /// </summary>
  public CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int difficultyIndex) {
    var difficulty = viewModel.DifficultyFrom(difficultyIndex);

    var cell = UIObject.CreateUIElement<ChallengeViewCell>("ChallengeViewCell");
    cell.SetInfo(viewModel.TitleForCurrentChallengeWithDifficulty(difficulty), difficulty, viewModel.PlayerControlledPiecesForCurrentChallengeWithDifficulty(difficulty));
    cell.tapped.Subscribe(_ => viewModel.NextChallengeTapped(difficulty)).AddTo(cell);
    return cell;
  }

  public int NumberOfItemsForCollectionView(CollectionView collectionView) {
    return viewModel.difficultyLevelsCount;
  }

  void UpdateLayout() {
    var width = this.rectTransform.rect.size.x;
    // Side padding lets the first and last cards reach the center. For width 1000: (int)(1000 −
    // 245) = 755, and 755 / 2 = 377 by integer division.
    var buffer = (int) (width - 245) / 2;
    challenges.layout.padding = new RectOffset(buffer, buffer, 0, 0);
    challenges.rectTransform.SetDimensionValues(new Vector2(width, 450));
    challenges.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, this.rectTransform, Vector2.zero);
  }
}
