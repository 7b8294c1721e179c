/*
 * A menu tab that puts a create-game form and a no-slots panel in the same content area and shows
 * one of them. SetUpWith connects the form to its view model and forwards the panel's button taps
 * to that view model. It then re-runs UpdateContent whenever the slot-availability or can-buy flag
 * changes. That switches the visible child and the tab's open height.
 */
using System;
using BravaNex.UIKit;
using UniRx;
using UnityEngine.UI;

public class CreateCustomGameTab : MainMenuTab
{
    private CreateCustomGameView customGameView;
    
    private CreateCustomGameNoSlotsView customGameNoSlots;

    public override void Initialize()
    {

        base.Initialize();

        header.SetupWith(BundleImage.tabButtonCreateCustomGame);
        header.SetText("Create game");

        customGameView = UIObject.CreateUIElement<CreateCustomGameView>("CreateCustomGame");
        customGameView.rectTransform.SetParent(content.rectTransform);
        
        customGameNoSlots = UIObject.CreateUIElement<CreateCustomGameNoSlotsView>("NoSlotsAvailable");
        customGameNoSlots.rectTransform.SetParent(content.rectTransform);

        // Starts as if a slot is free and buyable, so the form shows at height 740 until both view
        // model streams report.
        UpdateContent(true, true);

        var layoutGroup = this.gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetUpWith(CreateCustomGameViewModel customGameViewModel, ScrollRect parentScrollRect)
    {
        customGameView.SetUpWith(customGameViewModel, parentScrollRect);
        
        // Each tap pushes Unit.Default into the view model's getMoreSlotsTapped subject.
        customGameNoSlots.getMoreSlotsTapped.Subscribe(_ => customGameViewModel.getMoreSlotsTapped.OnNext(Unit.Default)).AddTo(this);
        // CombineLatest emits only after both streams have emitted once; index 0 is
        // isSlotAvailable and index 1 is canBuySlot, in argument order.
        Observable.CombineLatest<bool>(customGameViewModel.isSlotAvailable, customGameViewModel.canBuySlot)
            .Subscribe(isSlotAvailable_canBuySlot => UpdateContent(isSlotAvailable_canBuySlot[0], isSlotAvailable_canBuySlot[1])).AddTo(this);
    }

    private void UpdateContent(bool isSlotAvailable, bool canBuySlot)
    {
        customGameView.gameObject.SetActive(isSlotAvailable);
        customGameNoSlots.gameObject.SetActive(!isSlotAvailable);


        customGameNoSlots.SetVisible(canBuySlot);
        // Heights: slot free 740; no slot but buyable 450; no slot and not buyable 200.
        int noSlotHeight = (canBuySlot) ? 450 : 200;
        openContentHeight = (isSlotAvailable) ? 740 : noSlotHeight;
        this.UpdateHeight();
    }

    private void UpdateLayout()
    {
        base.UpdateLayout();
        // Both children get the full width and the current open height and are pinned to the
        // content top, so whichever is active fills the same area.
        customGameView.rectTransform.SetDimensionValues(new UnityEngine.Vector2(rectTransform.rect.width, openContentHeight));
        customGameView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, UnityEngine.Vector2.zero);

        customGameNoSlots.rectTransform.SetDimensionValues(new UnityEngine.Vector2(rectTransform.rect.width, openContentHeight));
        customGameNoSlots.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, UnityEngine.Vector2.zero);
    }
}
