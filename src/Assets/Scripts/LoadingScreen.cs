/*
 * Builds a black screen with a stretched background view and three sprite images, then lays them
 * out around the view's centre each time the attached layout group reports a layout update.
 * Animate fades everything in together, holds, fades it all out, and then calls back. AssembleView
 * must run before Animate or UpdateLayout, since both read the fields it fills. The layout
 * subscription is tied to the view, so it ends when the view is destroyed.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using UniRx;

using BravaNex;
using BravaNex.UIKit;

public class LoadingScreen : BravaNex.UIKit.Screen
{
    // views
    private BackgroundView backgroundView;
    private Image colourChess;
    private Image cyraTro;
    private Image award;

    protected override void AssembleView()
    {
        base.AssembleView();

        view.backgroundColor = ThemeColor.black;

        backgroundView = UIObject.CreateUIElement<BackgroundView>("BackgroundView");
        backgroundView.rectTransform.SetParent(view.rectTransform);
        backgroundView.rectTransform.AnchorToStretchInParent();

        colourChess = UIObject.CreateUIElementWithComponent<Image>("GameLogo");
        colourChess.rectTransform.SetParent(view.rectTransform);
        colourChess.sprite = Bundle.SpriteFor(BundleImage.gameLogo);

        cyraTro = UIObject.CreateUIElementWithComponent<Image>("CompanyLogo");
        cyraTro.rectTransform.SetParent(view.rectTransform);
        cyraTro.sprite = Bundle.SpriteFor(BundleImage.cyraTroLogo);

        award = UIObject.CreateUIElementWithComponent<Image>("AwardLogo");
        award.rectTransform.SetParent(view.rectTransform);
        award.sprite = Bundle.SpriteFor(BundleImage.awardLogo);

        // UpdateLayout runs only from this event, so the images have no sizes or positions until
        // the first layout pass.
        FullControlLayoutGroup layoutGroup = view.gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.
            AsObservable().
            Subscribe(_ => UpdateLayout()).
            AddTo(view);
    }

    // fade the logos in, then out again
    public void Animate(Action completion)
    {
        // Alphas are forced to zero first, so the fade-in always starts from invisible, even when
        // Animate is called again after a previous run.
        backgroundView.canvasGroup.alpha = 0;
        cyraTro.color = cyraTro.color.WithAlpha(0);
        award.color = award.color.WithAlpha(0);
        colourChess.color = colourChess.color.WithAlpha(0);

        float fadeIn = 1;
        float fadeOut = 1;

        Sequence fadeInSequence = DOTween.Sequence();
        // Each tween is inserted at time 0, so all four elements fade in parallel rather than one
        // after another.
        fadeInSequence.Insert(0f, backgroundView.canvasGroup.DOFade(1, fadeIn));
        fadeInSequence.Insert(0f, cyraTro.DOFade(1, fadeIn));
        fadeInSequence.Insert(0f, award.DOFade(1, fadeIn));
        fadeInSequence.Insert(0f, colourChess.DOFade(1, fadeIn));

        Sequence fadeOutSequence = DOTween.Sequence();
        fadeOutSequence.Insert(0f, backgroundView.canvasGroup.DOFade(0, fadeOut));
        fadeOutSequence.Insert(0f, cyraTro.DOFade(0, fadeOut));
        fadeOutSequence.Insert(0f, award.DOFade(0, fadeOut));
        fadeOutSequence.Insert(0f, colourChess.DOFade(0, fadeOut));

        // The total timeline is 1s fade-in, 0.5s hold and 1s fade-out, which is 2.5s before the
        // callback.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(fadeInSequence);
        sequence.AppendInterval(0.5f);
        sequence.Append(fadeOutSequence);
        // The lambda invokes completion directly, so callers must pass a non-null action.
        sequence.Play().OnComplete(() => completion());
    }

    private void UpdateLayout()
    {
        Vector2 colourChessDimensions = colourChess.sprite.rect.size;
        // The offset is half the GameLogo sprite's height. For a sprite 200 tall, offset is 100,
        // so the game logo gets y = 100 + 50 = 150 and cyraTro gets y = 60 - 50 = 10 from the
        // centre.
        float offset = (colourChessDimensions.y * 0.5f);
        // place game logo's bottom relative to the centre, inset 100
        colourChess.rectTransform.SetDimensionValues(colourChessDimensions);
        colourChess.rectTransform.SetOffset(ReferencePoint.Bottom, ReferencePoint.Center, view.rectTransform, new Vector2(0, 100f + (offset / 2)));

        // place company logo's top relative to the centre, inset 60
        cyraTro.rectTransform.SetDimensionValues(cyraTro.sprite.rect.size);
        cyraTro.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Center, view.rectTransform, new Vector2(0, 60f - (offset / 2)));

        award.rectTransform.SetDimensionValues(award.sprite.rect.size);
        // The award image is pinned to the view's bottom-right corner, moved 20 left and 20 up.
        award.rectTransform.SetOffset(ReferencePoint.BottomRight, ReferencePoint.BottomRight, view.rectTransform, new Vector2(-20, 20));
    }
}
