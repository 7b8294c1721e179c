/*
 * Builds one purchase tile with an icon and description on the left, a price-tag button on the
 * right and a gradient divider along the bottom. Initialize creates every child and hooks
 * UpdateLayout to a layout group, which places them at fixed pixel sizes whenever layout is
 * recalculated. Initialize must run before SetupWith, SetPrice or SetSold, because those write to
 * children it creates. Callers fill the tile with SetupWith, may later replace only the price with
 * SetPrice, and switch between the for-sale and sold looks with SetSold.
 */
using BravaNex.UIKit;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class IAPOfferView : View {

    #region Private properties
    private Image offerIcon;
    private TextMeshProUGUI textOffer;
    private Button buttonPriceTag;
    private TextMeshProUGUI textPrice;
    private Image imageDividerGradient;
    private View buttonView;
    private View pressButtonArea;
    #endregion

    #region Events
    /// <summary>
    /// Emits once per click of the price-tag button, which is the only Button this tile creates;
    /// priceButtonSelected below reads the same click stream.
    /// </summary>
    public IObservable<Unit> tapped { get { return buttonPriceTag.OnClickAsObservable().AsUnitObservable(); } }
    public IObservable<Unit> priceButtonSelected { get { return buttonPriceTag.OnClickAsObservable(); } }
    #endregion

    #region UI construction
    public override void Initialize() {
        base.Initialize();
        backgroundColor = ThemeColor.clear;        

        #region Init

        buttonView = UIObject.CreateUIElement<View>("PriceTagButton");
        buttonView.rectTransform.SetParent(rectTransform);
        // The Button is added to the container that also holds the icon and texts, and SetSold and
        // UpdateLayout reach the price-tag graphic through this Button's Image.
        buttonPriceTag = buttonView.gameObject.AddComponent<Button>();

        // A transparent Image inside the button's object; UpdateLayout sizes it over most of the
        // tile so presses across the tile land inside the button's hierarchy.
        pressButtonArea = UIObject.CreateUIElement<View>("ButtonPressArea");
        pressButtonArea.rectTransform.SetParent(buttonView.rectTransform);        
        pressButtonArea.backgroundColor = ThemeColor.clear;
        pressButtonArea.gameObject.AddComponent<Image>();

        #region Update product offer

        offerIcon = UIObject.CreateUIElementWithComponent<Image>("AddSlotIcon");
        offerIcon.preserveAspect = true;
        offerIcon.rectTransform.SetParent(buttonView.rectTransform);

        textOffer = CreateText(buttonView.rectTransform, "OfferText",
            TextAlignmentOptions.MidlineLeft, 32, ThemeColor.iapText,
            "Up to <#FFFFFF> 6 </color> active\ngame slots");

        textPrice = CreateText(buttonView.rectTransform, "PriceText",
            TextAlignmentOptions.Midline, 42, ThemeColor.white, "1.00");

        #endregion        

        imageDividerGradient = UIObject.CreateUIElementWithComponent<Image>("Divider");
        imageDividerGradient.rectTransform.SetParent(rectTransform);
        imageDividerGradient.sprite = Bundle.SpriteFor(BundleImage.profileDividerGradient);        
        #endregion

        #region Layout
        FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        // Recomputes every child frame whenever the layout group reports an update; AddTo(this)
        // ends the subscription when this component is destroyed.
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
        #endregion
    }
    #endregion

    #region Public methods
    public void SetupWith(BundleImage offerIconImage, string offerText, string price, bool isSold = false) {
        offerIcon.sprite = Bundle.SpriteFor(offerIconImage);
        textOffer.text = offerText;
        textPrice.text = price;
        SetSold(isSold);
    }

    public void SetPrice(string price) {
        textPrice.text = price;
    }

    /// <summary>
    /// True hides the price, disables the button, dims text and icon to half alpha and swaps in the
    /// sold price-tag sprite; false restores each of these, so the call works in both directions
    /// and can be repeated.
    /// </summary>
    public void SetSold(bool isSold) {
        textPrice.gameObject.SetActive(!isSold);
        buttonPriceTag.interactable = !isSold;
        textOffer.color = isSold ? ThemeColor.whiteAlpha50 : ThemeColor.white;
        offerIcon.color = isSold ? ThemeColor.whiteAlpha50 : ThemeColor.white;
        BundleImage buttonImage = isSold ? BundleImage.iapPriceTagSold : BundleImage.iapPriceTag;        
        buttonPriceTag.GetComponent<Image>().sprite = Bundle.SpriteFor(buttonImage);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Font size auto-fits between 1 and maxFontSize, so longer strings shrink to fit the frame
    /// UpdateLayout gives them instead of overflowing.
    /// </summary>
    private TextMeshProUGUI CreateText(RectTransform parent, string name, TextAlignmentOptions textAlignment,
        float maxFontSize, Color textColor, string textString) {
        View textView = UIObject.CreateUIElement<View>("TextView");
        textView.rectTransform.SetParent(parent);
        textView.interactable = false;

        TextMeshProUGUI textComponent = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>(name);
        textComponent.rectTransform.SetParent(parent);
        textComponent.alignment = textAlignment;
        textComponent.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        textComponent.enableAutoSizing = true;
        textComponent.fontSizeMin = 1;
        textComponent.fontSizeMax = maxFontSize;
        textComponent.color = textColor;
        textComponent.text = textString;

        return textComponent;
    }

    private void UpdateLayout() {
        float horizontalMargin = 9;
        // In a 680 by 174 tile, this area comes out at 662 by 144, aligned to the tile's left
        // side.
        pressButtonArea.rectTransform.SetDimensionValues(
            new Vector2(rectTransform.rect.width - 2 * horizontalMargin, rectTransform.rect.height - 30));
        pressButtonArea.rectTransform.SetOffset(
            ReferencePoint.Left, ReferencePoint.Left, rectTransform, Vector2.zero);

        offerIcon.rectTransform.SetDimensionValues(new Vector2(106, 96));
        // Icon and price tag are both raised 20 px, so they line up across the tile.
        offerIcon.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Left, rectTransform, new Vector2(38, 20));

        textOffer.rectTransform.SetDimensionValues(new Vector2(200, 96));
        // The text is placed 30 px to the right of the icon's right edge, so moving or resizing
        // the icon moves the text with it.
        textOffer.rectTransform.SetOffset(ReferencePoint.Left, ReferencePoint.Right, offerIcon.rectTransform, new Vector2(30, 0));

        buttonPriceTag.image.rectTransform.SetDimensionValues(new Vector2(189, 91));
        buttonPriceTag.image.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Right, rectTransform, new Vector2(-38, 20));

        // The width follows the price tag: 189 - 50 = 139 px. It reads the tag's rect after the
        // lines above sized it, so these lines must stay in this order.
        textPrice.rectTransform.SetDimensionValues(new Vector2(buttonPriceTag.image.rectTransform.rect.width - 50, 50));
        textPrice.rectTransform.SetOffset(ReferencePoint.Right, ReferencePoint.Right, buttonPriceTag.image.rectTransform, new Vector2(-10, 0));
        
        // The divider is as wide as the press area (tile width minus 18) and 30 px tall, pinned to
        // the tile's bottom edge.
        imageDividerGradient.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width - 2 * horizontalMargin, 30));
        imageDividerGradient.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, rectTransform, Vector2.zero);
    }
    #endregion
}
