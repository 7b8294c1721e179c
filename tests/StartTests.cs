/*
 * Drives the scene that Program builds and taps tab headers through the event system by their
 * label. On a first start the logo shows, then consent, then home, where each Create game tap
 * toggles its panel. A second start on the same data folder, which Player.NewData set, skips
 * consent, and Escape sets Application.isQuitting.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	static void Tap(string text)
	{
		// Picks the first header whose child labels hold exactly this text. First throws when
		// there is none.
		var header = UnityEngine.Object.FindObjectsOfType<TabHeaderView>().First(h => h.GetComponentsInChildren<TextMeshProUGUI>().Any(label => label.text == text));
		Assert.True(EventSystem.current.Tap(header.GetComponentInChildren<Button>().gameObject));
		Player.Wait(1);
	}

	// the scene as Program builds it, with the Initializer that Unity's scene held
	static void Start()
	{
		Program.CreateScene();
	}

	[Fact]
	public void FirstStartAsksForConsentThenShowsHomeWhoseTabsOpenAndCloseAndTheNextStartGoesHomeWhereEscapeQuits()
	{
		Player.NewData();
		var output = new StringWriter();
		Console.SetOut(output);
		Start();
		// The short wait catches the logo before the consent screen appears, which the four-second
		// wait then reaches.
		Player.Wait(0.1f);
		Assert.Contains("GameLogo", Program.Show());
		Player.Wait(4);
		Assert.Contains("GDPR and Privacy", Program.Show());
		Tap("Read more");
		Assert.Contains("Open URL: https://docs.example/privacy-policy", output.ToString());
		Tap("I agree");
		Tap("Create game");
		Assert.Contains("AcceptButton", Program.Show());
		Tap("Create game");
		Assert.DoesNotContain("AcceptButton", Program.Show());

		Start();
		Player.Wait(4);
		Assert.DoesNotContain("GDPR", Program.Show());
		Assert.Contains("Create game", Program.Show());
		Input.PressKey(KeyCode.Escape);
		Player.Wait(0.1f);
		Assert.True(Application.isQuitting);
	}
}
