/*
 * Builds a move cell from stacked images and two text labels, then restyles it each time
 * UpdateWith receives a MoveInfo. Initialize must run first, because it creates every child
 * element that the other methods touch. Child sizes and positions are recomputed in UpdateLayout
 * whenever the added layout group reports a layout update. UpdateWith compares the incoming move
 * with the text already on screen to decide whether SetBorderColor starts a red border flash,
 * reuses the running one or sets the color directly; the running flash is kept in
 * borderColorAnimation.
 */
using BravaNex.UIKit;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

class MoveInfoView : View
{
  Image borderView;
  TextMeshProUGUI textView;
  Image squareColorFillView;
  Image squareColorOutlineView;
  Image backgroundFill;
  TextMeshProUGUI textCantPlayColor;

  public override void Initialize()
  {
    base.Initialize();

    // The view's own background is cleared, so the visible tint comes only from the BackgroundFill
    // image.
    backgroundColor = Color.clear;

    backgroundFill = UIObject.CreateUIElementWithComponent<Image>(name: "BackgroundFill");
    backgroundFill.rectTransform.SetParent(rectTransform);
    backgroundFill.rectTransform.AnchorToProportionallyStretchInParent(0.6f);
    backgroundFill.type = Image.Type.Sliced;
    backgroundFill.sprite = Bundle.SpriteFor(BundleImage.moveInfoBackgroundFill);
    // Starts clear; UpdateWith tints it with the move color only while the move is unplayed.
    backgroundFill.color = ThemeColor.clear;

    borderView = UIObject.CreateUIElementWithComponent<Image>(name: "Border");
    borderView.rectTransform.SetParent(rectTransform);
    borderView.rectTransform.AnchorToStretchInParent();
    borderView.type = Image.Type.Sliced;
    borderView.sprite = Bundle.SpriteFor(BundleImage.moveInfoBorder);
    // Purple is also the resting border color that SetBorderColor uses for moves that are not
    // next.
    borderView.color = ThemeColor.purple;

    textView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>(name: "MoveText");
    textView.rectTransform.SetParent(rectTransform);
    textView.alignment = TextAlignmentOptions.MidlineLeft;
    textView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    textView.enableAutoSizing = true;
    textView.fontSizeMin = 1;
    textView.color = ThemeColor.blue;

    squareColorFillView = UIObject.CreateUIElementWithComponent<Image>(name: "SquareColorFill");
    squareColorFillView.rectTransform.SetParent(rectTransform);
    squareColorFillView.sprite = Bundle.SpriteFor(BundleImage.moveInfoSquareColorFill);
    squareColorFillView.type = Image.Type.Sliced;

    squareColorOutlineView = UIObject.CreateUIElementWithComponent<Image>(name: "SquareColorOutline");
    squareColorOutlineView.rectTransform.SetParent(rectTransform);
    squareColorOutlineView.sprite = Bundle.SpriteFor(BundleImage.moveInfoSquareColorOutline);
    squareColorOutlineView.type = Image.Type.Sliced;

    // Starts hidden; SetupWith enables it for non-reaction moves, and UpdateWith switches its text
    // between "X" and empty.
    textCantPlayColor = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>(name: "CanPlayColor");
    textCantPlayColor.rectTransform.SetParent(rectTransform);
    textCantPlayColor.rectTransform.AnchorToStretchInParent();
    textCantPlayColor.alignment = TextAlignmentOptions.Midline;
    textCantPlayColor.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    textCantPlayColor.enableAutoSizing = true;
    textCantPlayColor.fontSizeMin = 1;
    textCantPlayColor.color = ThemeColor.black;
    textCantPlayColor.text = "X";
    textCantPlayColor.enabled = false;

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    // Layout is done in UpdateLayout rather than here, so positions follow every layout update;
    // AddTo(this) ties the subscription's lifetime to this view.
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
  }

