/*
 * Builds Unity Colors from 0 to 255 integer channels by dividing by 255, with alpha defaulting to
 * opaque 255.
 */
using UnityEngine;

namespace BravaNex
{
	public static class ColorUtilities
	{
		public static Color Create(int r, int g, int b)
		{
			return Create(r, g, b, 255);
		}

		public static Color Create(int r, int g, int b, int a)
		{
			return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
		}
	}
}
