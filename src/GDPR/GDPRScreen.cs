/*
 * Builds a consent screen with a title, an explanatory paragraph and two buttons, and forwards
 * button taps to a GDPRViewModel. AssembleView creates and styles the elements and attaches a
 * layout group whose update event drives UpdateLayout. ViewDidAssemble then fills in the text and
 * wires the taps, so it relies on the fields AssembleView has already set. Every subscription is
 * tied to the view's lifetime.
 */
using System;
using BravaNex.UIKit;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GDPRScreen : BravaNex.UIKit.Screen
{
    private readonly GDPRViewModel viewModel;
    private TabHeaderView iAgreeButton;
    private TabHeaderView readMoreButton;
    private BackgroundView backgroundView;
    private TMPro.TextMeshProUGUI title;
    private TMPro.TextMeshProUGUI gdprText;

    public GDPRScreen(GDPRViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    protected override void ViewDidAssemble()
    {
        base.ViewDidAssemble();

        title.text = "GDPR and Privacy";

        gdprText.text = "We collect some information that might be considered personal identifiable information under European GDPR.\nPersonal information is only collected in so far as it is technically required to provide the Service.";

        // Each subscription is added to the view so it is disposed along with it; the agree tap is
        // what persists consent, via the view model.
        iAgreeButton.tapped.Subscribe(_ => viewModel.AcceptGDPRTapped()).AddTo(view);
        readMoreButton.tapped.Subscribe(_ => viewModel.ReadMoreTapped()).AddTo(view);
    }

    protected override void AssembleView()
    {
        base.AssembleView();

        view.backgroundColor = ThemeColor.black;

        // 1 BackgroundView 
        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        // 2 Title Text
        title = UIObject.CreateUIElementWithComponent<TMPro.TextMeshProUGUI>("Title");
        title.rectTransform.SetParent(view.rectTransform);
        title.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        title.enableWordWrapping = false;
        title.enableAutoSizing = true;
        title.fontSizeMin = 1.0f;
        title.fontSizeMax = 80;
        title.color = ThemeColor.white;
        title.alignment = TMPro.TextAlignmentOptions.Midline;

        // 3 GDPR Text
        gdprText = UIObject.CreateUIElementWithComponent<TMPro.TextMeshProUGUI>("GDPRText");
        gdprText.rectTransform.SetParent(view.rectTransform);
        gdprText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        gdprText.enableAutoSizing = true;
        gdprText.fontSizeMin = 1.0f;
        gdprText.fontSizeMax = 40;
        gdprText.color = ThemeColor.white;
        gdprText.alignment = TMPro.TextAlignmentOptions.TopLeft;

        // 4 IAgreeButton
        iAgreeButton = UIObject.CreateUIElement<TabHeaderView>("IAgreeButton");
        iAgreeButton.rectTransform.SetParent(view.rectTransform);
        iAgreeButton.SetupWith(BundleImage.createGameButtonCheckmark);
        iAgreeButton.SetText("I agree");

        // 5 ReadMoreButton
        readMoreButton = UIObject.CreateUIElement<TabHeaderView>("ReadMoreButton");
        readMoreButton.rectTransform.SetParent(view.rectTransform);
        readMoreButton.SetupWith(BundleImage.menu);
        readMoreButton.SetText("Read more");

        // LayoutGroup
        FullControlLayoutGroup layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        // Positions are recomputed whenever the layout group reports an update rather than once
        // here, so they follow the view's current size.
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
    }

    private void UpdateLayout()
    {
        int bottomPadding = 50;
        int spacing = 30;

        // Title
        Vector2 titleDimensions = new Vector2(508, 153);
        title.rectTransform.SetDimensionValues(titleDimensions);
        // The title's top edge sits 50 units below the view's top edge.
        title.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, view.rectTransform, new Vector2(0, -bottomPadding));

        // Text height is what is left after reserving four title heights, two paddings and four
        // spacings: a 1920-high view gives 1920 - 459 - 153 - 100 - 120 = 1088.
        gdprText.rectTransform.SetDimensionValues(new Vector2(608, view.rectTransform.rect.height - (3 * titleDimensions.y) - titleDimensions.y - (2 * bottomPadding) - (4 * spacing)));
        // Its top hangs off the title's bottom with a 60-unit gap, twice the spacing.
        gdprText.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, title.rectTransform, new Vector2(0, 2*-spacing));

        // iAgree Button
        iAgreeButton.rectTransform.SetDimensionValues(titleDimensions);
        // Buttons are stacked from the bottom up, starting with the agree button 50 units above
        // the view's bottom edge.
        iAgreeButton.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, view.rectTransform, new Vector2(0, bottomPadding));

        // Read more Button
        readMoreButton.rectTransform.SetDimensionValues(titleDimensions);
        // Read more sits 30 units above the agree button, so its position depends on the one set
        // just above.
        readMoreButton.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Top, iAgreeButton.rectTransform, new Vector2(0, spacing));
    }
}
