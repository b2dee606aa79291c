// Stand-in for UnityEngine: PlayerPrefs, kept in a JSON file in the engine's data path and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(System.StringComparer.Ordinal);

		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string FilePath { get { return Engine.DataPath == null ? null : Path.Combine(Engine.DataPath, FileName); } }

		internal static void Load()
		{
			values.Clear();
			string path = FilePath;
			if (path == null || !File.Exists(path)) return;
			Store s;
			try { s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
			catch (JsonException) { Debug.LogWarning("PlayerPrefs file unreadable: " + path); return; }
			if (s == null) return;
			foreach (var kv in s.ints) values[kv.Key] = kv.Value;
			foreach (var kv in s.floats) values[kv.Key] = kv.Value;
			foreach (var kv in s.strings) values[kv.Key] = kv.Value;
		}

		static void Write()
		{
			string path = FilePath;
			if (path == null) return;
			var s = new Store();
			foreach (var kv in values)
			{
				if (kv.Value is int i) s.ints[kv.Key] = i;
				else if (kv.Value is float f) s.floats[kv.Key] = f;
				else s.strings[kv.Key] = (string)kv.Value;
			}
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllText(path, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		/// <summary>
		/// Each set or delete rewrites the JSON file at once, where Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			values[key] = value;
			Write();
		}
		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteKey(string key) { if (values.Remove(key)) Write(); }
		public static void DeleteAll()
		{
			values.Clear();
			Write();
		}
		public static void Save() { Write(); }
	}
}
