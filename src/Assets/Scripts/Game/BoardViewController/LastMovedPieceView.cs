/*
 * Draws the last-move marker as an image stretched over the view and tinted to the moving player's
 * colour, hiding the image when no marker data is given.
 */
using BravaNex.UIKit;
using GameModel;
using UnityEngine;
using UnityEngine.UI;

public class LastMovedPieceView : View
{
    private Image image;

    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = Color.clear;
        image = UIObject.CreateUIElementWithComponent<Image>();
        image.rectTransform.SetParent(rectTransform);
        image.rectTransform.AnchorToStretchInParent();
        image.sprite = Bundle.SpriteFor(BundleImage.lastMoveIndicator);
    }

    /// <summary>
    /// Null data, which lastMoveIndicator emits when there is no last target square, hides the
    /// image. Any colour other than White gets the black tint.
    /// </summary>
    public void SetWith(LastMoveIndicatorData lastMoveData)
    {
        if (lastMoveData == null)
        {
            SetVisible(false);
            return;
        }
        image.color = lastMoveData.color == PlayerColor.White ? ThemeColor.white : ThemeColor.black;
        SetVisible(true);
    }

    private void SetVisible(bool isVisible)
    {
        image.enabled = isVisible;
    }
}
