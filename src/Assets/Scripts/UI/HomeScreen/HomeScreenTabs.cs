/*
 * Base class for a collapsible home-screen tab: a tappable header above a masked content area.
 * Tapping the header flips the open state and rewrites the LayoutElement's minHeight, which the
 * parent vertical layout reads, so opening a tab pushes the tabs below it down. Subclasses place
 * the header and content through UpdateLayout.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using BravaNex;
using BravaNex.UIKit;
using UIKit = BravaNex.UIKit;

public class MainMenuTab : UIKit.View
{
    // Data
    protected bool isCellOpen;
    protected float headerHeight;
    protected float contentHeight;
    protected float openContentHeight;
    protected float spacingHeight;
    public float cellHeight
    {
        get
        {
            // Closed: 200 + 10 + 0 = 210. Open: 200 + 10 + 400 = 610.
            return headerHeight + spacingHeight + contentHeight;
        }
    }
    protected LayoutElement layoutElement;

    // Views
    protected TabHeaderView header;
    protected UIKit.View content;

    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;
        isCellOpen = false;
        headerHeight = 200f;
        contentHeight = 0f;
        openContentHeight = 400f;
        spacingHeight = 10f;

        layoutElement = gameObject.AddComponent<LayoutElement>();
        layoutElement.minHeight = cellHeight;
        // Matches the 750-unit scroll view width.
        layoutElement.minWidth = 750;

        header = UIKit.UIObject.CreateUIElement<TabHeaderView>("Header");
        header.rectTransform.SetParent(rectTransform);
        header.tapped.Subscribe(_ =>
        {
            ToggleCellOpen();
        }).AddTo(this);

        content = UIKit.UIObject.CreateUIElement<UIKit.View>("Content");
        content.rectTransform.SetParent(rectTransform);
        content.rectTransform.AnchorTo(UIKit.ReferencePoint.Top);
        Mask mask = content.gameObject.AddComponent<Mask>();
        // Clips content children to contentHeight, so a closed tab with height 0 shows none of
        // them.
        mask.showMaskGraphic = false;
    }

    protected void UpdateHeight()
    {
        // Reads openContentHeight on each call, so a changed openContentHeight only takes effect
        // after this runs again.
        contentHeight = isCellOpen ? openContentHeight : 0f;
        layoutElement.minHeight = cellHeight;
    }

    private void ToggleCellOpen()
    {
        isCellOpen = !isCellOpen;
        UpdateHeight();
        header.SetStatus(isCellOpen, false);
    }

    protected void UpdateLayout()
    {
        // Reads the tab's current width, so sizes are correct only once the tab has been laid out.
        // The header is 80 units narrower than the tab.
        header.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width - 80, headerHeight));
        header.rectTransform.SetOffset(UIKit.ReferencePoint.Top, UIKit.ReferencePoint.Top, rectTransform, Vector2.zero);
        content.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, contentHeight));
        content.rectTransform.SetOffset(UIKit.ReferencePoint.Top, UIKit.ReferencePoint.Bottom, header.rectTransform, new Vector2(0, spacingHeight));
    }
}
