// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready; showing one prints it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public class MetaData
	{
		public readonly string category;
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public MetaData(string category) { this.category = category; }
		public void Set(string key, object value) => values[key] = value;
	}

	public static class Advertisement
	{
		/// <summary>
		/// Always true here, unlike Unity Ads, which reports whether the placement has loaded.
		/// </summary>
		public static bool IsReady(string placementId) => true;
		public static void Show(string placementId) => Console.WriteLine("Ad shown: " + placementId);
		public static void SetMetaData(MetaData metaData)
		{
			foreach (var entry in metaData.values) Console.Error.WriteLine("Ads " + metaData.category + "." + entry.Key + " = " + entry.Value);
		}
	}
}
