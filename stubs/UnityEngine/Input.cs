// Stand-in for Unity's Input: a key pressed by the console reads as down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static void PressKey(KeyCode key) => pressed.Add(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		internal static void NextFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
	}
}
