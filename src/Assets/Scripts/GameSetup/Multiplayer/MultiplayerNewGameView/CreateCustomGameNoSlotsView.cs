/*
 * Shows a "Game slots full!" heading with an optional button under it for getting more slots, and
 * exposes that button's clicks as a Unit stream. Initialize builds the elements and adds a
 * FullControlLayoutGroup, whose update event runs UpdateLayout to size and place them. SetVisible
 * then shows or hides only the button for the current purchase state.
 */
using System;
using BravaNex.UIKit;
using UnityEngine.UI;
using UniRx;
using TMPro;

public class CreateCustomGameNoSlotsView : View
{

    /// <summary>
    /// buttonGetMoreSlots is created in Initialize, so reading this property earlier dereferences a
    /// null field.
    /// </summary>
    public IObservable<Unit> getMoreSlotsTapped => buttonGetMoreSlots.OnClickAsObservable().AsUnitObservable();

    private View buttonView;
    private TextMeshProUGUI buttonText;
    private Button buttonGetMoreSlots;

    private TextMeshProUGUI noFreeSlotsText;

    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;
        buttonView = UIObject.CreateUIElement<View>("ButtonView");
        buttonView.rectTransform.SetParent(this.rectTransform);

        buttonGetMoreSlots = buttonView.gameObject.AddComponent<Button>();
        // Assumes the ButtonView already carries an Image component; this sprite becomes the
        // button's face.
        buttonGetMoreSlots.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.createGameGetMoreSlotsButton);

        buttonText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("ButtonText");
        buttonText.rectTransform.SetParent(buttonView.rectTransform);
        buttonText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        buttonText.enableAutoSizing = true;
        buttonText.fontSizeMin = 1f;
        buttonText.fontSizeMax = 36f;
        buttonText.alignment = TextAlignmentOptions.Center;
        buttonText.color = ThemeColor.white;
        buttonText.text = "Get more\ngame slots";

        noFreeSlotsText = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>("TextNoSlots");
        noFreeSlotsText.rectTransform.SetParent(this.rectTransform);
        noFreeSlotsText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        noFreeSlotsText.enableAutoSizing = true;
        noFreeSlotsText.fontSizeMin = 1f;
        noFreeSlotsText.fontSizeMax = 36f;
        noFreeSlotsText.alignment = TextAlignmentOptions.Center;
        noFreeSlotsText.color = ThemeColor.blue;
        noFreeSlotsText.text = "Game slots full!";

        var layoutGroup = this.gameObject.AddComponent<FullControlLayoutGroup>();
        // AddTo(this) ends the subscription when this component is destroyed.
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetVisible(bool canGetMoreSlots)
    {
        // Only the button toggles; the heading stays shown in both states.
        buttonView.gameObject.SetActive(canGetMoreSlots);
    }

    private void UpdateLayout()
    {
        // The heading spans the full width at 80 high and is pinned to the top edge.
        noFreeSlotsText.rectTransform.SetDimensionValues(new UnityEngine.Vector2(rectTransform.rect.width, 80));
        noFreeSlotsText.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top,
            this.rectTransform, UnityEngine.Vector2.zero);

        // The 196 by 330 button hangs from the heading's bottom edge, so the heading must be
        // placed first.
        this.buttonView.rectTransform.SetDimensionValues(new UnityEngine.Vector2(196, 330));
        buttonView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom,
            noFreeSlotsText.rectTransform, UnityEngine.Vector2.zero);

        buttonText.rectTransform.SetDimensionValues(new UnityEngine.Vector2(190, 150));
        // The label is 190 by 150, centred on the button and shifted by (0, -30).
        buttonText.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center,
            buttonView.rectTransform, new UnityEngine.Vector2(0, -30));
    }
}
