// Stand-in for Unity's Application, SystemInfo and Screen: data folder from COLOURCHESS_DATA, a device id kept there, a fixed text screen.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("COLOURCHESS_DATA");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ColourChess");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static bool isPlaying => true;
		public static bool isQuitting { get; internal set; }
		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability =>
			NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		/// <summary>
		/// The link is only printed to standard output; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
		/// <summary>
		/// This only sets isQuitting; Unity closes the player.
		/// </summary>
		public static void Quit() => isQuitting = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}

	public struct Resolution { public int width, height; }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 750 by 1334 rather than read from the real display.
		/// </summary>
		public static int width => 750;
		public static int height => 1334;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
