/*
 * Animates a loading spinner by cycling a sprite sheet through a full-size child image.
 */
using BravaNex.UIKit;
using UniRx;
using UnityEngine.UI;
using System;

public class SpinnerView : View
{

    private Image spinnerImage;
    private UnityEngine.Sprite[] spinnerSprites;

    // Constructor and Initialization
    public SpinnerView() : base() { }
    public override void Initialize()
    {
        base.Initialize();
        this.backgroundColor = ThemeColor.clear;
        spinnerSprites = Bundle.SpriteSheetFor(BundleImage.spinnerSpriteSheet);

        spinnerImage = UIObject.CreateUIElementWithComponent<Image>("SpinnerImage");
        spinnerImage.rectTransform.SetParent(this.rectTransform);

        spinnerImage.rectTransform.AnchorToStretchInParent();

        // Fires at once, then every 125 ms (eight frames a second); the count modulo the sprite
        // count loops the frames, so with 12 sprites tick 13 shows frame 1.
        Observable.Timer(TimeSpan.Zero, TimeSpan.FromMilliseconds(125))
        .Select(count => count % spinnerSprites.Length)
        .Subscribe(index => { spinnerImage.sprite = spinnerSprites[index]; }).AddTo(this);

    }

}
