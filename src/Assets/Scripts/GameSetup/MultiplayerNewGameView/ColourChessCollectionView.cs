/*
 * A horizontal or vertical collection view with clamped scrolling that can pass drags to an
 * enclosing scroll view. It converts between a cell index and a scroll position using the layout's
 * cell size and spacing.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ColourChessCollectionView : CollectionView
{
    private ScrollConflictManager scrollConflictManager;

    public override void Initialize()
    {
        base.Initialize();

        scrollRect.movementType = ScrollRect.MovementType.Clamped;
    }

    public void SetParentScrollRect(ScrollRect parent)
    {
        // The conflict manager is added once; later calls only replace its parent.
        if (scrollConflictManager == null)
        {
            scrollConflictManager = scrollRect.gameObject.AddComponent<ScrollConflictManager>();
        }

        scrollConflictManager.ParentScrollRect = parent;
    }

    public void SetFocusToElement(int index)
    {
        // With a 130 cell and 9 spacing, index 1 gives an offset of 139 on the scroll axis.
        Vector2 cellOffset = (layout.spacing + layout.cellSize) * index;

        cellOffset = scrollAxis == ScrollAxis.Horizontal ? new Vector2(cellOffset.x, 0) : new Vector2(0, cellOffset.y);

        SetNormalizedPosition(NormalizeOffset(cellOffset), false);
    }

    public int GetIndexOfElementInFocus()
    {
        Vector2 offset = DenormalizeOffset(scrollRect.normalizedPosition);

        float scrollAxisOffset = scrollAxis == ScrollAxis.Horizontal ? offset.x : offset.y;
        float cellSize = scrollAxis == ScrollAxis.Horizontal ? layout.cellSize.x : layout.cellSize.y;
        float layoutSpacing = scrollAxis == ScrollAxis.Horizontal ? layout.spacing.x : layout.spacing.y;
        

        // Rounds to the nearest cell: offset 139 gives (139 + 65) / 139 = 1, and offset 60 gives
        // 125 / 139 = 0; both casts truncate.
        int indexOfFocusElement = (int)(scrollAxisOffset + (cellSize / 2)) / (int)(cellSize + layoutSpacing);

        // Counts the cells via the data source.
        int maximumIndex = this.dataSource.NumberOfItemsForCollectionView(this) - 1;

        // With zero items the maximum is -1, and Mathf.Clamp then returns -1 for any index of 0 or
        // more.
        return Mathf.Clamp(indexOfFocusElement, 0, maximumIndex);
    }
}
