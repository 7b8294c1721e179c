/*
 * Copies a Unity Color's RGB channels with a given alpha.
 */
using UnityEngine;

namespace BravaNex
{
	public static class ColorExtensions
	{
		public static Color WithAlpha(this Color color, float a)
		{
			return new Color(color.r, color.g, color.b, a);
		}
	}
}
