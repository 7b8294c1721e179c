/*
 * Builds the home screen: a stretched background, a logo at the top, and a vertically scrolling,
 * masked list of collapsible menu tabs anchored to the bottom. AssembleView creates the whole
 * hierarchy. SetUpWith must run after it, because it hands each tab its view model and gives four
 * of them the shared ScrollRect. Positions are set in UpdateLayout, which runs each time the
 * FullControlLayoutGroup on the root view reports a layout pass. Subscriptions made here, and the
 * view model's disposables, are tied to the view so they end with it.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using BravaNex;
using BravaNex.UIKit;
using UIKit = BravaNex.UIKit;

public class HomeScreen : UIKit.Screen
{
    private HomeViewModel viewModel;
    private BackgroundView backgroundView;
    private Image logo;
    private ScrollRect scrollView;
    private UIKit.View content;
    private ActiveMatchesTab activeMatchesTab;
    private CreateCustomGameTab createGameTab;
    private ChallengeTab challengesTab;
    private TutorialTab tutorialTab;
    private ProfileTab profileTab;
    private SettingsTab settingsTab;
    private WebPageTab webPageTab;

    private UIKit.View mainMenuContainer;
    private VerticalLayoutGroup mainMenuLayoutGroup;

    public HomeScreen(HomeViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    protected override void ViewDidAssemble()
    {
        // Runs once the view exists, so the view model's disposables are disposed together with
        // the view.
        viewModel.disposables.AddTo(view);
    }

    protected override void AssembleView()
    {
        base.AssembleView();

        backgroundView = UIKit.UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        logo = UIKit.UIObject.CreateUIElementWithComponent<Image>("Logo");
        logo.rectTransform.SetParent(view.rectTransform);
        logo.sprite = Bundle.SpriteFor(BundleImage.gameLogo);

        scrollView = UIKit.UIObject.CreateUIElementWithComponent<ScrollRect>("ScrollView");
        scrollView.transform.SetParent(view.rectTransform);
        // The Image gives the Mask a shape. With showMaskGraphic off it is not drawn, so the
        // scroll area only clips its children to its rectangle.
        scrollView.gameObject.AddComponent<Image>();
        Mask mask = scrollView.gameObject.AddComponent<Mask>();
        mask.showMaskGraphic = false;

        content = UIKit.UIObject.CreateUIElement<UIKit.View>("Content");
        content.rectTransform.SetParent(scrollView.transform);
        content.backgroundColor = ThemeColor.clear;

        mainMenuContainer = UIKit.UIObject.CreateUIElement<UIKit.View>("MainMenuContainer");
        mainMenuContainer.rectTransform.SetParent(content.rectTransform);
        mainMenuContainer.backgroundColor = ThemeColor.clear;
        // A top pivot keeps the container's top edge fixed when the ContentSizeFitter changes its
        // height, so the list grows downward.
        mainMenuContainer.rectTransform.pivot = new Vector2(1, 1);

        mainMenuLayoutGroup = mainMenuContainer.gameObject.AddComponent<VerticalLayoutGroup>();
        mainMenuLayoutGroup.childAlignment = TextAnchor.UpperCenter;
        // Negative spacing makes neighbouring tabs overlap vertically by 60 units.
        mainMenuLayoutGroup.spacing = -60;
        mainMenuLayoutGroup.childControlWidth = true;
        mainMenuLayoutGroup.childControlHeight = true;
        mainMenuLayoutGroup.childForceExpandHeight = false;
        mainMenuLayoutGroup.childForceExpandWidth = false;

        scrollView.vertical = true;
        scrollView.horizontal = false;
        // The ScrollRect scrolls mainMenuContainer, not the Content view that sits between it and
        // the scroll view.
        scrollView.content = mainMenuContainer.rectTransform;
        ContentSizeFitter sizeFitter = mainMenuContainer.gameObject.AddComponent<ContentSizeFitter>();
        // MinSize sets the container height to the layout group's minimum: the sum of each active
        // tab's LayoutElement minHeight plus the negative spacing between them. For example, two
        // closed 210-unit tabs give 210 + 210 - 60 = 360.
        sizeFitter.verticalFit = ContentSizeFitter.FitMode.MinSize;

        // The sibling order set here is the top-to-bottom order of the tabs.
        activeMatchesTab = UIKit.UIObject.CreateUIElement<ActiveMatchesTab>("ActiveMatchesTab");
        activeMatchesTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        createGameTab = UIKit.UIObject.CreateUIElement<CreateCustomGameTab>("CreateGameTab");
        createGameTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        challengesTab = UIKit.UIObject.CreateUIElement<ChallengeTab>("ChallengesTab");
        challengesTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        tutorialTab = UIKit.UIObject.CreateUIElement<TutorialTab>("TutorialTab");
        tutorialTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        profileTab = UIKit.UIObject.CreateUIElement<ProfileTab>("ProfileTab");
        profileTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        settingsTab = UIKit.UIObject.CreateUIElement<SettingsTab>("SettingsTab");
        settingsTab.rectTransform.SetParent(mainMenuContainer.rectTransform);
        webPageTab = UIKit.UIObject.CreateUIElement<WebPageTab>("WebPageTab");
        webPageTab.rectTransform.SetParent(mainMenuContainer.rectTransform);

        var layoutGroup = view.gameObject.AddComponent<UIKit.FullControlLayoutGroup>();
        // Only the root view's layout passes drive UpdateLayout, and the subscription is disposed
        // with the view.
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(view);
    }

    /// <summary>
    /// Must be called after AssembleView, since every tab field is null before it. The create-game,
    /// settings, active-matches and challenges tabs receive the shared scrollView.
    /// </summary>
    public void SetUpWith(CreateCustomGameViewModel customGameViewModel, SettingsViewModel settingsViewModel, TutorialViewModel tutorialViewModel, ProfileViewModel profileViewModel, ActiveMatchesViewModel activeMatchesViewModel, WebPageViewModel webPageViewModel, ChallengeViewModel challengeViewModel)
    {
        createGameTab.SetUpWith(customGameViewModel, scrollView);
        settingsTab.SetUpWith(settingsViewModel, scrollView);
        activeMatchesTab.SetUpWith(activeMatchesViewModel, scrollView);
        tutorialTab.SetUpWith(tutorialViewModel);
        profileTab.SetUpWith(profileViewModel);
        webPageTab.SetUpWith(webPageViewModel);
        challengesTab.SetUpWith(challengeViewModel, scrollView);

        // The VerticalLayoutGroup skips inactive children, so hiding the active-matches tab
        // removes its space from the list instead of leaving a gap.
        activeMatchesViewModel.activeMatchExists.Subscribe(exists =>
        {
            activeMatchesTab.gameObject.SetActive(exists);
        }).AddTo(view);
    }

    private void UpdateLayout()
    {
        // The logo is half of 1272×458, i.e. 636×229, placed 60 units below the view's top.
        logo.rectTransform.SetDimensionValues(new UnityEngine.Vector2(1272f / 2, 458f / 2));
        logo.rectTransform.SetOffset(UIKit.ReferencePoint.Top, UIKit.ReferencePoint.Top, view.rectTransform, new Vector2(0, -60));
        RectTransform scrollViewTransform = scrollView.transform as RectTransform;
        // A fixed 750×1000 scroll area whose bottom edge is aligned with the view's bottom; 750
        // matches each tab's minWidth.
        scrollViewTransform.SetDimensionValues(new Vector2(750, 1000));
        scrollViewTransform.SetOffset(UIKit.ReferencePoint.Bottom, UIKit.ReferencePoint.Bottom, view.rectTransform, Vector2.zero);
        // Keeps the menu container's top pinned to the top of the Content view on each layout
        // pass.
        mainMenuContainer.rectTransform.SetOffset(UIKit.ReferencePoint.Top, UIKit.ReferencePoint.Top, content.rectTransform, Vector2.zero);
    }
}
