// The host's part: the scene that Unity's scene held, and Unity's player loop with a text console in place of the
// screen and the touches. Commands on standard input: show, tap N|NAME, drag N DX DY, key escape, wait SECONDS, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using BravaNex.UIKit;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Elements that Show numbered in its latest run, in order, so element [n] sits at index n - 1.
	/// Element reruns Show before each lookup, so numbers always match the current screen.
	/// </summary>
	static List<GameObject> numbered = new List<GameObject>();

	/// <summary>
	/// Builds the scene in code: loads scene 0, then adds an overlay canvas with a scaler, a
	/// raycaster and UICanvas, an EventSystem object and an Initializer object.
	/// </summary>
	public static void CreateScene()
	{
		SceneManager.LoadScene(0);
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<GraphicRaycaster>();
		canvas.AddComponent<UICanvas>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Initializer").AddComponent<Initializer>();
	}

	public static void Main()
	{
		CreateScene();
		var commands = new BlockingCollection<string>();
		// ReadLine blocks, so input is read on a background thread and queued. At end of input,
		// CompleteAdding lets the loop see IsCompleted. Being a background thread, it does not
		// keep the process alive once Main returns.
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.CompleteAdding(); }) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		// last is the time of the previous step, so each Step gets the gap since it. waitUntil is
		// the time before which no command is taken.
		double last = 0, waitUntil = 0;
		while (!Application.isQuitting)
		{
			var now = clock.Elapsed.TotalSeconds;
			// The frame delta is in seconds: with now 1.25 and last 1.20, Step gets 0.05.
			EngineLoop.Step((float)(now - last));
			last = now;
			// During a wait the loop sleeps 33 ms per pass and takes no command. Otherwise TryTake
			// waits at most 33 ms, so frames keep stepping with no input. The loop ends on quit,
			// or once input has ended and the queue is empty.
			if (now < waitUntil) Thread.Sleep(33);
			else if (commands.TryTake(out var command, 33)) { if (!Run(command, now, ref waitUntil)) break; }
			else if (commands.IsCompleted) break;
		}
		// Reached after every way out of the loop.
		EngineLoop.Quit();
	}

	/// <summary>
	/// Returns false only for quit. Extra spaces are dropped by the split. A blank line gives null
	/// and does nothing. A known command with the wrong word count or an unparsable number falls to
	/// the usage line. For example, "wait 2" at now = 10 sets waitUntil to 12.
	/// </summary>
	public static bool Run(string command, double now, ref double waitUntil)
	{
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Float style with the invariant culture accepts "0.5" or "-1e2" in any locale.
		var number = NumberStyles.Float;
		switch (words.FirstOrDefault())
		{
			case "show": Console.Write(Show()); break;
			case "tap" when words.Length == 2:
				// The message is printed both when no element matches and when Tap returns false.
				if (!(Element(words[1]) is GameObject tapped && EventSystem.current.Tap(tapped))) Console.WriteLine("nothing to tap: " + words[1]);
				break;
			case "drag" when words.Length == 4 && float.TryParse(words[2], number, CultureInfo.InvariantCulture, out var dx) && float.TryParse(words[3], number, CultureInfo.InvariantCulture, out var dy):
				if (!(Element(words[1]) is GameObject dragged && EventSystem.current.Drag(dragged, new Vector2(dx, dy)))) Console.WriteLine("nothing to drag: " + words[1]);
				break;
			case "key" when words.Length == 2 && words[1] == "escape": Input.PressKey(KeyCode.Escape); break;
			case "wait" when words.Length == 2 && double.TryParse(words[1], number, CultureInfo.InvariantCulture, out var seconds): waitUntil = now + seconds; break;
			case "quit": return false;
			case null: break;
			default: Console.WriteLine("commands: show | tap N|NAME | drag N DX DY | key escape | wait SECONDS | quit"); break;
		}
		return true;
	}

	// by number as show gives it now, or by name among what takes a tap or drag
	static GameObject Element(string key)
	{
		Show();
		// A key that parses as an int is looked up only by number. "0" or a number past the count
		// gives null. A name returns the first numbered element with that name, so only elements
		// that take a tap or drag can be found by name.
		return int.TryParse(key, out var n) ? numbered.ElementAtOrDefault(n - 1) : numbered.FirstOrDefault(g => g.name == key);
	}

	// the front screen (the last canvas drawn under the root canvas) as a tree of its visible elements with their texts and
	// sprites; elements that take a tap or drag at their centre are numbered
	public static string Show()
	{
		numbered.Clear();
		var text = new StringBuilder();
		// Takes the last enabled canvas found under the root canvas whose own canvas and every
		// ancestor canvas are enabled. A canvas with no parent is skipped.
		var front = UICanvas.instance.GetComponentsInChildren<Canvas>().LastOrDefault(c => c.enabled && c.transform.parent != null && Shown(c.transform));
		// Clipping starts as the whole screen.
		if (front != null) Print(front.transform, 0, 1, new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), text);
		return text.ToString();
	}

	/// <summary>
	/// True when no Canvas on t or any of its ancestors is disabled. Transforms without a Canvas
	/// count as shown.
	/// </summary>
	static bool Shown(Transform t) => t == null || (t.GetComponent<Canvas>()?.enabled ?? true) && Shown(t.parent);
	/// <summary>
	/// True when t is the ancestor or lies beneath it. It is false for null, which is what a
	/// raycast that hits nothing gives.
	/// </summary>
	static bool Within(Transform t, Transform ancestor) => t != null && (t == ancestor || Within(t.parent, ancestor));

	/// <summary>
	/// Throws if t is not a RectTransform. Corners 0 and 2 are opposite, and Min and Abs keep the
	/// size positive even when the rect is mirrored.
	/// </summary>
	static Rect WorldRect(Transform t)
	{
		var corners = new Vector3[4];
		((RectTransform)t).GetWorldCorners(corners);
		Vector3 a = corners[0], b = corners[2];
		return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(a.x - b.x), Math.Abs(a.y - b.y));
	}

	/// <summary>
	/// b must have positive size, which rejects an empty mask intersection. The comparisons are
	/// strict, so x ranges 0..10 and 10..20 do not overlap.
	/// </summary>
	static bool Overlaps(Rect a, Rect b) => b.width > 0 && b.height > 0 && a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;

	/// <summary>
	/// Walks the tree depth-first. A disabled canvas, zero alpha or a rect outside the clip skips
	/// the whole subtree. Alpha multiplies down the path: a 0.5 group inside a 0.5 group gives
	/// 0.25.
	/// </summary>
	static void Print(Transform t, int depth, float alpha, Rect clip, StringBuilder text)
	{
		if (t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) return;
		alpha *= t.GetComponents<CanvasGroup>().Where(g => g.enabled).Aggregate(1f, (a, g) => a * g.alpha);
		var rect = WorldRect(t);
		if (alpha <= 0 || !Overlaps(rect, clip)) return;
		// An enabled Mask narrows the clip to its intersection with this rect. For example, clip
		// (0,0,100,100) and rect (50,50,100,100) give (50,50,50,50). With no intersection the
		// width goes negative, and Overlaps then rejects every descendant.
		if (t.GetComponent<Mask>() is Mask mask && mask.enabled)
			clip = new Rect(Math.Max(clip.xMin, rect.xMin), Math.Max(clip.yMin, rect.yMin), Math.Min(clip.xMax, rect.xMax) - Math.Max(clip.xMin, rect.xMin), Math.Min(clip.yMax, rect.yMax) - Math.Max(clip.yMin, rect.yMin));
		var graphic = t.GetComponent<Graphic>();
		// Only the graphic's own colour alpha counts here; canvas group alpha was already handled
		// above.
		var seen = graphic != null && graphic.enabled && graphic.color.a > 0;
		// TextMeshPro text is tried first, then legacy Text; only an Image gives a sprite name.
		var label = seen ? (graphic as TextMeshProUGUI)?.text ?? (graphic as Text)?.text : null;
		var sprite = seen ? (graphic as Image)?.sprite?.name : null;
		// Numbered only if it has a pointer-down, click or begin-drag handler and a raycast at its
		// centre hits it or a descendant. Covered elements are therefore not numbered.
		var takes = t.GetComponents<IEventSystemHandler>().Any(h => h is IPointerDownHandler || h is IPointerClickHandler || h is IBeginDragHandler)
			&& Within(EventSystem.Raycast(EventSystem.Centre(t.gameObject))?.transform, t);
		if (takes || label != null || sprite != null)
		{
			if (takes) numbered.Add(t.gameObject);
			// depth grows only when a line is printed, so children of unprinted elements keep the
			// parent's indent.
			text.Append(new string(' ', 2 * depth++)).Append(takes ? $"[{numbered.Count}] " : "").Append(t.name);
			if (sprite != null) text.Append($" <{sprite}>");
			Color32 tint = graphic?.color ?? Color.white;
			// Tint is printed only when not pure white; 765 is 3 × 255.
			if (sprite != null && tint.r + tint.g + tint.b < 765) text.Append($" #{tint.r:X2}{tint.g:X2}{tint.b:X2}");
			if (sprite != null && tint.a < 255) text.Append(" (faded)");
			if (label != null) text.Append($" \"{label}\"");
			if (t.GetComponent<Selectable>() is Selectable s && !s.IsInteractable()) text.Append(" (disabled)");
			if (t.lossyScale.x < 0) text.Append(" (mirrored)");
			// Only the x scale is checked: 0.5 prints "(scaled 0.5)", while 1.005 prints nothing.
			if (Math.Abs(Math.Abs(t.lossyScale.x) - 1) > .01f) text.Append($" (scaled {Math.Abs(t.lossyScale.x):0.##})");
			text.AppendLine();
		}
		// Inactive children are skipped along with their subtrees. Children inherit the narrowed
		// alpha and clip.
		foreach (Transform child in t) if (child.gameObject.activeSelf) Print(child, depth, alpha, clip, text);
	}
}
