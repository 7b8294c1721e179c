/*
 * Main-menu tab that holds the challenge carousel. Initialize sets the header, fixes the open
 * content height and adds a ChallengeView to the content. Each layout update sizes that view to
 * the tab's width and pins it to the content top. SetUpWith only forwards the view model and
 * parent scroll rect.
 */
using UnityEngine;
using UnityEngine.UI;
using BravaNex.UIKit;
using Piece = GameModel.Piece;
using UniRx;
using System;

public class ChallengeTab : MainMenuTab {

  ChallengeView activeChallenges;

  public ChallengeTab() : base() {
  }

  public override void Initialize() {
    base.Initialize();
    header.SetupWith(BundleImage.tabButtonChallenge);
    header.SetText("Challenges");

    // Matches the 450 height ChallengeView gives its collection view.
    openContentHeight = 450;
    activeChallenges = UIObject.CreateUIElement<ChallengeView>("ChallengesView");
    activeChallenges.rectTransform.SetParent(content.rectTransform);

    var layoutGroup = this.gameObject.AddComponent<FullControlLayoutGroup>();
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => {
      UpdateLayout();
    }).AddTo(this);
  }

  public void SetUpWith(ChallengeViewModel challengeViewModel, ScrollRect parentScrollRect) {
    activeChallenges.SetUpWith(challengeViewModel, parentScrollRect);
  }

  void UpdateLayout() {
    base.UpdateLayout();
    activeChallenges.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, openContentHeight));
    activeChallenges.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, Vector2.zero);
  }
}
