/*
 * Draws the marker for a square a piece can move to, made of a fill image and an outline image
 * laid over each other. Both start hidden. SetStyle picks their colours from the move data and
 * shows them, and passing null hides them again.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class AllowedSquareIndicatorView : View
{
    Image image, imageOutline;
    float relativeSizeToParent;

    public AllowedSquareIndicatorView() { }
    
    public override void Initialize()
    {
        base.Initialize();
        backgroundColor = Color.clear;
        // The same fraction is passed to both images' anchoring so the outline stays lined up with
        // the fill.
        relativeSizeToParent = 0.35f;

        image = UIObject.CreateUIElementWithComponent<Image>();
        image.rectTransform.SetParent(rectTransform);
        image.rectTransform.AnchorToProportionallyStretchInParent(relativeSizeToParent);
        image.sprite = Bundle.SpriteFor(BundleImage.allowedMoveIndicator);

        imageOutline = UIObject.CreateUIElementWithComponent<Image>();
        imageOutline.rectTransform.SetParent(rectTransform);
        imageOutline.rectTransform.AnchorToProportionallyStretchInParent(relativeSizeToParent);
        imageOutline.sprite = Bundle.SpriteFor(BundleImage.allowedMoveIndicatorOutline);

        SetVisible(false);
        // The marker must not catch pointer events, so hovers and clicks go through to the square
        // underneath.
        interactable = false; // Esp. for UI events such as hover
    }
    
    public void SetStyle(MoveIndicatorData moveIndicatorData)
    {
        if(moveIndicatorData == null)
        {
            SetVisible(false);
            return;
        }
        
        // Illegal but reachable targets use fixed theme colours. Any other type uses opposite
        // colours for fill and outline, so a White move gets a white fill with a black outline.
        if(moveIndicatorData.type == MoveIndicatorType.IllegalReachable)
        {
            image.color = ThemeColor.indicatorIllegalFill;
            imageOutline.color = ThemeColor.indicatorIllegalOutline;
        }
        else
        {
            image.color = moveIndicatorData.color == GameModel.PlayerColor.White ? ThemeColor.white : ThemeColor.black;
            imageOutline.color = moveIndicatorData.color == GameModel.PlayerColor.White ? ThemeColor.black : ThemeColor.white;
        }
        
        SetVisible(true);
    }

    void SetVisible(bool isVisible)
    {
        image.enabled = isVisible;
        imageOutline.enabled = isVisible;
    }
}
