/*
 * Horizontal, single-row carousel of active match cells, backed by a view model. SetUpWith builds
 * the collection view and registers this object as its data source. It also reloads the collection
 * whenever the view model reports a change. Cells are created on demand from the view model and
 * send taps back to it by index.
 */
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using UniRx;

public class ActiveMatchesView : View, ICollectionViewDataSource
{
    private ColourChessCollectionView activeMatches;
    private ActiveMatchesViewModel viewModel;

    // Constructor and Initialization
    public ActiveMatchesView() : base() { }
    public override void Initialize() 
    {
        base.Initialize();
        this.backgroundColor = ThemeColor.clear;

        FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetUpWith(ActiveMatchesViewModel viewModel, ScrollRect parentScrollRect) 
    {
        this.viewModel = viewModel;
        // UpdateLayout relies on activeMatches, which exists only once this call has run.
        activeMatches = CreateCollectionView();
        activeMatches.SetParentScrollRect(parentScrollRect);
        activeMatches.dataSource = this;

        // A full reload rebuilds every cell from the view model. The subscription is tied to this
        // view's lifetime.
        viewModel.activeMatchesChanged.Subscribe(_ =>
            {
                activeMatches.ReloadData();
            }
        ).AddTo(this);
    }

    private ColourChessCollectionView CreateCollectionView()
    {
        ColourChessCollectionView collectionView = UIObject.CreateUIElement<ColourChessCollectionView>();
        collectionView.rectTransform.SetParent(this.rectTransform);
        // A horizontal scroll axis, combined with one fixed row and the snapper, makes this a
        // paged carousel.
        collectionView.scrollAxis = ScrollAxis.Horizontal;
        collectionView.gameObject.AddComponent<CollectionViewSnapper>();
        collectionView.backgroundColor = ThemeColor.clear;

        // Layout
        CollectionViewLayout layout = collectionView.layout;
        layout.spacing = new Vector2(9.0f, 9.0f);
        layout.cellSize = new Vector2(245, 418);
        layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        layout.constraintCount = 1;

        // Layout Controller
        FocusedCollectionViewLayoutController layoutController = new FocusedCollectionViewLayoutController();
        // Cells far from the focal point are scaled to 0.8 while the focused cell stays at full
        // size, which gives the centred cell emphasis.
        layoutController.cellAttributesOnEdge = new CollectionViewCellLayoutAttributes(1.0f, Vector2.one * 0.8f);
        layoutController.cellAttributesInFocus = new CollectionViewCellLayoutAttributes(1.0f, Vector2.one);
        layoutController.focalRadius = 122.0f;
        collectionView.layoutController = layoutController;

        return collectionView;
    }

    private void UpdateLayout() 
    {
        float width = rectTransform.rect.size.x;
        // The horizontal padding lets the first and last cells scroll to the centre. For example,
        // a width of 745 gives (745-245)/2 = 250 on each side. The int cast truncates the
        // fraction.
        int borderWidth = (int)((width - 245) / 2);
        activeMatches.layout.padding = new RectOffset(borderWidth, borderWidth, 0, 0);

        activeMatches.rectTransform.SetDimensionValues(new Vector2(width, 450));
        activeMatches.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, rectTransform, Vector2.zero);
    }

    public CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int index) 
    {
        // A new cell is created on every call. The tap subscription below is disposed together
        // with the cell.
        ActiveMatchCell cell = UIObject.CreateUIElement<ActiveMatchCell>("ActiveMatchCell");
        cell.SetUpWith(viewModel.ActiveMatchAtIndex(index));

        cell.tapped.Subscribe(_ =>
            {
                // The closure captures the index the cell was built for. After a reload, new cells
                // capture the new indices.
                viewModel.TappedActiveMatchAtIndex(index);            
            }
        ).AddTo(cell);

        return cell;
    }

    public int NumberOfItemsForCollectionView(CollectionView collectionView) 
    {
        // The collection view asks for this count, and indices passed to
        // CellForIndexInCollectionView fall in its range.
        return viewModel.numberOfActiveMatches;
    }
}
