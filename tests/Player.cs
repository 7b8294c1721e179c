using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Plays the game as a player does at the console: Program's scene and commands, with frames of a fixed step.
static class Player
{
	public static StringWriter output;

	// a new start of the game on the data folder given (a new one when null: a first start on a new device)
	public static string Start(string data = null)
	{
		// The folder must be set before the scene is built, since the game reads it there.
		Environment.SetEnvironmentVariable("COLOURCHESS_DATA", data ?? NewData());
		Console.SetOut(output = new StringWriter());
		// An earlier escape may have set this, and it would stay set into the next start.
		Application.isQuitting = false;
		Program.CreateScene();
		Wait(4);
		return Environment.GetEnvironmentVariable("COLOURCHESS_DATA");
	}

	// a new data folder, a new device
	public static string NewData() { var data = Path.Combine(Path.GetTempPath(), "colourchess-test-" + Guid.NewGuid()); Environment.SetEnvironmentVariable("COLOURCHESS_DATA", data); return data; }

	/// <summary>
	/// Frames are 0.02 seconds each, so Wait(1) steps about 50 of them; no real time passes.
	/// </summary>
	public static void Wait(float seconds) { for (float t = 0; t < seconds; t += 0.02f) EngineLoop.Step(0.02f); }

	// runs console commands, a second of frames after each ("wait S" waits S), and gives what show prints then
	public static string Do(params string[] commands)
	{
		foreach (var command in commands)
		{
			double waitUntil = 0;
			Program.Run(command, 0, ref waitUntil);
			// A "wait S" command sets waitUntil to S; any other command gets a second of frames.
			Wait(waitUntil > 0 ? (float)waitUntil : 1);
		}
		return Program.Show();
	}

	// the number that show gives (or gave: screen) the element that takes a tap for this text: the text's own line or the nearest above it
	public static string Number(string text, string screen = null)
	{
		var lines = (screen ?? Program.Show()).Split('\n');
		var at = Array.FindIndex(lines, line => line.Contains(text));
		if (at < 0) throw new Exception($"no \"{text}\" in:\n" + string.Join("\n", lines));
		// Only lines with a "[n]" number take taps. The nearest such line at or above the text's
		// own line is used.
		return lines.Take(at + 1).Reverse().Select(line => Regex.Match(line, @"\[(\d+)\]")).First(m => m.Success).Groups[1].Value;
	}

	public static string Tap(string text) => Do("tap " + Number(text));
}
