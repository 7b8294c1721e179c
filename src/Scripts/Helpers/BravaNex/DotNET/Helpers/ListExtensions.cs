/*
 * Shuffles a list in place with Fisher–Yates. Each position i swaps with a random index from i to
 * the end, so every permutation is equally likely given a uniform generator.
 */
using System.Collections.Generic;

namespace BravaNex.DotNET
{
	public static class ListExtensions
	{
		public static void Shuffle<T>(this List<T> list, System.Random random)
		{
			for (int i = 0; i < list.Count - 1; i++)
			{
				int selection = random.Next(i, list.Count);
				T placeholder = list[i];
				list[i] = list[selection];
				list[selection] = placeholder;
			}
		}
	}
}
