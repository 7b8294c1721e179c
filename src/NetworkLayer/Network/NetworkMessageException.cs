/*
 * Exception carrying a response status string; it sets no message text of its own.
 */
using System;

public class NetworkMessageException : Exception {
	public readonly string status;

	public NetworkMessageException(string status) {
		this.status = status;
	}
}
