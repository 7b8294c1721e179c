/*
 * Builds a clock readout: a purple sliced border with blue centred text, both stretched to fill
 * the view. SetTime picks the text format from the size of the remaining time. UpdateLayout runs
 * on each layout pass of the attached FullControlLayoutGroup and reapplies the text margin and
 * size cap. Initialize must run before SetTime, since it creates the text component.
 */
using BravaNex.UIKit;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

class ClockView : View
{
  Image borderView;
  TextMeshProUGUI textView;

  public override void Initialize()
  {
    base.Initialize();

    backgroundColor = Color.clear;

    borderView = UIObject.CreateUIElementWithComponent<Image>();
    borderView.rectTransform.SetParent(rectTransform);
    borderView.rectTransform.AnchorToStretchInParent();
    borderView.type = Image.Type.Sliced;
    borderView.sprite = Bundle.SpriteFor(BundleImage.moveInfoBorder);
    borderView.color = ThemeColor.purple;

    textView = UIObject.CreateUIElementWithComponent<TextMeshProUGUI>();
    textView.rectTransform.SetParent(rectTransform);
    textView.rectTransform.AnchorToStretchInParent();
    textView.alignment = TextAlignmentOptions.Midline;
    textView.font = Bundle.FontAssetFor(BundleFont.calibriBold);
    textView.enableAutoSizing = true;
    textView.fontSizeMin = 1;
    textView.color = ThemeColor.blue;

    var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
    // AddTo(this) ties the subscription's lifetime to this view, so layout callbacks stop when it
    // is destroyed.
    layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
  }

  /// <summary>
  /// Negative time shows "00:00". An hour or more shows total hours:mm:ss. Over 30 seconds shows
  /// mm:ss. Anything up to exactly 30 seconds shows seconds and tenths, so 30s gives "30.0".
  /// </summary>
  public void SetTime(TimeSpan timeSpan)
  {
    if (timeSpan < TimeSpan.Zero)
    {
      textView.text = "00:00";
      return;
    }

    if (timeSpan >= TimeSpan.FromMinutes(60))
    {
      // Days are folded into the hour field: 1 day 2h 3m 4s gives 24 + 2 = "26:03:04".
      textView.text = string.Format("{0:d2}:{1:d2}:{2:d2}",
        (int)TimeSpan.FromDays(timeSpan.Days).TotalHours + timeSpan.Hours,
        timeSpan.Minutes,
        timeSpan.Seconds);
      return;
    }

    if (timeSpan > TimeSpan.FromSeconds(30))
    {
      textView.text = string.Format("{0:d2}:{1:d2}",
        timeSpan.Minutes,
        timeSpan.Seconds);
      return;
    }

    // Integer division keeps only tenths, with no rounding: 12.345s gives "12.3".
    textView.text = string.Format("{0}.{1:d1}",
      timeSpan.Seconds,
      timeSpan.Milliseconds / 100);
  }

  void UpdateLayout()
  {
    int fontSize = 48;

    var margin = 5;
    textView.margin = margin * Vector4.one;
    textView.fontSize = fontSize;
    // With auto-sizing on and a minimum of 1, the text shrinks to fit but never grows past 48.
    textView.fontSizeMax = fontSize;
  }
}
