/*
 * Menu tab that hosts the active matches carousel inside its collapsible content area. Initialize
 * builds the header and the inner view, and SetUpWith must come after it because it forwards to
 * that view. Layout passes from the attached layout group size the view to the tab width and the
 * open content height.
 */
using System;
using BravaNex.UIKit;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ActiveMatchesTab : MainMenuTab
{
	private ActiveMatchesView activeMatchesView;

	public ActiveMatchesTab()
	{
	}

    public override void Initialize() 
    {
        base.Initialize();

        // UpdateLayout reuses this value as the view's height, so the view always matches the
        // tab's open content height.
        openContentHeight = 450;

        header.SetupWith(BundleImage.tabButtonActiveMatches);
        header.SetText("Active matches");

        activeMatchesView = UIObject.CreateUIElement<ActiveMatchesView>("ActiveMatchesView");
        activeMatchesView.rectTransform.SetParent(content.rectTransform);

        FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetUpWith(ActiveMatchesViewModel activeMatchesViewModel, ScrollRect parentScrollRect) 
    {
        activeMatchesView.SetUpWith(activeMatchesViewModel, parentScrollRect);
    }

    private void UpdateLayout() 
    {
        base.UpdateLayout();

        // The view is pinned top-to-top at full tab width, so any extra open height stays empty
        // below it.
        activeMatchesView.rectTransform.SetDimensionValues(new Vector2(this.rectTransform.rect.width, openContentHeight));
        activeMatchesView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, Vector2.zero);
    }
}
