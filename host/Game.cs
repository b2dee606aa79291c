using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityStub;

namespace Host
{
    // Joins the stand-ins to the engine's frame loop and starts the game in its first scene.
    public static class Game
    {
        static bool wired;

        public static void Boot(string dataPath)
        {
            if (!wired)
            {
                wired = true;
                Engine.ResetHooks += InControl.InputManager.Reset;
                Engine.ResetHooks += PhotonHost.Reset;
                Engine.ResetHooks += PathologicalGames.PoolManager.Reset;
                Engine.ResetHooks += Steamworks.SteamStandIn.Reset;
                Engine.ResetHooks += NGUIHost.Reset;
                Engine.ResetHooks += ResetScripts;
                Engine.FrameStart += InControl.InputManager.Update;
                Engine.FrameStart += PhotonHost.Dispatch;
                Engine.FrameStart += SayLevel;
                NGUIHost.LabelChanged = label => { if (!Engine.Building && !ChangedLabels.Contains(label)) ChangedLabels.Add(label); };
            }
            Engine.SceneNames = Scenes.Names;
            Engine.SceneSetup = Scenes.Setup;
            Engine.Reset(dataPath);
            level = null;
            ChangedLabels.Clear();
            InControl.InputManager.Setup();
            Engine.LoadScene("MainMenu");
        }

        // Labels whose text changed since the last command; the host prints their last text once.
        public static readonly List<UILabel> ChangedLabels = new List<UILabel>();

        static string level;

        // Prints each level as it loads, whoever loaded it.
        static void SayLevel()
        {
            if (UnityEngine.Application.loadedLevelName == level) return;
            level = UnityEngine.Application.loadedLevelName;
            Engine.Print("level " + level);
        }

        static Dictionary<FieldInfo, object> initial;

        // A fresh start of the game's process: the scripts' static fields back to their first values.
        static void ResetScripts()
        {
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (Type t in typeof(GameManagerGlobal).Assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initial[f] = Copy(f.GetValue(null));
                }
            }
            foreach (var kv in initial) Restore(kv.Key, kv.Value);
            MessengerInternal.eventTable.Clear();
        }

        // A list or table is refilled in place, so fields that share one (Messenger's event table) still share it.
        static void Restore(FieldInfo f, object value)
        {
            IDictionary d = f.GetValue(null) as IDictionary;
            IList l = f.GetValue(null) as IList;
            if (d != null && value is IDictionary)
            {
                d.Clear();
                foreach (DictionaryEntry e in (IDictionary)value) d[e.Key] = e.Value;
            }
            else if (l != null && !l.IsFixedSize && value is IList)
            {
                l.Clear();
                foreach (object o in (IList)value) l.Add(o);
            }
            else f.SetValue(null, Copy(value));
        }

        static object Copy(object value)
        {
            if (value is Array) return ((Array)value).Clone();
            return value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
        }
    }
}
