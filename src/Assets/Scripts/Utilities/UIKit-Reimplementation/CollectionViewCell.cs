/*
 * Declares a collection cell type that adds no members to View.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BravaNex.UIKit
{
    public class CollectionViewCell
      : View
    {
        
    }
}