  public void UpdateWith(MoveInfo moveInfo)
  {
    // Placeholder shown for a played move with no text; comparing it with textView.text also
    // detects a repeated empty move.
    string xString = "  X";

    bool isMoveTextEmptyAndMoveAlreadyPlayed = moveInfo.text == string.Empty && moveInfo.isMovePlayed;
    string displayText = isMoveTextEmptyAndMoveAlreadyPlayed ? xString : moveInfo.text;
    bool isEmptyMoveAfterEmptyMove = isMoveTextEmptyAndMoveAlreadyPlayed && textView.text == xString;
    bool isNewEmptyMove = textView.text == string.Empty && isMoveTextEmptyAndMoveAlreadyPlayed;
    // A move with no color falls back to Color.clear.
    var movePlayedColor = moveInfo.color == null ? Color.clear : ThemeColor.For(moveInfo.color.Value);

    // Unplayed moves tint the background; played moves show their color in the square, with a
    // black outline.
    backgroundFill.color = moveInfo.isMovePlayed ? ThemeColor.clear : movePlayedColor;
    squareColorOutlineView.color = moveInfo.isMovePlayed ? ThemeColor.black : ThemeColor.clear;
    squareColorFillView.color = moveInfo.isMovePlayed ? movePlayedColor : Color.clear;
    textView.text = displayText;
    textView.color = isMoveTextEmptyAndMoveAlreadyPlayed ? ThemeColor.emptyMoveRed : ThemeColor.blue;
    borderView.sprite = Bundle.SpriteFor(moveInfo.isNextMove ? BundleImage.moveInfoBorderThick : BundleImage.moveInfoBorder);

    textCantPlayColor.text = moveInfo.isColorForbidden ? "X" : string.Empty;

    SetBorderColor(
      isNextMove: moveInfo.isNextMove,
      isEmptyMoveAfterEmptyMove: isEmptyMoveAfterEmptyMove,
      isNewEmptyMove: isNewEmptyMove);
  }

  public void SetupWith(bool isReactionMove)
  {
    // Reaction moves never show the forbidden-color mark, whatever UpdateWith writes into it.
    textCantPlayColor.enabled = !isReactionMove;
  }

  void UpdateLayout()
  {
    // The square sits 20 units in from the right edge and is 30 units shorter than the parent. Its
    // width is set to its own height, which keeps it square.
    squareColorFillView.rectTransform.AnchorTo(ReferencePoint.Right, new Vector2(-20, 0));
    squareColorFillView.rectTransform.MatchDimensionWithParent(Dimension.Height, offset: -30);
    squareColorFillView.rectTransform.MatchDimension(Dimension.Width, toDimension: Dimension.Height, ofRectTransform: squareColorFillView.rectTransform);
    // The outline copies the fill's size and is centered on it, so the two images overlap exactly.
    squareColorOutlineView.rectTransform.MatchDimension(Dimension.Width, toDimension: Dimension.Width, ofRectTransform: squareColorFillView.rectTransform);
    squareColorOutlineView.rectTransform.MatchDimension(Dimension.Height, toDimension: Dimension.Height, ofRectTransform: squareColorFillView.rectTransform);
    squareColorOutlineView.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, squareColorFillView.rectTransform, Vector2.zero);

    // The text takes 60% of the parent's width and the square's height, inset 20 units from the
    // left.
    textView.rectTransform.MatchDimensionWithParent(Dimension.Width, multiplier: 0.6f);
    textView.rectTransform.MatchDimension(Dimension.Height, toDimension: Dimension.Height, ofRectTransform: squareColorFillView.rectTransform);
    textView.rectTransform.AnchorTo(ReferencePoint.Left, new Vector2(20, 0));

    // Setting 38 as both the size and the auto-size maximum means text can only shrink, down to
    // the minimum of 1.
    int fontSize = 38;

    textView.fontSize = fontSize;
    textView.fontSizeMax = fontSize;
    textCantPlayColor.fontSize = fontSize;
    textCantPlayColor.fontSizeMax = fontSize;
  }

  void SetBorderColor(bool isNextMove, bool isEmptyMoveAfterEmptyMove, bool isNewEmptyMove)
  {
    var color = isNextMove ? ThemeColor.white : ThemeColor.purple;
    // A repeated empty move that is not the next move leaves a running flash alone, so the flash
    // is not restarted.
    var animationAlreadyInProgress = !isNextMove && isEmptyMoveAfterEmptyMove;

    if (animationAlreadyInProgress && borderColorAnimation != null) return;

    if (borderColorAnimation != null)
    {
      // Any other update kills the running flash, so it cannot later overwrite the color set
      // below.
      borderColorAnimation.Kill();
    }

    if (isNewEmptyMove)
    {
      // Fades to red over 0 to 0.5 s, then to the target color over 0.5 to 1.5 s. OnKill clears
      // the field, so a null field means no flash is in progress.
      borderColorAnimation = DOTween.Sequence();
      borderColorAnimation.Insert(0.0f, borderView.DOColor(ThemeColor.emptyMoveRed, 0.5f));
      borderColorAnimation.Insert(0.5f, borderView.DOColor(color, 1.0f));
      borderColorAnimation.Play().OnKill(() => borderColorAnimation = null);
    }
    else
    {
      borderView.color = color;
    }
  }

  /// <summary>
  /// Holds the current border flash sequence, or null when there is none.
  /// </summary>
  Sequence borderColorAnimation;
}
