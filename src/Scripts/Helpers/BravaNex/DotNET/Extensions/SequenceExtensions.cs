/*
 * Runs an action a given number of times: 3.Times(f) calls f three times, and zero or negative
 * counts never call it.
 */
using System;

namespace BravaNex.DotNET
{
	public static class SequenceExtensions
	{
		public static void Times(this int number, Action action)
		{
			for (int i = 0; i < number; ++i)
				action();
		}
	}
}
