/*
 * Renders a piece as three stacked, aspect-preserving images (background, fill and outline)
 * stretched over the view, and exposes begin, drag and end pointer events through UniRx trigger
 * components. SetPiece picks each layer's sprite from the bundle for the piece and piece set, then
 * colours the layers through SetStyle. Initialize creates the images and triggers, so it must run
 * before SetPiece, SetStyle or any drag stream is used.
 */
using System;
using BravaNex.UIKit;
using GameModel;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class PieceView : View
{
    private Image imageBackground;
    private Image image;
    private Image imageOutline;
    private ObservableBeginDragTrigger dragBeginTrigger;
    private ObservableDragTrigger dragTrigger;
    private ObservableEndDragTrigger dragEndTrigger;

    public IObservable<PointerEventData> dragStarted => dragBeginTrigger.OnBeginDragAsObservable();
    public IObservable<PointerEventData> dragEnded => dragEndTrigger.OnEndDragAsObservable();
    public IObservable<PointerEventData> dragged => dragTrigger.OnDragAsObservable();

    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;
        // Creation order sets draw order: later siblings draw over earlier ones, so the outline
        // sits on top of the fill and the fill on top of the background.
        imageBackground = UIObject.CreateUIElementWithComponent<Image>();
        imageBackground.rectTransform.SetParent(rectTransform);
        imageBackground.rectTransform.AnchorToStretchInParent();
        imageBackground.preserveAspect = true;
        image = UIObject.CreateUIElementWithComponent<Image>();
        image.rectTransform.SetParent(rectTransform);
        image.rectTransform.AnchorToStretchInParent();
        image.preserveAspect = true;
        imageOutline = UIObject.CreateUIElementWithComponent<Image>();
        imageOutline.rectTransform.SetParent(rectTransform);
        imageOutline.rectTransform.AnchorToStretchInParent();
        imageOutline.preserveAspect = true;

        dragBeginTrigger = gameObject.AddComponent<ObservableBeginDragTrigger>();
        dragTrigger = gameObject.AddComponent<ObservableDragTrigger>();
        dragEndTrigger = gameObject.AddComponent<ObservableEndDragTrigger>();
    }

    public void SetPiece(Piece piece, PieceStyle pieceStyle, PieceSet pieceSet)
    {
        imageBackground.sprite = Bundle.SpriteFor(BundleImage.PieceBackground(piece.Color, pieceSet));
        // The background and outline layers are switched off when the bundle has no sprite for
        // them, leaving only the fill visible.
        imageBackground.enabled = imageBackground.sprite != null;
        image.sprite = Bundle.SpriteFor(BundleImage.PieceFill(piece, pieceSet));
        imageOutline.sprite = Bundle.SpriteFor(BundleImage.PieceOutline(piece, pieceSet));
        imageOutline.enabled = imageOutline.sprite != null;
        SetStyle(pieceStyle);
    }

    public void SetStyle(PieceStyle pieceStyle)
    {
        image.color = pieceStyle.fill;
        imageOutline.color = pieceStyle.outline;
        imageBackground.color = pieceStyle.background;
    }

    /// <summary>
    /// Unlike the other overload, this one also replaces the background sprite with the Original
    /// set's background for the given colour; the fill and outline sprites stay as they are.
    /// </summary>
    public void SetStyle(PieceStyle pieceStyle, PlayerColor playerColor)
    {
        image.color = pieceStyle.fill;
        imageOutline.color = pieceStyle.outline;
        imageBackground.sprite = Bundle.SpriteFor(BundleImage.PieceBackground(playerColor, PieceSet.Original));
        imageBackground.color = pieceStyle.background;
    }
}
