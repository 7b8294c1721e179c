/*
 * Opens a fixed web page through Application.OpenURL when tapped.
 */
using UniRx;
using UnityEngine;

public class WebPageViewModel
{
  public void OpenWebPageTapped()
  {
    Application.OpenURL("https://www.gamestudio.example/colourchess/");
  }
}
