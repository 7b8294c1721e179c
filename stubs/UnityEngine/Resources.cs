// Stand-in for Unity's Resources: any sprite path gives a blank sprite of a fixed size (LoadAll a sheet of a few), any font
// path a font asset, and a prefab path the prefab that the game builds in code (a class of that name with a static Build()).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

		static Sprite Blank(string name) =>
			new Sprite { name = name, rect = new Rect(0, 0, 100, 100), texture = new Texture2D { name = name, width = 100, height = 100 } };

		public static T Load<T>(string path) where T : Object
		{
			if (loaded.TryGetValue((typeof(T), path), out var found)) return (T)found;
			var name = path.Split('/').Last();
			Object asset = null;
			if (typeof(T) == typeof(Sprite)) asset = Blank(name);
			else if (typeof(T) == typeof(TMP_FontAsset)) asset = new TMP_FontAsset { name = name };
			else if (typeof(T) == typeof(GameObject) && Type.GetType(name)?.GetMethod("Build") is var build && build != null)
			{
				var prefab = new GameObject(name) { builder = () => (GameObject)build.Invoke(null, null) };
				GameObject.all.Remove(prefab);
				asset = prefab;
			}
			return (T)(loaded[(typeof(T), path)] = asset);
		}

		public static T[] LoadAll<T>(string path) where T : Object =>
			typeof(T) == typeof(Sprite) ? Enumerable.Range(0, 8).Select(i => (T)(Object)Blank(path.Split('/').Last() + "_" + i)).ToArray() : new T[0];
	}
}
