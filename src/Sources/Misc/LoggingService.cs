/*
 * Provides logging back ends: one forwards each call to a list of providers, and another sends
 * messages and exceptions to Crashlytics. The default LoggingService provider is the Crashlytics
 * one, and it can be swapped because it is a public static field.
 */
using Fabric.Crashlytics;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class CompositeLoggingProvider : ILoggingServiceProvider
{
	private readonly List<ILoggingServiceProvider> providers;

	public CompositeLoggingProvider(List<ILoggingServiceProvider> providers)
	{
		this.providers = providers;
	}

	public void Log(string message)
	{
		// Providers are called in list order.
		providers.ForEach(provider => provider.Log(message));
	}

	public void LogException(Exception exception)
	{
		providers.ForEach(provider => provider.LogException(exception));
	}

	public void LogException(string message)
	{
		providers.ForEach(provider => provider.LogException(message));
	}
}

public class CrashlyticsLoggingProvider : ILoggingServiceProvider
{
	public void Log(string message)
	{
		Crashlytics.Log(message);
	}

	public void LogException(Exception exception)
	{
		// Reports the exception under its type name with its own message and stack trace.
		Crashlytics.RecordCustomException(exception.GetType().Name, exception.Message, exception.StackTrace);
	}

	public void LogException(string message)
	{
		// A string has no stack trace, so the trace is captured here at the logging call and
		// reported under the fixed name "CustomException".
		StackTrace stackTrace = new StackTrace();
		Crashlytics.RecordCustomException("CustomException", message, stackTrace);
	}
}

public class LoggingService
{
	public static ILoggingServiceProvider provider;

	static LoggingService() {
		provider = new CrashlyticsLoggingProvider();
	}
}
