/*
 * Builds a row of three buttons over a background and a sliced frame, and exposes their clicks as
 * one stream of MailOptions. Initialize creates the buttons, so selectedMailOption can be read
 * only after it has run. UpdateLayout runs on every layout update of the FullControlLayoutGroup
 * and scales the button cells from a reference width of 356 to the view's current width.
 */
using System;
using BravaNex.UIKit;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MailView : View
{
    private BackgroundView backgroundView;
    private Image frameView;

    private Button buttonStart;
    private Button buttonEnd;
    private Button buttonSend;
    private View buttonContainer;
    private GridLayoutGroup buttonLayoutGroup;

    /// <summary>
    /// Each read builds a new merged stream; a click on any button maps to its option.
    /// </summary>
    public IObservable<MailOptions> selectedMailOption => Observable.Merge(
        buttonStart.OnClickAsObservable().Select(_ => MailOptions.SetStart),
        buttonEnd.OnClickAsObservable().Select(_ => MailOptions.SetEnd),
        buttonSend.OnClickAsObservable().Select(_ => MailOptions.Send));

    public override void Initialize()
    {
        base.Initialize();
        
        backgroundColor = ThemeColor.black;

        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
        frameView.rectTransform.SetParent(rectTransform);
        frameView.rectTransform.AnchorToStretchInParent();
        frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
        frameView.type = Image.Type.Sliced;
        
        buttonContainer = UIObject.CreateUIElement<View>("ButtonContainer");
        buttonContainer.rectTransform.SetParent(rectTransform);
        buttonContainer.backgroundColor = ThemeColor.clear;
        buttonLayoutGroup = buttonContainer.gameObject.AddComponent<GridLayoutGroup>();
        // A fixed row count of 1 keeps all three buttons in a single row however wide the
        // container is.
        buttonLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        buttonLayoutGroup.constraintCount = 1;

        buttonStart = CreateButton(buttonContainer.rectTransform, "StartButton");
        buttonEnd = CreateButton(buttonContainer.rectTransform, "EndButton");
        buttonSend = CreateButton(buttonContainer.rectTransform, "SendButton");

        var fullControlGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        fullControlGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    /// <summary>
    /// The disabled colour is set to the normal colour, so disabling a button leaves its look
    /// unchanged.
    /// </summary>
    private Button CreateButton(RectTransform parent, string name = null)
    {
        var view = UIObject.CreateUIElement<View>(name);
        view.rectTransform.SetParent(parent);
        var button = view.gameObject.AddComponent<Button>();
        button.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.buttonPromoteTo);
        var colors = button.colors;
        colors.disabledColor = colors.normalColor;
        button.colors = colors;
        return button;
    }

    private void UpdateLayout()
    {
        var horizontalSpacing = 20;
        var padding = 8;
        // The fixed spacing is 2*8 + 2*20 = 56, so horizontalSpacing affects only the scale, not
        // the grid spacing.
        var fixedButtonSpacings = 2 * padding + 2 * horizontalSpacing;
        var width = rectTransform.rect.width;

        var referenceSize = new Vector2(146, 95);
        var referenceWidth = 356;
        // The scale comes from the width left after fixed spacing. A width of 356 gives
        // (356-56)/(356-56) = 1 and cells of 146 by 159; a width of 656 gives 2 and cells of 292
        // by 318.
        var scale = (width - fixedButtonSpacings) / (referenceWidth - fixedButtonSpacings); 
        var buttonHeight = 159f * scale;
        var buttonWidth = referenceSize.x * scale;
        buttonLayoutGroup.cellSize = new Vector2(buttonWidth, buttonHeight);
        buttonLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
        // The spacing is negative, so neighbouring buttons overlap: at scale 1 it is 8 -
        // 146*51/146 = -43.
        var overlapperAmount = padding - buttonWidth * 51f / 146f;
        buttonLayoutGroup.spacing = new Vector2(overlapperAmount, 0);
    }
}
