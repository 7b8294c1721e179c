using System;
using BravaNex.UIKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// One challenge row. A stretched background image sits behind a container whose vertical layout
/// stacks the title, the difficulty icon and the controlled-pieces text.
/// </summary>
public class ChallengeViewCell : CollectionViewCell
{
    ///<summary>
    ///<para> - All cell view elements -</para>
    ///<para>Background image: image for background border</para>
    ///<para>UIElement: used as general content container-element, and has layoutGroup used for placing the child elements correctly.</para>
    ///<para>childImageDifficulty: holds the difficulty icon.</para>
    ///<para>childTextTitle: text with the title of the challenge</para>
    ///<para>childTextColor: text for the color/color's the player is playing in the challenge</para>
	///</summary>
    
    public IObservable<Unit> tapped => pointerClickTrigger.OnPointerClickAsObservable().AsUnitObservable();

    private Image imageBackground;

    private UIElement container;
    private VerticalLayoutGroup layout;
    private Image imageDifficulty;
    private TextMeshProUGUI titleText;
    private TextMeshProUGUI playerControlledPiecesText;
    private ObservablePointerClickTrigger pointerClickTrigger;

    public override void Initialize()
    {
        base.Initialize();
        // The click trigger is only added here, so subscribing to tapped before Initialize reads a
        // null field.
        pointerClickTrigger = gameObject.AddComponent<ObservablePointerClickTrigger>();
        
        backgroundColor = ThemeColor.clear;
        // The background is parented before the container, so it is drawn behind the container's
        // children.
        imageBackground = UIObject.CreateUIElementWithComponent<Image>("BackgroundImage");
        imageBackground.rectTransform.SetParent(this.rectTransform);
        imageBackground.rectTransform.AnchorToStretchInParent();
        imageBackground.sprite = Bundle.SpriteFor(BundleImage.singleActiveMatchBackground);
        
        container = UIObject.CreateUIElement<UIElement>("Container");
        container.rectTransform.SetParent(this.rectTransform);
        container.rectTransform.AnchorToStretchInParent();
        // With control and force-expand on both axes, the layout group sets every child's rect, so
        // anchors set on the children afterwards are overridden.
        layout = container.gameObject.AddComponent<VerticalLayoutGroup>();
        layout.childControlWidth = true;
        layout.childControlHeight = true;
        layout.childForceExpandWidth = true;
        layout.childForceExpandHeight = true;
        layout.childAlignment = TextAnchor.MiddleCenter;

        // Children are added in display order, top to bottom: title, difficulty icon, controlled
        // pieces.
        titleText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("InfoText");
        titleText.rectTransform.SetParent(container.rectTransform);
        titleText.rectTransform.AnchorToStretchInParent();
        titleText.alignment = TextAlignmentOptions.Center;
        titleText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        //Autosize enabled to auto-adjust to smaller text if needed.
        titleText.enableAutoSizing = true;
        // A minimum of 1 lets autosizing shrink long titles almost without limit, while 35 caps
        // short ones.
        titleText.fontSizeMin = 1f;
        titleText.fontSizeMax = 35;
        titleText.color = ThemeColor.blue;

        imageDifficulty = UIObject.CreateUIElementWithComponent<Image>("DifficultyImage");
        imageDifficulty.rectTransform.SetParent(container.rectTransform);
        // The icon keeps its proportions inside whatever slot the layout gives it.
        imageDifficulty.preserveAspect = true;

        playerControlledPiecesText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("InfoText");
        playerControlledPiecesText.rectTransform.SetParent(container.rectTransform);
        playerControlledPiecesText.alignment = TextAlignmentOptions.Center;
        playerControlledPiecesText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        //Autosize enabled to auto-adjust to smaller text if needed.
        playerControlledPiecesText.enableAutoSizing = true;
        playerControlledPiecesText.fontSizeMin = 1f;
        playerControlledPiecesText.fontSizeMax = 35;
        playerControlledPiecesText.color = ThemeColor.blue;

        
    }
    
    /// <summary>
    /// All three values are replaced on every call, so a reused cell keeps nothing from its
    /// previous challenge.
    /// </summary>
    public void SetInfo(string title, Difficulty difficulty, string playerControlledPieces)
    {
        titleText.text = title;
        
        imageDifficulty.sprite = Bundle.SpriteFor(BundleImage.ChallengeDifficulty(difficulty));
        playerControlledPiecesText.text = playerControlledPieces;
    }
    
}
