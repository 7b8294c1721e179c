/*
 * Builds a profile panel with a framed rank number, a user ID line, a hidden name label and two
 * image buttons, and keeps them positioned as the view resizes. Initialize creates and styles
 * every element and must run before SetUpWith, because SetUpWith subscribes to those same labels
 * and buttons. The view model's rating and user ID streams then drive the two labels, and taps on
 * the two buttons are pushed into the view model's subjects. Whenever the added
 * FullControlLayoutGroup raises onLayoutUpdate, UpdateLayout repositions everything. Every
 * subscription is bound to this view's lifetime through AddTo.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BravaNex.UIKit;
using TMPro;
using UniRx;

public class ProfileView : View {
    private Image rankNumberFrame;
    private TextMeshProUGUI textRankNumber;
    private TextMeshProUGUI textUserID;
    private TextMeshProUGUI textPlayerName;
    private Button iapButton;
    private Button leaderboardButton;

    public ProfileView() : base() {}
    public override void Initialize() {
        base.Initialize();
        backgroundColor = ThemeColor.clear;
        // The frame's size is taken from its sprite's rect in UpdateLayout, so the sprite must be
        // assigned before the first layout pass.
        this.rankNumberFrame = UIObject.CreateUIElementWithComponent<Image>("RankFrame");
        this.rankNumberFrame.rectTransform.SetParent(this.rectTransform);
        this.rankNumberFrame.sprite = Bundle.SpriteFor(BundleImage.profileRankNumberFrame);
        this.textRankNumber = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>();
        this.textRankNumber.rectTransform.SetParent(this.rectTransform);
        this.textRankNumber.alignment = TextAlignmentOptions.Midline;
        this.textRankNumber.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // Auto sizing between 1 and 40 lets a long rank shrink to fit the fixed 120 by 40 box that
        // UpdateLayout gives this label.
        this.textRankNumber.enableAutoSizing = true;
        this.textRankNumber.fontSizeMin = 1;
        this.textRankNumber.fontSizeMax = 40;
        this.textRankNumber.color = ThemeColor.profileRankNumber;
        this.textRankNumber.text = "1234";
        this.textUserID = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>();
        this.textUserID.rectTransform.SetParent(this.rectTransform);
        this.textUserID.alignment = TextAlignmentOptions.Midline;
        this.textUserID.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        this.textUserID.enableAutoSizing = true;
        this.textUserID.fontSizeMin = 1;
        this.textUserID.fontSizeMax = 57;
        this.textUserID.color = ThemeColor.white;
        this.textUserID.text = "User ID 1234";
        this.textPlayerName = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>();
        this.textPlayerName.rectTransform.SetParent(this.rectTransform);
        this.textPlayerName.alignment = TextAlignmentOptions.Midline;
        this.textPlayerName.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        this.textPlayerName.enableAutoSizing = true;
        this.textPlayerName.fontSizeMin = 1;
        this.textPlayerName.fontSizeMax = 57;
        this.textPlayerName.color = ThemeColor.white;
        this.textPlayerName.text = "John Doe";
        this.textPlayerName.gameObject.SetActive(false);
        this.iapButton = CreateButton(rectTransform, "IAPButton");
        iapButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.profileButtonIAP);
        this.leaderboardButton = CreateButton(rectTransform, "LeaderboardButton");
        leaderboardButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.profileButtonLeaderboard);
        // Layout is not computed here; each onLayoutUpdate from this group reruns UpdateLayout, so
        // sizes follow the view's current rect.
        var layoutController = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutController.onLayoutUpdate.AsObservable().Subscribe((_) => {
            UpdateLayout();
        }).AddTo(this);
    }
    /// <summary>
    /// Each call adds new subscriptions and removes none, so calling it twice would update each
    /// label twice and send each tap twice.
    /// </summary>
    public void SetUpWith(ProfileViewModel viewModel) {
        viewModel.rating.Subscribe((rating) => {
            // If rating carries a fraction, the int cast truncates it toward zero, so 1534.9 shows
            // as 1534.
            this.textRankNumber.text = ((int)rating).ToString();
        }).AddTo(this);
        viewModel.userId.Subscribe((userId) => {
            this.textUserID.text = userId;
        }).AddTo(this);
        leaderboardButton.OnClickAsObservable().Subscribe((_) => {
            viewModel.leaderboardButtonTapped.OnNext(Unit.Default);
        }).AddTo(this);
        iapButton.OnClickAsObservable().Subscribe((_) => {
            viewModel.iapTapped.OnNext(Unit.Default);
        }).AddTo(this);
    }
    /// <summary>
    /// ColorBlock is a struct, so it is read, changed and assigned back; copying normalColor into
    /// disabledColor makes a disabled button keep its usual tint.
    /// </summary>
    private Button CreateButton(RectTransform parent, string name = null) {
        var button = UIObject.CreateUIElement<View>(name);
        button.rectTransform.SetParent(parent);
        var uiButton = button.gameObject.AddComponent<Button>();
        var colors = uiButton.colors;
        colors.disabledColor = colors.normalColor;
        uiButton.colors = colors;
        return uiButton;
    }
    /// <summary>
    /// Order matters: the frame is placed against the view's top first, then the rank text and user
    /// ID are placed against the frame, and the buttons against the user ID.
    /// </summary>
    private void UpdateLayout() {
        this.rankNumberFrame.rectTransform.SetDimensionValues(this.rankNumberFrame.sprite.rect.size);
        this.rankNumberFrame.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, rectTransform, Vector2.zero);
        this.textRankNumber.rectTransform.SetDimensionValues(new Vector2(120, 40));
        // The rank text's bottom sits 16 units above the frame's bottom, inside the frame.
        this.textRankNumber.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Bottom, rankNumberFrame.rectTransform, new Vector2(0, 16));
        // The user ID spans the view's full width so auto sizing and centered alignment work
        // across the whole row.
        this.textUserID.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, 60));
        this.textUserID.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, rankNumberFrame.rectTransform, new Vector2(0, -24));
        var buttonSize = new Vector2(181, 181);
        iapButton.image.rectTransform.SetDimensionValues(buttonSize);
        // The two buttons share the 181 by 181 size and the same vertical offset of 50 below the
        // user ID, with horizontal offsets of -74 and +74, mirroring each other about the center.
        iapButton.image.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, textUserID.rectTransform, new Vector2(-74, -50));
        leaderboardButton.image.rectTransform.SetDimensionValues(buttonSize);
        leaderboardButton.image.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, textUserID.rectTransform, new Vector2(74, -50));
    }
}
