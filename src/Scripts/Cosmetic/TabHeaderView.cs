/*
 * Builds a tab header from a left-anchored image button, a text label beside it, and two gradient
 * light strips above and below. Initialize creates the children once, and UpdateLayout repositions
 * them whenever the attached layout group reports a layout update. All sizes come from the button
 * sprite's native size and this view's width, so SetupWith must assign a sprite before layout
 * runs. SetStatus tints every part and toggles clicking.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using BravaNex.UIKit;

public class TabHeaderView : View
{
    private View buttonView;
    private View buttonTextView;
    private Button button;
    private TextMeshProUGUI buttonText;
    private Image imageButton;
    private Image imageLightStripTop;
    private Image imageLightStripBottom;
    private Color textColor;

    public override void Initialize()
    {
        base.Initialize();

        rectTransform.AnchorTo(ReferencePoint.Top);
        backgroundColor = ThemeColor.clear;

        buttonView = UIObject.CreateUIElement<View>("ButtonView");
        buttonView.rectTransform.SetParent(rectTransform);
        buttonView.rectTransform.AnchorToStretchInParent();
        button = buttonView.gameObject.AddComponent<Button>();
        // The button's own graphic is hidden; imageButton becomes its target graphic below.
        button.image.enabled = false;
        ColorBlock buttonColors = button.colors;
        // Making disabled match normal stops the Button from adding its own tint when SetStatus
        // disables it, so the dimmed colours stay in control.
        buttonColors.disabledColor = buttonColors.normalColor;
        button.colors = buttonColors;

        buttonTextView = UIObject.CreateUIElement<View>("ButtonTextView");
        buttonTextView.rectTransform.SetParent(rectTransform);
        buttonTextView.backgroundColor = ThemeColor.clear;
        buttonTextView.interactable = false;

        imageLightStripTop = CreateGradientView("LightStripTop");
        imageLightStripBottom = CreateGradientView("LightStripBottom");
        // Flipping Y mirrors the bottom strip so its gradient faces the top strip.
        imageLightStripBottom.rectTransform.localScale = new Vector3(1, -1, 1);

        // Added to buttonView after both strips, so as a later sibling it draws on top of them.
        imageButton = UIObject.CreateUIElementWithComponent<Image>("ButtonImage");
        imageButton.rectTransform.SetParent(buttonView.rectTransform);
        button.targetGraphic = imageButton;

        textColor = ThemeColor.white;

        buttonText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("ButtonText");
        buttonText.rectTransform.SetParent(buttonTextView.rectTransform);
        buttonText.rectTransform.AnchorToStretchInParent();
        buttonText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        buttonText.enableAutoSizing = true;
        buttonText.fontSizeMin = 1;
        buttonText.alignment = TextAlignmentOptions.MidlineLeft;
        buttonText.color = textColor;

        var layoutGroup = this.gameObject.AddComponent<FullControlLayoutGroup>();
        
        // AddTo ties the subscription's lifetime to this view.
        layoutGroup.onLayoutUpdate.AsObservable()
        .Subscribe(_ =>
        {
            UpdateLayout();
        })
        .AddTo(this);
    }

    public IObservable<Unit> tapped =>
        button.OnClickAsObservable();

    public void SetupWith(BundleImage buttonImage)
    {
        imageButton.sprite = Bundle.SpriteFor(buttonImage);
    }

    public void SetText(string text)
    {
        buttonText.text = text;
    }

    public void SetStatus(bool isOpen, bool isDimmed = false)
    {
        // Colours multiply componentwise, so white leaves a colour unchanged and the dimmed colour
        // scales every part by the same factor.
        var dimmedColor = isDimmed ? ThemeColor.dimmed : ThemeColor.white;
        var lightStripColor = isOpen ? ThemeColor.white : ThemeColor.blue;

        imageLightStripTop.color = lightStripColor * dimmedColor;
        imageLightStripBottom.color = lightStripColor * dimmedColor;
        imageButton.color = dimmedColor;
        buttonText.color = textColor * dimmedColor;
        // A dimmed tab also stops responding to taps.
        button.interactable = !isDimmed;
    }

    private Image CreateGradientView(string name)
    {
        var image = UIObject.CreateUIElementWithComponent<Image>(name);
        image.rectTransform.SetParent(buttonView.rectTransform);
        image.type = Image.Type.Sliced;
        image.sprite = Bundle.SpriteFor(BundleImage.curvedGradient);
        image.color = ThemeColor.blue;
        return image;
    }

    private void UpdateLayout()
    {
        // Uses the sprite's pixel size directly, so the button keeps its native dimensions
        // whatever this view's size is.
        var buttonSize = imageButton.sprite.rect.size;
        imageButton.rectTransform.SetDimensionValues(buttonSize);
        imageButton.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, rectTransform, Vector2.zero);

        // Example: a 200-wide sprite in an 800-wide view gives padding 100, strip width 675 and
        // height 50. The top strip is offset 32 up and the bottom strip 18 down, so their centres
        // are 50 apart.
        var padding = buttonSize.x / 2;
        var width = rectTransform.rect.width - padding - 25;
        var height = buttonSize.x * 0.25f;
        var dimensions = new Vector2(width, height);
        imageLightStripTop.rectTransform.SetDimensionValues(dimensions);
        imageLightStripTop.rectTransform.SetOffset(
            ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(padding, height / 2 + 7));
        imageLightStripBottom.rectTransform.SetDimensionValues(dimensions);
        imageLightStripBottom.rectTransform.SetOffset(
            ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(padding, -height / 2 + 7));

        // With width 675 the label box is 540 by 70, starting 160 right of buttonView's left edge.
        buttonTextView.rectTransform.SetDimensionValues(new Vector2(width - 135, 70));
        buttonTextView.rectTransform.SetOffset(
            ReferencePoint.Left, ReferencePoint.Left, buttonView.rectTransform, new Vector2(160, 8));

        // Setting size and maximum to 48 lets auto-sizing only shrink the text, down to the
        // minimum of 1, to fit long labels.
        var buttonFontSize = 48;
        buttonText.fontSize = buttonFontSize;
        buttonText.fontSizeMax = buttonFontSize;
    }
}
