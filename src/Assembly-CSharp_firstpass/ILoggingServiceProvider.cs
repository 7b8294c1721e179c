/*
 * Logging sink that takes plain messages, exceptions, or exception text given as a string.
 */
using System;

public interface ILoggingServiceProvider
{
	void Log(string message);

	void LogException(Exception exception);

	void LogException(string message);
}
