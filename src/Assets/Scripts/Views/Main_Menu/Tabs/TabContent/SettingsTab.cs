/*
 * Builds a main-menu settings tab that hosts a SettingsView in its content area, sized to the tab
 * width and a 480-unit open height. Initialize must run before SetUpWith, because the view is
 * created there. Layout is reapplied whenever the added layout group raises onLayoutUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using UniRx;
using TMPro;

public class SettingsTab : MainMenuTab {
    private SettingsView settingsView;

    public SettingsTab() : base() {}
    public override void Initialize() {
        base.Initialize();
        header.SetupWith(BundleImage.tabButtonSettings);
        header.SetText("Settings");
        openContentHeight = 480f;
        this.settingsView = UIObject.CreateUIElement<SettingsView>("SettingsView");
        this.settingsView.rectTransform.SetParent(this.content.rectTransform);
        var layoutController = gameObject.AddComponent<FullControlLayoutGroup>();
        // AddTo(this) ends this subscription together with this component.
        layoutController.onLayoutUpdate.AsObservable().Subscribe((_) => {
            UpdateLayout();
        }).AddTo(this);
    }
    public void SetUpWith(SettingsViewModel settingsViewModel, ScrollRect parentScrollRect) {
        settingsView.SetUpWith(settingsViewModel, parentScrollRect);
    }
    private void UpdateLayout() {
        base.UpdateLayout();
        settingsView.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, openContentHeight));
        // Pins the view's top edge to the top of the content area, with zero offset.
        settingsView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, Vector2.zero);
    }
}
