/*
 * Runs the UI kit against one static scene. Each test rebuilds the scene through Navigation, adds
 * screens or elements, then moves simulated time forward with Player.Wait before checking fades,
 * lifecycle callbacks, taps, drags or the scene dump from Program.Show. Because the scene is
 * shared, tests run one at a time and each starts from a fresh one.
 */
using System.Collections.Generic;
using BravaNex.UIKit;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Screen = BravaNex.UIKit.Screen;

// The engine stand-in is one static scene: tests that use it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UIKitTests
{
	/// <summary>
	/// Logs each front and resign callback as a string, so a test can assert the whole call order
	/// in one comparison.
	/// </summary>
	class Recorder : Screen
	{
		public readonly List<string> calls = new List<string>();
		public override void ViewWillBecomeFront() => calls.Add("will front");
		public override void ViewDidBecomeFront() => calls.Add("front");
		public override void ViewWillResignFront() => calls.Add("will resign");
		public override void ViewDidResignFront() => calls.Add("resign");
	}

	/// <summary>
	/// Rebuilds the scene first so nothing from an earlier test stays behind, then shows the given
	/// screens without animation and lets a tenth of a second pass.
	/// </summary>
	static NavigationController Navigation(params Screen[] screens)
	{
		Program.CreateScene();
		var navigation = new UINavigation(UICanvas.instance).navigationController;
		navigation.SetScreens(screens, animate: false);
		Player.Wait(0.1f);
		return navigation;
	}

	static T Add<T>(Screen screen, string name, Vector2 size) where T : Behaviour
	{
		var element = UIObject.CreateUIElementWithComponent<T>(name);
		// Passing false keeps the element's local layout under the screen's view, and the size set
		// next gives taps an area to hit.
		element.transform.SetParent(screen.view.rectTransform, false);
		((RectTransform)element.transform).sizeDelta = size;
		return element;
	}

	[Fact]
	public void PushedAndPoppedScreensFadeAndAreToldWhenTheyComeToTheFrontOrLeaveIt()
	{
		Recorder home = new Recorder(), popup = new Recorder();
		var navigation = Navigation(home);
		navigation.PushScreen(popup);
		// Just after the push, the popup is still transparent and not interactable; half a second
		// later its fade has finished.
		Assert.Equal(0, popup.view.canvasGroup.alpha);
		Assert.False(popup.interactable);
		Player.Wait(0.5f);
		Assert.Equal(1, popup.view.canvasGroup.alpha);
		Assert.True(popup.interactable);
		// Home was brought to the front when first set, then resigned when the popup came over it.
		Assert.Equal(new[] { "will front", "front", "will resign", "resign" }, home.calls);
		Assert.Equal(new[] { "will front", "front" }, popup.calls);
		Assert.Same(popup, navigation.TopScreen);

		navigation.PopScreen(animate: true);
		Player.Wait(0.5f);
		Assert.Equal(new[] { "will front", "front", "will resign", "resign", "will front", "front" }, home.calls);
		Assert.Equal("resign", popup.calls[^1]);
		Assert.Same(home, navigation.TopScreen);
		// After the pop, the popup's view is gone. The check uses == so that the view type's own
		// equality decides.
		Assert.True(popup.view == null);

		int done = 0;
		var next = new Recorder();
		// Without animation, the callbacks and the completion handler run at once. The second
		// controller's handler brings the count to 2.
		navigation.SetScreens(new Screen[] { home, next }, animate: false, completionHandler: () => done++);
		Assert.Equal(new[] { "will front", "front" }, next.calls);
		Assert.Equal("resign", home.calls[^1]);
		new UINavigation(UICanvas.instance).navigationController.SetScreens(new Screen[] { new Recorder() }, animate: false, completionHandler: () => done++);
		Assert.Equal(2, done);
	}

	[Fact]
	public void LoadingScreenCallsBackOnceItsLogosHaveFadedInAndOut()
	{
		var loading = new LoadingScreen();
		Navigation(loading);
		var done = false;
		loading.Animate(() => done = true);
		Player.Wait(1.2f);
		// After 1.2 s every image that has a sprite is fully opaque; images without a sprite are
		// skipped.
		Assert.All(loading.view.GetComponentsInChildren<Image>(), image => Assert.True(image.color.a > 0.99f || image.sprite == null));
		Assert.False(done);
		// The callback has not run by 1.2 s, but it has by 2.7 s, by which time the background has
		// faded to zero.
		Player.Wait(1.5f);
		Assert.True(done);
		Assert.Equal(0, loading.view.GetComponentInChildren<BackgroundView>().canvasGroup.alpha);
	}

	[Fact]
	public void TapsReachButtonsAndPointerTriggersAndShowNumbersWhatTakesThem()
	{
		var screen = new Recorder();
		Navigation(screen);
		var button = Add<Button>(screen, "OK", new Vector2(200, 80));
		// The button gets an Image so pointer raycasts have a graphic to hit.
		button.gameObject.AddComponent<Image>();
		var label = Add<TextMeshProUGUI>(screen, "Title", new Vector2(300, 50));
		label.text = "Hello";
		label.rectTransform.anchoredPosition = new Vector2(0, 300);
		var square = Add<Image>(screen, "Square", new Vector2(100, 100));
		square.rectTransform.anchoredPosition = new Vector2(0, -300);
		int clicks = 0, downs = 0;
		button.OnClickAsObservable().Subscribe(_ => clicks++);
		square.gameObject.AddComponent<ObservablePointerDownTrigger>().OnPointerDownAsObservable().Subscribe(_ => downs++);
		Player.Wait(0.1f);

		Assert.True(EventSystem.current.Tap(button.gameObject));
		Assert.True(EventSystem.current.Tap(square.gameObject));
		Assert.Equal((1, 1), (clicks, downs));
		// The dump numbers what takes taps, [1] for the button and [2] for the square. The label
		// appears with its quoted text and no number.
		Assert.Contains("[1] OK", Program.Show());
		Assert.Contains("Title \"Hello\"", Program.Show());
		Assert.Contains("[2] Square", Program.Show());
	}

	class Options : ICollectionViewDataSource
	{
		public int NumberOfItemsForCollectionView(CollectionView collectionView) => 5;
		public CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int index) => UIObject.CreateUIElement<CollectionViewCell>("Option " + index);
	}

	[Fact]
	public void ADraggedPickerSnapsToTheOptionItWasDraggedTo()
	{
		var screen = new Recorder();
		Navigation(screen);
		var picker = UIObject.CreateUIElement<ColourChessCollectionView>();
		picker.rectTransform.SetParent(screen.view.rectTransform);
		picker.rectTransform.SetDimensionValues(new Vector2(750, 180));
		picker.gameObject.AddComponent<CollectionViewSnapper>();
		picker.layout.cellSize = new Vector2(100, 100);
		picker.layout.spacing = new Vector2(9, 9);
		// The content is 325+5·100+4·9+325 = 1186 wide in a 750 view, so it scrolls 436. The
		// padding centres cell 0, and each cell is a 109 step. Index 2 sits 218 from the start,
		// which gives 218/436 = 0.5.
		picker.layout.padding = new RectOffset(325, 325, 0, 0);
		picker.layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		picker.layout.constraintCount = 1;
		picker.layoutController = new FocusedCollectionViewLayoutController();
		picker.dataSource = new Options();
		picker.ReloadData();
		Player.Wait(0.1f);
		picker.SetFocusToElement(0);
		Player.Wait(0.1f);

		// A 230 px drag is about 2.1 cells, so the snapper settles on index 2.
		Assert.True(EventSystem.current.Drag(picker.GetComponentInChildren<ScrollRect>().gameObject, new Vector2(-230, 0)));
		Player.Wait(1f);
		Assert.Equal(0.5f, picker.normalizedPosition.x, 3);
		Assert.Equal(2, picker.GetIndexOfElementInFocus());
	}
}
