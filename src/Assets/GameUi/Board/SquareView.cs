/*
 * Draws one board square: Initialize layers a square image and an allowed-move indicator over a
 * transparent background and attaches the pointer-down and drop triggers behind pointerDown and
 * droppedOn, so it must run before those properties are read. Callers then set the sprite, toggle
 * a looping fade, and reparent piece, selection and last-move views into the square, using sibling
 * order to decide which draws on top.
 */
using System;
using DG.Tweening;
using BravaNex.UIKit;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class SquareView : View {
    private Image image;
    private AllowedSquareIndicatorView allowedIndicator;

    private ObservablePointerDownTrigger pointerDownTrigger;
    private ObservableDropTrigger dropTrigger;

    /// <summary>
    /// Null whenever blinking is off; a non-null value makes repeated SetBlinking(true) calls
    /// return without building a second sequence.
    /// </summary>
    private Sequence blinkingSequence;

    public SquareView() {
    }

    public IObservable<Unit> pointerDown {
        get { return pointerDownTrigger.OnPointerDownAsObservable().AsUnitObservable(); }
    }

    public IObservable<Unit> droppedOn {
        get { return dropTrigger.OnDropAsObservable().AsUnitObservable(); }
    }

    public override void Initialize() {
        base.Initialize();

        backgroundColor = Color.clear;
        image = UIObject.CreateUIElementWithComponent<Image>(null);
        image.rectTransform.SetParent(rectTransform);
        image.rectTransform.AnchorToStretchInParent();

        allowedIndicator = UIObject.CreateUIElement<AllowedSquareIndicatorView>(null);
        // A null style is passed, so the indicator starts with no move style until
        // SetAllowedIndicatorStyle supplies one.
        allowedIndicator.SetStyle(null);
        allowedIndicator.rectTransform.SetParent(rectTransform);
        allowedIndicator.rectTransform.AnchorToStretchInParent();

        pointerDownTrigger = gameObject.AddComponent<ObservablePointerDownTrigger>();
        dropTrigger = gameObject.AddComponent<ObservableDropTrigger>();
    }

    public void SetUpWith(GameModel.SquareColor color, SquareSet squareSet) {
        image.sprite = Bundle.SpriteFor(BundleImage.Square(color, squareSet));
        image.color = Color.white;
    }

    public void SetBlinking(bool shouldBlink) {
        if (!shouldBlink) {
            if (blinkingSequence != null && blinkingSequence.IsActive()) {
                // Rewinding first returns the image alpha to its starting value, so killing the
                // tween does not leave the square half faded.
                blinkingSequence.Rewind(true);
                blinkingSequence.Kill(false);
            }

            blinkingSequence = null;
            return;
        }

        if (blinkingSequence != null) {
            return;
        }

        // Fades to half alpha over one second with the Flash ease, waits three seconds, and
        // repeats without end because of SetLoops(-1).
        blinkingSequence = DOTween.Sequence().Append(image.DOFade(0.5f, 1f).SetEase(Ease.Flash, 4f, -1f)).AppendInterval(3f).SetLoops(-1);
    }

    public void SetPiece(PieceView pieceView) {
        pieceView.rectTransform.SetParent(rectTransform, false);
        pieceView.rectTransform.AnchorToStretchInParent();
        // Later siblings draw on top in Unity UI, so placing the indicator right after the piece
        // keeps move hints visible over it.
        allowedIndicator.rectTransform.SetSiblingIndex(pieceView.rectTransform.GetSiblingIndex() + 1);
    }

    public void SetAsSelected(SelectedSquareView selectedSquareView) {
        selectedSquareView.rectTransform.SetParent(rectTransform);
        selectedSquareView.rectTransform.AnchorToStretchInParent();
        // Index one past the square image: the highlight draws over the square but under every
        // sibling that follows it.
        selectedSquareView.rectTransform.SetSiblingIndex(image.rectTransform.GetSiblingIndex() + 1);
        selectedSquareView.SetVisible(true);
    }

    public void SetAsLastMovedPiece(LastMovedPieceView lastMovedView) {
        // No sibling index is set, so the view keeps the place SetParent gives it, last among the
        // square's children.
        lastMovedView.rectTransform.SetParent(rectTransform);
        lastMovedView.rectTransform.AnchorToStretchInParent();
    }

    public void SetAllowedIndicatorStyle(MoveIndicatorData moveIndicatorData) {
        allowedIndicator.SetStyle(moveIndicatorData);
    }
}
