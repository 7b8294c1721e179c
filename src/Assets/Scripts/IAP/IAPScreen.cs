/*
 * Shows a popup with three purchase tiles (6 slots, 10 slots, ad removal) and a restore-purchases
 * button, and forwards taps on them to the view model. AssembleView creates every element and
 * wires a layout group to UpdateLayout. ViewDidAssemble then subscribes to tile and button taps
 * and to the view model's streams, which set prices and sold states. SetUpWith must have been
 * called before ViewDidAssemble runs, since that method dereferences the view model. Closing is
 * only signalled: a full-screen button pushes onto closePopup for whoever owns the screen.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using TMPro;

public class IAPScreen : BravaNex.UIKit.Screen {
    private IAPScreenViewModel viewModel;
    #region Private UI properties
    private BackgroundView backgroundView;
    private Image frameView;
    private Image imageRestorePurchase;
    private TextMeshProUGUI textRestorePurchase;
    private Button closePopupButton;
    private Image imageDividerGradient;
    private Image imageIcon;
    private IAPOfferView offer6SlotsView;
    private IAPOfferView offer10SlotsView;
    private IAPOfferView removeAdsView;
    private Button buttonRestorePurchase;
    #endregion    
    /// <summary>
    /// Emits once per click on the full-screen close button; nothing in this class hides the screen
    /// in response, so a subscriber has to act on it.
    /// </summary>
    public Subject<Unit> closePopup = new Subject<Unit>();

    #region Public Methods
    public void SetUpWith(IAPScreenViewModel viewModel) {
        this.viewModel = viewModel;
    }
    #endregion

    #region Lifecycle
    /// <summary>
    /// Reads element fields that AssembleView assigns, and viewModel from SetUpWith. Every
    /// subscription is tied to view with AddTo, so they end together with it.
    /// </summary>
    protected override void ViewDidAssemble() {
        base.ViewDidAssemble();
        closePopupButton.OnClickAsObservable().Subscribe(_ => {
            closePopup.OnNext(Unit.Default);
        }).AddTo(view);
        offer6SlotsView.tapped.Subscribe(_ => {
            viewModel.Purchase6();
        }).AddTo(view);
        offer10SlotsView.tapped.Subscribe(_ => {
            viewModel.Purchase10();
        }).AddTo(view);
        removeAdsView.tapped.Subscribe(_ => {
            viewModel.PurchaseRemoveAds();
        }).AddTo(view);
        buttonRestorePurchase.OnClickAsObservable().AsUnitObservable().Subscribe(_ => {
            viewModel.RestorePurchases();
        }).AddTo(view);
        // availableSlotsUpdated has two subscribers: this one refreshes prices from
        // presentedProducts, the next marks slot tiles as sold.
        viewModel.availableSlotsUpdated.Subscribe(_ => {
            UpdateProducts();
        }).AddTo(view);
        // Example: a value of 8 marks the 6-slot tile sold (8 >= 6) but leaves the 10-slot tile
        // for sale (8 < 10).
        viewModel.availableSlotsUpdated.Subscribe(numAvailableSlots => {
            offer6SlotsView.SetSold(numAvailableSlots >= 6);
            offer10SlotsView.SetSold(numAvailableSlots >= 10);
        }).AddTo(view);
        viewModel.adsRemoved.Subscribe(adsRemoved => {
            removeAdsView.SetSold(adsRemoved);
        }).AddTo(view);        
    }

    /// <summary>
    /// Prices are matched by position: index 0 to the 6-slot tile, 1 to the 10-slot tile, 2 to ad
    /// removal. Each guard checks the count first, so with two products only the first two tiles
    /// get a localised price and the third keeps the text given in AssembleView.
    /// </summary>
    private void UpdateProducts() {
        if(viewModel.presentedProducts.Count() > 0) {
            offer6SlotsView.SetPrice(viewModel.presentedProducts[0].localisedPrice);
        }
        if(viewModel.presentedProducts.Count() > 1) {
            offer10SlotsView.SetPrice(viewModel.presentedProducts[1].localisedPrice);
        }
        if(viewModel.presentedProducts.Count() > 2) {
            removeAdsView.SetPrice(viewModel.presentedProducts[2].localisedPrice);
        }
    }
    #endregion

    #region UI construction
    protected override void AssembleView() {
        base.AssembleView();
        view.backgroundColor = ThemeColor.popupBackgroundBlue;

        #region View
        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);

        // A stretched, transparent button covering the whole screen. It is added before the frame
        // and body, so those later siblings render above it, and taps that no later element
        // catches reach it.
        View closeView = UIObject.CreateUIElement<View>("CloseView");
        closeView.rectTransform.SetParent(view.rectTransform);
        closeView.rectTransform.AnchorToStretchInParent();
        closeView.backgroundColor = ThemeColor.clear;
        closePopupButton = closeView.gameObject.AddComponent<Button>();

        frameView = UIObject.CreateUIElementWithComponent<Image>("Frame");
        frameView.rectTransform.SetParent(view.rectTransform);
        frameView.sprite = Bundle.SpriteFor(BundleImage.promotionFrame);
        // Sliced mode keeps the sprite's borders intact while the frame is stretched to the popup
        // size.
        frameView.type = Image.Type.Sliced;
        #endregion
        
        #region Body
        imageIcon = UIObject.CreateUIElementWithComponent<Image>("IconImage");
        imageIcon.rectTransform.SetParent(view.rectTransform);
        imageIcon.sprite = Bundle.SpriteFor(BundleImage.profileButtonIAP);

        imageDividerGradient = UIObject.CreateUIElementWithComponent<Image>("DividerImage");
        imageDividerGradient.rectTransform.SetParent(view.rectTransform);
        imageDividerGradient.sprite = Bundle.SpriteFor(BundleImage.profileDividerGradient);

        offer6SlotsView = UIObject.CreateUIElement<IAPOfferView>("OfferView");
        offer6SlotsView.rectTransform.SetParent(view.rectTransform);
        // Each tile starts with this display price; UpdateProducts replaces it once the view model
        // reports products.
        offer6SlotsView.SetupWith(BundleImage.iapAddSlotsIcon, "Up to <#FFFFFF>6</color> active\ngame slots", "$ 0.70");

        offer10SlotsView = UIObject.CreateUIElement<IAPOfferView>("OfferView");
        offer10SlotsView.rectTransform.SetParent(view.rectTransform);
        offer10SlotsView.SetupWith(BundleImage.iapAddSlotsIcon, "Up to <#FFFFFF>10</color> active\ngame slots", "$ 0.70");

        removeAdsView = UIObject.CreateUIElement<IAPOfferView>("OfferView");
        removeAdsView.rectTransform.SetParent(view.rectTransform);
        removeAdsView.SetupWith(BundleImage.iapRemoveAdsIcon, "Remove ads", "$ 0.70");
        #endregion
        
        #region Bottom
        View restorePurchaseView = UIObject.CreateUIElement<View>("RestorePurchaseButton");
        restorePurchaseView.rectTransform.SetParent(view.rectTransform);
        buttonRestorePurchase = restorePurchaseView.gameObject.AddComponent<Button>();
        // The button's Image carries the restore sprite; the label is a separate text element that
        // UpdateLayout places below the button.
        buttonRestorePurchase.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.iapRestorePurchases);

        textRestorePurchase = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>();
        textRestorePurchase.rectTransform.SetParent(view.rectTransform);
        textRestorePurchase.alignment = TextAlignmentOptions.Midline;
        textRestorePurchase.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        textRestorePurchase.enableAutoSizing = true;
        textRestorePurchase.fontSizeMin = 1;
        textRestorePurchase.fontSizeMax = 32;
        textRestorePurchase.color = ThemeColor.iapText;
        textRestorePurchase.text = "Restore previous\npurchases";
        #endregion        

        #region Layout
        FullControlLayoutGroup layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
        #endregion
    }

    /// <summary>
    /// Worked from the top of the 680 by 890 popup: the divider starts 88 px down and is 30 tall,
    /// so the tiles run from 118 to 118 + 3 * 174 = 640. From the bottom, the restore label spans
    /// 50 to 120 px and its button sits 10 px above it at 130 to 225 px, which leaves a 25 px gap
    /// under the last tile.
    /// </summary>
    private void UpdateLayout() {
        Vector2 popupSize = new Vector2(680, 890);
        backgroundView.rectTransform.SetDimensionValues(popupSize);
        backgroundView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, view.rectTransform, Vector2.zero);

        frameView.rectTransform.SetDimensionValues(popupSize);
        frameView.rectTransform.SetOffset(ReferencePoint.TopLeft, ReferencePoint.TopLeft, backgroundView.rectTransform, Vector2.zero);
        
        imageIcon.rectTransform.SetDimensionValues(new Vector2(181, 181));
        // The icon's centre sits 10 px below the frame's top edge, so about 80 px of its 181 px
        // height sticks out above the popup.
        imageIcon.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Top, frameView.rectTransform, new Vector2(0,-10));

        imageDividerGradient.rectTransform.SetDimensionValues(new Vector2(popupSize.x, 30));
        imageDividerGradient.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, frameView.rectTransform, new Vector2(0, -88));

        // Reads the frame's width after the frame was sized above, giving 680 px tiles; reordering
        // these lines would use the frame's previous width.
        Vector2 offerTileSize = new Vector2(frameView.rectTransform.rect.width, 174);
        offer6SlotsView.rectTransform.SetDimensionValues(offerTileSize);
        // Each tile's top is attached to the bottom of the element above it, so resizing one tile
        // shifts every tile below it.
        offer6SlotsView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, imageDividerGradient.rectTransform, Vector2.zero);

        offer10SlotsView.rectTransform.SetDimensionValues(offerTileSize);
        offer10SlotsView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, offer6SlotsView.rectTransform, Vector2.zero);

        removeAdsView.rectTransform.SetDimensionValues(offerTileSize);
        removeAdsView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, offer10SlotsView.rectTransform, Vector2.zero);

        textRestorePurchase.rectTransform.SetDimensionValues(new Vector2(popupSize.x, 70));
        textRestorePurchase.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, backgroundView.rectTransform, new Vector2(0, 50));

        buttonRestorePurchase.image.rectTransform.SetDimensionValues(new Vector2(98, 95));
        buttonRestorePurchase.image.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, textRestorePurchase.rectTransform, new Vector2(0, 10));
    }
    #endregion
}
