/*
 * Draws a screen background as a tiled texture under two stretched gradient overlays, and re-tiles
 * the texture each time the attached layout group reports a layout update. Initialize must run
 * first, because UpdateLayout reads the tile image it creates.
 */
using BravaNex;
using BravaNex.UIKit;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundView : View {
    private RawImage tilesView;

    public BackgroundView() { }

    public override void Initialize() {
        base.Initialize();

        backgroundColor = Color.black;

        // The children are added in the order tiles, center gradient, edge gradient, and Unity UI
        // draws later siblings on top, so both gradients shade the tiles.
        tilesView = UIObject.CreateUIElementWithComponent<RawImage>(null);
        tilesView.rectTransform.SetParent(rectTransform);
        tilesView.rectTransform.AnchorToStretchInParent();

        var tileTexture = Bundle.SpriteFor(BundleImage.backgroundTile).texture;
        tilesView.texture = tileTexture;

        var centerGradient = UIObject.CreateUIElementWithComponent<Image>(null);
        centerGradient.rectTransform.SetParent(rectTransform);
        centerGradient.rectTransform.AnchorToStretchInParent();
        centerGradient.sprite = Bundle.SpriteFor(BundleImage.backgroundCenterGradient);

        var edgeGradient = UIObject.CreateUIElementWithComponent<Image>(null);
        edgeGradient.rectTransform.SetParent(rectTransform);
        edgeGradient.rectTransform.AnchorToStretchInParent();
        edgeGradient.sprite = Bundle.SpriteFor(BundleImage.backgroundEdgeGradient);

        var updateLayoutOnEvent = gameObject.AddComponent<FullControlLayoutGroup>();
        // AddTo ties the subscription's disposal to this view's lifetime.
        updateLayoutOnEvent.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    private void UpdateLayout() {
        // The width is split into three columns, and rows are derived so each tile stays square: a
        // 300 by 450 rect gives tiles 100 wide and 4.5 rows.
        var cols = 3f;
        var xTilingFactor = tilesView.rectTransform.rect.width / cols;
        var rows = tilesView.rectTransform.rect.height / xTilingFactor;

        var xOffsetFloat = MathfUtilities.DecimalPart(cols);
        var yOffsetFloat = MathfUtilities.DecimalPart(rows);

        // The uvRect is sized cols by rows, and its origin is shifted by half of each DecimalPart
        // result.
        tilesView.uvRect = new Rect(0.5f - xOffsetFloat / 2f, -yOffsetFloat / 2f, cols, rows);
    }
}
