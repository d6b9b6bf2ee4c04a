// Stand-in for the Unity engine: PlayerPrefs, saved settings. Values stay in memory until Save
// writes them to a file (EngineHost.PlayerPrefsPath), which is read when prefs are first used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// The file's content: ints and strings by key.
		class Saved
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Saved values;

		static Saved Values
		{
			get
			{
				if(values == null)
				{
					values = File.Exists(EngineHost.PlayerPrefsPath) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(EngineHost.PlayerPrefsPath)) : new Saved();
				}
				return values;
			}
		}

		// Forgets what is in memory (not the file).
		internal static void Drop()
		{
			values = null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values.strings.Remove(key);
			Values.ints[key] = value;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values.ints.Remove(key);
			Values.strings[key] = value;
		}

		public static void DeleteKey(string key)
		{
			Values.ints.Remove(key);
			Values.strings.Remove(key);
		}

		public static void Save()
		{
			File.WriteAllText(EngineHost.PlayerPrefsPath, JsonSerializer.Serialize(Values));
		}
	}
}
