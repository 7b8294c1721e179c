/*
 * Popup that shows a spinner and a caption for an action in progress, with a cancel button beneath
 * them. The caption is taken in the constructor and applied during AssembleView, so changing it
 * later has no effect on the screen. AssembleView builds every element and hooks a layout group
 * whose updates run UpdateLayout. That method stacks the elements vertically inside a fixed
 * 620x480 panel centred in the screen. Callers observe cancel clicks through closeTapped, which
 * can only be read once AssembleView has created the button.
 */
using System;
using UniRx;
using UniRx.Operators;
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using DG.Tweening;
using Newtonsoft.Json.Serialization;
using TMPro;

public class SpinnerPopupScreen : BravaNex.UIKit.Screen
{
    private string performedAction;
    private Button cancelButton;
    private SpinnerView spinner;
    private TextMeshProUGUI textPerformedAction;
    private BackgroundView backgroundView;
    private Image frameView;
    private Image imageDividerGradient;

    public SpinnerPopupScreen(string performedAction)
    {
        this.performedAction = performedAction;
    }

    /// <summary>
    /// Each read wraps the button's click stream again. Subscribers receive Unit values only and
    /// cannot tell whose click it was.
    /// </summary>
    public IObservable<Unit> closeTapped
    {
        get { return cancelButton.OnClickAsObservable().AsUnitObservable(); }
    }

    protected override void AssembleView() 
    {
        base.AssembleView();
        // The screen's own background is cleared, so only the centred panel is drawn and the
        // content behind it stays visible around the panel.
        view.backgroundColor = ThemeColor.clear;
        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);

        frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
        frameView.rectTransform.SetParent(view.rectTransform);
        frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
        frameView.type = Image.Type.Sliced;

        spinner = UIObject.CreateUIElement<SpinnerView>("Spinner");
        spinner.rectTransform.SetParent(view.rectTransform);

        textPerformedAction = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("PerformedActionText");
        textPerformedAction.rectTransform.SetParent(view.rectTransform);
        textPerformedAction.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // With auto sizing, long captions shrink as low as 1 point to fit the 454x77 box set in
        // UpdateLayout. Short captions grow to at most 46 points.
        textPerformedAction.enableAutoSizing = true;
        textPerformedAction.fontSizeMin = 1.0f;
        textPerformedAction.fontSizeMax = 46.0f;
        textPerformedAction.alignment = TextAlignmentOptions.Midline;
        textPerformedAction.color = ThemeColor.iapText;
        textPerformedAction.text = performedAction;

        imageDividerGradient = UIObject.CreateUIElementWithComponent<Image>("DividerImage");
        imageDividerGradient.rectTransform.SetParent(view.rectTransform);
        imageDividerGradient.sprite = Bundle.SpriteFor(BundleImage.profileDividerGradient);

        View buttonView = UIObject.CreateUIElement<View>("CancelButtonView");
        buttonView.rectTransform.SetParent(view.rectTransform);

        cancelButton = buttonView.gameObject.AddComponent<Button>();
        // The back sprite is applied to the Image component found on the button view, and the
        // button draws through that Image.
        cancelButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.createGameButtonBack);


        FullControlLayoutGroup layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        // The subscription is tied to the view, so layout updates stop once the view is destroyed.
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
    }

    private void UpdateLayout() 
    {
        // Background
        Vector2 layoutSize = new Vector2(620, 480);
        // Every other element is positioned relative to this 620x480 panel or to the element above
        // it. Changing this size therefore moves the whole stack.
        backgroundView.rectTransform.SetDimensionValues(layoutSize);
        backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);

        frameView.rectTransform.SetDimensionValues(layoutSize);
        // The frame has the same size as the background and is aligned bottom-to-bottom with it,
        // so it overlays the panel exactly.
        frameView.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, backgroundView.rectTransform, Vector2.zero);

        // Spinner
        spinner.rectTransform.SetDimensionValues(new Vector2(128, 128));
        // The spinner hangs 50 units below the panel's top and sets the anchor for the chain of
        // elements below it.
        spinner.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, backgroundView.rectTransform, new Vector2(0, -50));

        Vector2 textPerformedActionDimensions = new Vector2(454, 77);
        textPerformedAction.rectTransform.SetDimensionValues(textPerformedActionDimensions);
        // Each following element is placed relative to the bottom of the element before it, so
        // resizing one shifts everything underneath.
        textPerformedAction.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, spinner.rectTransform,new Vector2(0,-20));

        imageDividerGradient.rectTransform.SetDimensionValues(new Vector2(550, 30));
        // The positive y offset of 10 pulls the divider upward relative to the caption box, so the
        // two overlap slightly.
        imageDividerGradient.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, textPerformedAction.rectTransform, new Vector2(0,10));

        // Cancel button
        Vector2 cancelButtonDimensions = new Vector2(171, 170);
        cancelButton.image.rectTransform.SetDimensionValues(cancelButtonDimensions);
        // The cancel button sits directly under the divider with no gap, making it the last
        // element in the vertical stack.
        cancelButton.image.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, 
            imageDividerGradient.rectTransform, Vector2.zero);
    }
}
