using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using BravaNex.DotNET;
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;
using Xunit;

public class MenuAndPurchaseTests
{
	static Serializer Serializer() => new Serializer(new BinaryFormatter(), new FileManager());
	static TimingsStore Timings() { var t = new TimingsStore(new FileManager(), new FileSystem(), Serializer()); t.Load(); return t; }
	static PurchasesStore Purchases() { var p = new PurchasesStore(new FileManager(), new FileSystem(), Serializer()); p.Load(); return p; }

	static StringWriter Log() { var log = new StringWriter(); Console.SetError(log); return log; }

	static void LocalGame() => Player.Do($"drag {Player.Number("<Local>")} 300 0", "tap AcceptButton");

	static void Move(string from, string to) => Player.Do("tap " + Player.Number($"Square ({from})"), "tap " + Player.Number($"Square ({to})"));

	[Fact]
	public void MailViewSendsTheGameFromSetStartToSetEndAsAMailtoUrl()
	{
		Player.Start();
		Player.Tap("I agree");
		Player.Tap("Create game");
		LocalGame();
		Move("1,4", "3,4");
		GameObject.Find("Opponent name").transform.parent.Find("MailButton").gameObject.SetActive(true); // hidden in the game as shipped
		Player.Do("wait 0.1", "tap MailButton", "tap EndButton", "tap MailButton", "tap SendButton", "tap MailButton", "tap StartButton", "tap MailButton", "tap SendButton");
		var urls = Regex.Matches(Player.output.ToString(), @"Open URL: mailto:\?subject=PGNMoves&body=(\S*)").Select(m => Uri.UnescapeDataString(m.Groups[1].Value)).ToList();
		Assert.Equal(2, urls.Count);
		Assert.Matches(@"PPPPPPPP/RNBQKBNR - wA [^\n]*\n\n.*e4 \*", urls[0]);
		Assert.Matches(@"4P3/8/PPPP1PPP/RNBQKBNR e4 bR [^\n]*\n\n \*", urls[1]);
	}

	[Fact]
	public void WebPageTabOpensTheWebsite()
	{
		Player.Start();
		Player.Tap("I agree");
		Player.Tap("Colour Chess Web");
		Player.Do("drag 1 0 600", "tap OpenWebPageButton");
		Assert.Contains("Open URL: https://www.gamestudio.example/colourchess/", Player.output.ToString());
	}

