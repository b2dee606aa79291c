// Stand-in for UnityEngine: the engine driver (frame loop, life cycle, scene load, build mode) that the host and tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
	public static class Engine
	{
		public static float FrameStep = 0.02f;
		public static Action<string> Output;
		public static Func<string, bool> SceneSetup;
		public static List<string> SceneNames = new List<string>();
		public static event Action FrameStart;
		public static event Action ResetHooks;
		public static bool QuitRequested;
		public static string DataPath;
		public static List<string> GuiLines = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<GameObject> assets = new List<GameObject>();
		internal static bool building;
		internal static double time, realtime, levelLoadTime, fixedAccum;
		internal static int frame;
		internal static bool inFixed;
		internal static float timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static string pendingLevel;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double at;
			internal float repeat;
		}

		public static void Print(string line)
		{
			if (Output != null) Output(line);
			else Console.WriteLine(line);
		}

		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects) Kill(go);
			foreach (GameObject go in assets) Kill(go);
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			doomed.Clear();
			prefabs.Clear();
			assets.Clear();
			Scheduler.running.Clear();
			building = false;
			time = realtime = levelLoadTime = fixedAccum = 0;
			frame = 0;
			inFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			pendingLevel = null;
			loadedLevel = -1;
			loadedLevelName = "";
			QuitRequested = false;
			GuiLines.Clear();
			Input.Clear();
			DataPath = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR") ??
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "ostrich-game");
			Directory.CreateDirectory(DataPath);
			ResetHooks?.Invoke();
			PlayerPrefs.Load();
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.comps) c.destroyed = true;
			foreach (Transform t in go.transform.children) Kill(t.owner);
		}

		public static bool Building { get { return building; } }
		public static void BeginBuild() { building = true; }
		public static void EndBuild()
		{
			building = false;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Object.Alive(mb) && !mb.awoken && mb.owner.activeInHierarchy) Awaken(mb);
		}

		public static GameObject MakePrefab(GameObject go)
		{
			if (go.transform.parentTr != null)
			{
				go.transform.parentTr.children.Remove(go.transform);
				go.transform.parentTr = null;
			}
			MarkAsset(go);
			assets.Add(go);
			return go;
		}
		static void MarkAsset(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (Component c in go.comps)
				if (c is MonoBehaviour mb) behaviours.Remove(mb);
			foreach (Transform t in go.transform.children) MarkAsset(t.owner);
		}
		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }
		public static GameObject GetPrefab(string name)
		{
			return name != null && prefabs.TryGetValue(name, out GameObject go) && Object.Alive(go) ? go : null;
		}

		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static IEnumerable<KeyValuePair<string, object>> Prefs() { return new List<KeyValuePair<string, object>>(PlayerPrefs.values); }

		public static IEnumerable<GameObject> AllObjects() { return objects.FindAll(go => !go.destroyed); }

		public static void LoadScene(string name)
		{
			pendingLevel = null;
			// With no scene names listed, any name is accepted and loaded, whereas Unity refuses a
			// level that is not in the build settings.
			if (SceneNames.Count > 0 && !SceneNames.Contains(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentTr == null && !go.keep) DestroyNow(go);
			doomed.RemoveAll(d => !Object.Alive(d.obj));
			loadedLevel = SceneNames.IndexOf(name);
			loadedLevelName = name;
			levelLoadTime = time;
			LightmapSettings.lightmaps = new LightmapData[0]; // a scene brings its own lightmaps, or none
			BeginBuild();
			bool known;
			try { known = SceneSetup != null && SceneSetup(name); }
			finally { EndBuild(); }
			if (!known) Debug.LogWarning("No set-up for scene '" + name + "'");
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Object.Alive(mb) || !mb.awoken || !mb.owner.activeInHierarchy) continue;
				MethodInfo m = Lifecycle.Get(mb.GetType(), Lifecycle.OnLevelWasLoaded);
				if (m == null) continue;
				try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { loadedLevel } : null, null); }
				catch (Exception e) { LogException(e); }
			}
		}

		// The application quits, once: OnApplicationQuit to the live objects, as Unity sends it.
		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			Broadcast(Lifecycle.OnApplicationQuit, false);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		static void Frame()
		{
			frame++;
			// Every frame lasts exactly FrameStep seconds scaled by timeScale, and the unscaled
			// clock advances by FrameStep, unlike Unity, whose frame times follow the real clock.
			double dt = (double)FrameStep * timeScale;
			time += dt;
			realtime += FrameStep;
			Input.Roll();
			FrameStart?.Invoke();
			for (int pass = 0; pass < 10 && RunStarts(); pass++) { }
			fixedAccum += dt;
			// At most ten fixed steps run in one frame, and any backlog larger than one step is
			// then dropped; Unity limits this catch-up by its maximum allowed timestep instead.
			for (int n = 0; n < 10 && fixedDeltaTime > 0 && fixedAccum >= fixedDeltaTime - 1e-7; n++)
			{
				fixedAccum -= fixedDeltaTime;
				inFixed = true;
				try
				{
					Broadcast(Lifecycle.FixedUpdate, true);
					Scheduler.Run(Scheduler.Fixed);
				}
				finally { inFixed = false; }
			}
			if (fixedAccum > fixedDeltaTime) fixedAccum = 0;
			Broadcast(Lifecycle.Update, true);
			Scheduler.Run(Scheduler.Update);
			RunInvokes();
			Broadcast(Lifecycle.LateUpdate, true);
			GuiLines.Clear();
			// OnGUI runs once per frame here, whereas Unity calls it several times per frame, once
			// for layout and once for each GUI event, including repaint.
			Broadcast(Lifecycle.OnGUI, false);
			Scheduler.Run(Scheduler.EndOfFrame);
			for (int pass = 0; pass < 10; pass++)
			{
				var due = doomed.FindAll(d => d.at <= time + 1e-7);
				if (due.Count == 0) break;
				doomed.RemoveAll(d => d.at <= time + 1e-7);
				foreach (var d in due) if (Object.Alive(d.obj)) DestroyNow(d.obj);
			}
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		static bool RunStarts()
		{
			bool any = false;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!Object.Alive(mb) || !mb.awoken || mb.started || !mb.enabled || !mb.owner.activeInHierarchy) continue;
				mb.started = true;
				any = true;
				MethodInfo m = Lifecycle.Get(mb.GetType(), Lifecycle.Start);
				if (m == null) continue;
				try
				{
					if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e) Scheduler.Start(mb, e, null);
				}
				catch (Exception e) { LogException(e); }
			}
			return any;
		}

		static void Broadcast(int which, bool needStarted)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				MethodInfo m = Lifecycle.Get(mb.GetType(), which);
				if (m == null || !Object.Alive(mb) || !mb.awoken || (needStarted && !mb.started) || !mb.enabled || !mb.owner.activeInHierarchy) continue;
				Call(mb, m);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
				if (time < inv.at - 1e-7) continue;
				if (inv.repeat < 0) invokes.Remove(inv);
				else inv.at = inv.repeat > 0 ? inv.at + inv.repeat : time + 1e-6;
				MethodInfo m = Array.Find(Messages.Methods(inv.owner.GetType(), inv.method), x => x.GetParameters().Length == 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.owner, m);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, repeat = repeat });
		}

		static void Call(MonoBehaviour mb, MethodInfo m)
		{
			try { m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Print("Error: " + e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
		}

		internal static void AddObject(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.owner.asset) return;
			behaviours.Add(mb);
			if (!building && c.owner.activeInHierarchy) Awaken(mb);
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			MethodInfo m = Lifecycle.Get(mb.GetType(), Lifecycle.Awake);
			if (m != null) Call(mb, m);
			if (Object.Alive(mb) && mb.enabled && !mb.live && mb.owner.activeInHierarchy) SetLive(mb, true);
		}

		static void SetLive(MonoBehaviour mb, bool on)
		{
			mb.live = on;
			MethodInfo m = Lifecycle.Get(mb.GetType(), on ? Lifecycle.OnEnable : Lifecycle.OnDisable);
			if (m != null) Call(mb, m);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (building || !mb.awoken || mb.owner == null || mb.owner.asset || !mb.owner.activeInHierarchy) return;
			if (mb.enabled != mb.live) SetLive(mb, mb.enabled);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool was)
		{
			if (building || go.asset) return;
			Activate(go, was, go.activeInHierarchy);
		}

		static void Activate(GameObject go, bool was, bool now)
		{
			if (was == now) return;
			foreach (Component c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || !Object.Alive(mb) || go.activeInHierarchy != now) continue;
				if (now)
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled && !mb.live) SetLive(mb, true);
				}
				else
				{
					if (mb.live) SetLive(mb, false);
					Scheduler.Stop(mb, null);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
				Activate(t.owner, was && t.owner.selfActive, now && t.owner.selfActive);
		}

		internal static void QueueDestroy(Object obj, float t) { doomed.Add((obj, time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				// Destroying a prefab asset is silently ignored here, whereas Unity refuses it
				// with an error about destroying assets.
				if (go.asset) return;
				var all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour mb && mb.live && Object.Alive(mb)) SetLive(mb, false);
				foreach (GameObject g in all)
					foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && Object.Alive(mb)) CallDestroy(mb);
				if (go.transform.parentTr != null) go.transform.parentTr.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					objects.Remove(g);
					foreach (Component c in g.comps) Forget(c);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c.owner != null && c.owner.asset) return;
				if (c is MonoBehaviour mb)
				{
					if (mb.live) SetLive(mb, false);
					if (mb.awoken) CallDestroy(mb);
				}
				c.owner?.comps.Remove(c);
				Forget(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}

		static void CallDestroy(MonoBehaviour mb)
		{
			MethodInfo m = Lifecycle.Get(mb.GetType(), Lifecycle.OnDestroy);
			mb.awoken = false;
			if (m != null) Call(mb, m);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Remove(mb);
			Scheduler.Stop(mb, null);
			invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
		}

		static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.children) Subtree(t.owner, list);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.comps.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	internal static class Lifecycle
	{
		internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, FixedUpdate = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7, OnGUI = 8, OnLevelWasLoaded = 9, OnApplicationQuit = 10;
		static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "FixedUpdate", "LateUpdate", "OnDisable", "OnDestroy", "OnGUI", "OnLevelWasLoaded", "OnApplicationQuit" };
		static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();

		internal static MethodInfo Get(Type type, int which)
		{
			if (!cache.TryGetValue(type, out MethodInfo[] found))
			{
				found = new MethodInfo[names.Length];
				for (int i = 0; i < names.Length; i++)
					foreach (MethodInfo m in Messages.Methods(type, names[i]))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0 || (i == OnLevelWasLoaded && ps.Length == 1 && ps[0].ParameterType == typeof(int))) { found[i] = m; break; }
					}
				cache[type] = found;
			}
			return found[which];
		}
	}
}
