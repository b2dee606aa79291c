// Stand-in for Steamworks.NET: the signed-in user's service state, kept in steam.json beside PlayerPrefs, and its driver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Steamworks
{
	public static class SteamStandIn
	{
		public const uint AppId = 337270;

		public static string LastOverlay;

		internal static readonly List<Action> Clearers = new List<Action>();
		internal static StoreData Data;
		internal static UserData Current;
		internal static ulong User;
		internal static string Persona;
		internal static readonly Dictionary<ulong, string> Friends = new Dictionary<ulong, string>();

		static bool initialized;
		static List<Action> pending = new List<Action>();
		static ulong nextCall;

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		internal static string DataPath { get { return UnityStub.Engine.DataPath ?? Directory.GetCurrentDirectory(); } }
		static string FilePath { get { return Path.Combine(DataPath, "steam.json"); } }

		public static void Reset()
		{
			initialized = false;
			Data = null;
			Current = null;
			Friends.Clear();
			pending.Clear();
			foreach (Action clear in Clearers) clear();
			LastOverlay = null;
			SteamUserStats.ResetDownloads();
			SteamUtils.ResetImages();
			SteamUGC.ResetUpdates();
		}

		public static string Describe()
		{
			Load();
			StringBuilder sb = new StringBuilder();
			string persona = Persona ?? SettingPersona();
			sb.Append("Steam user ").Append(persona).Append(" (").Append(IdFor(persona)).Append(")");
			if (!initialized) sb.Append(", not running");
			UserData u = Current;
			if (u == null) Data.Users.TryGetValue(IdFor(persona).ToString(), out u);
			if (u == null) u = new UserData();
			sb.Append("\nstats: ").Append(string.Join(" ", u.Ints.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)));
			sb.Append("\nachievements (").Append(u.Achievements.Count).Append("): ");
			sb.Append(string.Join(" ", u.Achievements.Keys.OrderBy(k => k, StringComparer.Ordinal)));
			return sb.ToString();
		}

		internal static bool Init()
		{
			if (initialized) return true;
			Load();
			Persona = SettingPersona();
			User = IdFor(Persona);
			Friends.Clear();
			string friends = Environment.GetEnvironmentVariable("STEAM_FRIENDS");
			if (!string.IsNullOrEmpty(friends))
			{
				foreach (string f in friends.Split(','))
				{
					string name = f.Trim();
					if (name.Length > 0 && name != Persona) Friends[IdFor(name)] = name;
				}
			}
			StoredUser(User).Name = Persona;
			Save();
			initialized = true;
			return true;
		}

		internal static void Shutdown()
		{
			initialized = false;
			Current = null;
			pending.Clear();
			foreach (Action clear in Clearers) clear();
		}

		internal static void RunCallbacks()
		{
			if (!initialized) return;
			List<Action> now = pending;
			pending = new List<Action>();
			foreach (Action a in now) a();
		}

		internal static void Need()
		{
			if (!initialized) throw new InvalidOperationException("Steamworks is not initialized.");
		}

		internal static void Queue(Action a) { pending.Add(a); }
		internal static ulong NextCall() { return ++nextCall; }

		internal static void Print(string line) { UnityStub.Engine.Print(line); }

		internal static UserData StoredUser(ulong id)
		{
			UserData u;
			if (!Data.Users.TryGetValue(id.ToString(), out u))
			{
				u = new UserData();
				Data.Users[id.ToString()] = u;
			}
			return u;
		}

		internal static string NameOf(ulong id)
		{
			string name;
			if (Friends.TryGetValue(id, out name)) return name;
			UserData u;
			if (Data.Users.TryGetValue(id.ToString(), out u) && u.Name != null) return u.Name;
			return "[unknown]";
		}

		internal static ulong IdFor(string name)
		{
			uint h = 2166136261;
			foreach (char c in name.ToLowerInvariant())
			{
				h ^= c;
				h *= 16777619;
			}
			return 76561197960265728UL + h;
		}

		internal static void Save()
		{
			Directory.CreateDirectory(DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, json));
		}

		internal static T Clone<T>(T value)
		{
			return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, json), json);
		}

		static void Load()
		{
			if (Data != null) return;
			Data = File.Exists(FilePath) ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(FilePath), json) : new StoreData();
		}

		static string SettingPersona()
		{
			string p = Environment.GetEnvironmentVariable("STEAM_PERSONA");
			return string.IsNullOrEmpty(p) ? "Player" : p;
		}
	}

	internal class StoreData
	{
		public ulong NextItem;
		public ulong NextBoard;
		public uint Screenshots;
		public Dictionary<string, UserData> Users = new Dictionary<string, UserData>();
		public Dictionary<string, BoardData> Boards = new Dictionary<string, BoardData>();
		public List<ItemData> Items = new List<ItemData>();
	}

	internal class UserData
	{
		public string Name;
		public Dictionary<string, int> Ints = new Dictionary<string, int>();
		public Dictionary<string, long> Achievements = new Dictionary<string, long>();
	}

	internal class BoardData
	{
		public ulong Id;
		public int Sort;
		public List<EntryData> Entries = new List<EntryData>();
	}

	internal class EntryData
	{
		public ulong User;
		public int Score;
		public int[] Details = new int[0];
		public long Time;
	}

	internal class ItemData
	{
		public ulong Id;
		public ulong Owner;
		public string Title;
		public string Description;
		public int Visibility;
		public List<string> Tags = new List<string>();
		public string Folder;
		public string Preview;
		public uint Updated;
		public ulong Size;
	}
}