	[Fact]
	public void EscapeCancelsSpinnerClosesPopupThenScreenAndQuitsFromHome()
	{
		Player.Start();
		Player.Tap("I agree");
		Player.Tap("Profile");
		Assert.Contains("Fetching leaderboard", Player.Do("tap LeaderboardButton"));
		Assert.Contains("LeaderboardButton", Player.Do("key escape"));
		Player.Tap("Create game");
		LocalGame();
		Assert.Contains("Main menu", Player.Tap("<MenuButton>"));
		var game = Player.Do("key escape");
		Assert.DoesNotContain("Main menu", game);
		Assert.Contains("Square (0,0)", game);
		Assert.Contains("Active matches", Player.Do("key escape", "wait 2"));
		Assert.False(Application.isQuitting);
		Player.Do("key escape");
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void PurchaseScreenFromProfileAndFromFullSlotsAnswersUnpaidAndCloses()
	{
		Player.Start();
		var log = Log();
		Player.Tap("I agree");
		Player.Tap("Profile");
		var offers = Player.Do("tap IAPButton");
		Assert.Equal(3, Regex.Matches(offers, "PriceText \"\\$0.99\"").Count);
		Assert.Contains("10</color> active", offers);
		Assert.Contains("Remove ads", offers);
		Assert.Equal(offers, Player.Tap("6</color>"));
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'slots_6'", log.ToString());
		Player.Do("tap RestorePurchaseButton");
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
		Assert.Contains("LeaderboardButton", Player.Do("key escape"));
		Player.Tap("Create game");
		for (int i = 0; i < 3; i++)
		{
			LocalGame();
			Player.Do("key escape", "wait 2");
		}
		Assert.Contains("Game slots full!", Program.Show());
		Assert.Contains("Remove ads", Player.Tap("Get more"));
		Assert.Contains("Game slots full!", Player.Do("key escape"));
	}

	[Fact]
	public void PaidPurchasesUnlockSlotsAndRemoveAdsSavedAndShownAfterRestart()
	{
		UnityPurchasing.paying = true;
		try
		{
			var data = Player.Start();
			Player.Tap("I agree");
			Player.Tap("Profile");
			Player.Do("tap IAPButton");
			Player.Tap("6</color>");
			Assert.Equal(2, Regex.Matches(Program.Show(), "PriceText").Count);
			Player.Tap("10</color>");
			Player.Tap("Remove ads");
			Player.Start(data);
			Player.Tap("Profile");
			var shown = Player.Do("tap IAPButton");
			Assert.DoesNotContain("PriceText", shown);
			Assert.Equal(3, Regex.Matches(shown, @"PriceTagButton <IAP_PriceTag_B> \(disabled\)").Count);
		}
		finally { UnityPurchasing.paying = false; }
	}

	// a saved local game of white's rook a1 and king e1 against black's king a8, white to play its first move
	static void Saved(string id, TimerSetting timer, double seconds) => new LocalGameStore(new FileManager(), new DirectoryManager(), new FileSystem()).SaveGame(new LocalGameState(id, GameModel.PlayerColor.White, timer,
		ColoringSetting.Pattern, $"[Color \"{string.Join("/", Enumerable.Repeat("GGGGBBBB", 8))}\"][FEN \"k7/8/8/8/8/8/8/R3K3 - wA - - 0 1\"]\n\n *", new ClockTimesPair(seconds, seconds)));

	static void AnHourSinceTheLastAds()
	{
		var timings = Timings();
		timings.SetTimeOfLastAdDisplayed(AdLocation.AfterChallenge, DateTime.UtcNow.AddHours(-1));
		timings.SetTimeOfLastAdDisplayed(AdLocation.AfterMoveInCorrespondenceMatch, DateTime.UtcNow.AddHours(-1));
		timings.numberOfMovesInCorrespondenceGameSinceLastAd = 9;
		timings.Save();
	}

	static int Ads() => Regex.Matches(Player.output.ToString(), "Ad shown: video").Count;

	[Fact]
	public void ConsentGoesToAdsOnAcceptAndAFinishedGameASolvedChallengeAndACorrespondenceMoveShowAnAdWhenTimingsAllow()
	{
		var log = Log();
		var data = Player.Start();
		Assert.DoesNotContain("gdpr", log.ToString());
		Player.Tap("I agree");
		Assert.Contains("Ads gdpr.consent = true", log.ToString());
		AnHourSinceTheLastAds();
		Saved("1", TimerSetting.t_fisher_5_5, 300);
		Saved("2", TimerSetting.t_correspondence_24h, 86400);
		Player.Start(data);
		Player.Tap("Active matches");
		Player.Tap("05:00");
		Move("0,0", "7,0");
		Assert.Contains("Main menu", Player.Do("wait 1"));
		Assert.Equal(1, Ads());
		Player.Tap("Main menu");
		Player.Tap("Active matches");
		Player.Tap("Challenges");
		Player.Tap("#0001");
		Move("1,4", "3,4");
		for (int i = 0; i < 10 && !Program.Show().Contains("Next challenge"); i++) Player.Wait(1);
		Assert.Equal(2, Ads());
		Assert.True(DateTime.UtcNow - Timings().TimeOfLastAdDisplayed(AdLocation.AfterChallenge) < TimeSpan.FromMinutes(1));
		AnHourSinceTheLastAds();
		Player.Start(data);
		Player.Tap("Active matches");
		Player.Tap("24:00:00");
		Move("0,0", "1,0");
		Assert.Equal(1, Ads());
		var timings = Timings();
		Assert.Equal(0, timings.numberOfMovesInCorrespondenceGameSinceLastAd);
		Assert.True(DateTime.UtcNow - timings.TimeOfLastAdDisplayed(AdLocation.AfterMoveInCorrespondenceMatch) < TimeSpan.FromMinutes(1));
	}

	static int Slots(PurchasesStore store) { int n = 0; store.availableSlotsUpdated.Subscribe(v => n = v); return n; }

	[Fact]
	public void AdsKeepTheirIntervalsPerPlaceAreRecordedAndStopOnceRemoved()
	{
		Player.NewData();
		var output = new StringWriter();
		Console.SetOut(output);
		var settings = new SettingsStore(new FileManager(), new FileSystem(), Serializer());
		settings.Load();
		var timings = Timings();
		var purchases = Purchases();
		var ads = new AdDisplayer(new AdController(settings, purchases, new UnityAdsProvider()), new TimingsController(timings, TimingsConfiguration.normal, purchases));
		int Shown(AdLocation place) { ads.DisplayAdIfNeeded(place); return Regex.Matches(output.ToString(), "Ad shown: video").Count; }
		void LastAds(int challengeMinutesAgo, int correspondenceMinutesAgo, int moves)
		{
			timings.SetTimeOfLastAdDisplayed(AdLocation.AfterChallenge, DateTime.UtcNow.AddMinutes(-challengeMinutesAgo));
			timings.SetTimeOfLastAdDisplayed(AdLocation.AfterMoveInCorrespondenceMatch, DateTime.UtcNow.AddMinutes(-correspondenceMinutesAgo));
			timings.numberOfMovesInCorrespondenceGameSinceLastAd = moves;
		}
		Assert.Equal(0, Shown(AdLocation.AfterGameCompleted)); // none in the first minutes after install
		LastAds(5, 60, 9);
		Assert.Equal(0, Shown(AdLocation.AfterChallenge)); // 10 minutes between challenge ads
		Assert.Equal(0, Shown(AdLocation.AfterMoveInCorrespondenceMatch)); // 10 moves between correspondence ads
		Assert.Equal(1, Shown(AdLocation.AfterGameCompleted));
		LastAds(11, 60, 9);
		Assert.Equal(2, Shown(AdLocation.AfterChallenge));
		Assert.Equal(2, Shown(AdLocation.AfterGameCompleted)); // 3 minutes after any recorded ad
		Assert.True(DateTime.UtcNow - Timings().TimeOfLastAdDisplayed(AdLocation.AfterChallenge) < TimeSpan.FromMinutes(1));
		LastAds(60, 60, 10);
		purchases.removedAds = true;
		Assert.All(new[] { AdLocation.AfterGameCompleted, AdLocation.AfterChallenge, AdLocation.AfterMoveInCorrespondenceMatch }, place => Assert.Equal(2, Shown(place)));

		var culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			timings.Save();
			CultureInfo.CurrentCulture = new CultureInfo("en-GB"); // the device's region changed: the times saved still read the same
			Assert.InRange((DateTime.UtcNow - Timings().TimeOfLastAdDisplayed(AdLocation.AfterChallenge).Value).TotalMinutes, 59, 61);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		var path = Path.Combine(Environment.GetEnvironmentVariable("COLOURCHESS_DATA"), "saved");
		Serializer().Save("a text longer than the one saved over it", path);
		Serializer().Save("short", path);
		Serializer().Save("short", path + "2");
		Assert.Equal(File.ReadAllBytes(path + "2"), File.ReadAllBytes(path)); // no bytes of the longer text stay behind
	}

	[Fact]
	public void PurchasesWaitForTheStoreAndEachProductUnlocksItsPartSavedWhileUnknownOnesUnlockNothing()
	{
		UnityPurchasing.paying = true;
		try
		{
			Player.NewData();
			var store = Purchases();
			var controller = new InAppPurchaseController(store);
			var offers = new IAPScreenViewModel(controller, store);
			offers.Purchase6(); // the store has not answered yet
			EngineLoop.Step(0.02f);
			Assert.False(store.unlocked6Slots);
			controller.BuyNonConsumable("gems");
			controller.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product { definition = new ProductDefinition { id = "gems" } } });
			Assert.Equal(3, Slots(Purchases()));
			offers.Purchase6();
			Assert.Equal(6, Slots(store));
			Assert.Equal(InAppPurchaseController.kProductIDSlots10After6, offers.presentedProducts[1].id);
			offers.Purchase10();
			offers.PurchaseRemoveAds();
			var saved = Purchases();
			Assert.True(saved.unlocked6Slots && saved.unlocked10Slots && saved.removedAds);
			Assert.Equal(10, Slots(saved));

			Player.NewData();
			store = Purchases();
			offers = new IAPScreenViewModel(new InAppPurchaseController(store), store);
			EngineLoop.Step(0.02f);
			offers.Purchase10();
			Assert.True(store.unlocked10Slots && !store.unlocked6Slots && !store.removedAds);
			Assert.Equal(10, Slots(Purchases()));
		}
		finally { UnityPurchasing.paying = false; }
	}
}
