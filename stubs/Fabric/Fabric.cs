// Stand-in for Fabric with Crashlytics (crash and log reporting): logs go to standard error.
using System;
using System.Diagnostics;

namespace Fabric.Runtime
{
	public static class Fabric
	{
		public static void Initialize() => Console.Error.WriteLine("Fabric initialized");
	}
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void Log(string message) => Console.Error.WriteLine(message);
		public static void RecordCustomException(string name, string reason, StackTrace stackTrace) => RecordCustomException(name, reason, stackTrace.ToString());
		public static void RecordCustomException(string name, string reason, string stackTrace) => Console.Error.WriteLine(name + ": " + reason + "\n" + stackTrace);
	}
}
