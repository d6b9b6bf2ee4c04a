// Stand-in for the Unity engine: Resources and TextAsset. Load gives what the host registered
// under the path, else a TextAsset from the "Resources" folder beside the program (.txt, .xml).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}

		public string text { get; private set; }

		internal override Object Copy()
		{
			return new TextAsset(name + "(Clone)", text);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// Null when there is nothing of that type under the path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj;
			if(registered.TryGetValue(path, out obj))
			{
				return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
			}
			if(!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				return null;
			}
			foreach(string extension in new string[] { ".txt", ".xml" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if(File.Exists(file))
				{
					return new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
				}
			}
			return null;
		}

		// Nothing is held that could be freed.
		public static void UnloadUnusedAssets()
		{
		}
	}
}
