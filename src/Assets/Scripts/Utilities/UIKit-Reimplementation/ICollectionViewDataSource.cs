/*
 * Supplies a collection view with its item count and the cell for each index.
 */
namespace BravaNex.UIKit
{
    public interface ICollectionViewDataSource
    {
        int NumberOfItemsForCollectionView(CollectionView collectionView);
        CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int index);
    }
}
