/*
 * Shows a selection indicator as a full-size image over a clear background. It stays hidden after
 * Initialize until SetVisible(true) is called, and SetupWith picks the sprite for the piece set.
 */
using BravaNex.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class SelectedSquareView : View {
    private Image image;

    public SelectedSquareView() {}

    public override void Initialize() {
        base.Initialize();

        backgroundColor = Color.clear;

        image = UIObject.CreateUIElementWithComponent<Image>(null);
        image.rectTransform.SetParent(rectTransform);
        image.rectTransform.AnchorToStretchInParent();

        SetVisible(false);
    }

    public void SetupWith(PieceSet pieceSet) {
        image.sprite = Bundle.SpriteFor(BundleImage.SelectedPieceIndicator(pieceSet));
    }

    /// <summary>
    /// White leaves the sprite's own colors unchanged, since Image multiplies its sprite by this
    /// color.
    /// </summary>
    public void SetColor() {
        image.color = ThemeColor.white;
    }

    public void SetVisible(bool isVisible) {
        image.enabled = isVisible;
    }
}
