using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Writes log output to the Unity console.
/// </summary>
public class UnityLoggingProvider : ILoggingServiceProvider
{
	/// <summary>
	/// Checked once when the type is first used: the run counts as a unit test when any loaded
	/// assembly's name, lower-cased, starts with "nunit.framework".
	/// </summary>
	private static readonly bool isRunningFromUnitTests = AppDomain.CurrentDomain.GetAssemblies().Any(assembly => assembly.FullName.ToLowerInvariant().StartsWith("nunit.framework", StringComparison.InvariantCulture));

	public void Log(string message)
	{
		Debug.Log(message);
	}

	public void LogException(Exception exception)
	{
		var name = "Name: " + exception.GetType().Name;
		// An exception with message "x" gives "Name: ArgumentException Message: x"; an empty
		// message leaves only the name.
		var message = string.IsNullOrEmpty(exception.Message) ? string.Empty : " Message: " + exception.Message;
		LogException(name + message);
	}

	public void LogException(string message)
	{
		// Tests get warnings rather than errors.
		if (isRunningFromUnitTests)
		{
			Debug.LogWarning(message);
		}
		else
		{
			Debug.LogError(message);
		}
	}
}
