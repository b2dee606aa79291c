/*
 * Runs one typed command line: the first word chooses an action on the engine, the NGUI or Photon
 * hosts, or a report printed through Engine.Print. After every command, each label whose text
 * changed is printed once and the list is cleared. Run returns false to end the input loop, either
 * on quit or when the engine has requested quit. Objects are looked up by name or path, and
 * inactive ones are found too.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityStub;

namespace Host
{
    // The host's typed commands (README.md lists them).
    public static class Commands
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool Run(string line)
        {
            // Splits into at most three parts, so the third keeps its inner spaces: "type Input
            // hello world" gives a = "Input" and rest = "hello world".
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and # comments do nothing and keep the loop going.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            string a = w.Length > 1 ? w[1] : null, rest = w.Length > 2 ? w[2] : "";
            switch (w[0])
            {
                case "quit": Engine.Quit(); return false;
                case "frames": Engine.Step(int.Parse(a)); break;
                // Seconds are parsed with a dot as the decimal separator and rounded up to whole
                // frames, so any positive wait steps at least one frame.
                case "wait": Engine.Step((int)Math.Ceiling(float.Parse(a, Inv) / Engine.FrameStep)); break;
                case "load": Engine.LoadScene(a); break;
                case "click":
                    GameObject clicked = Obj(a);
                    NGUIHost.Click(clicked);
                    // Also sends the plain mouse message so scripts outside NGUI react;
                    // DontRequireReceiver avoids an error when nothing handles it.
                    clicked.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                    break;
                case "hover": NGUIHost.Hover(Obj(a), true); break;
                case "type": NGUIHost.Type(Obj(a), rest); break;
                case "submit": NGUIHost.Submit(Obj(a)); break;
                case "set": NGUIHost.Set(Obj(a), rest); break;
                // The key is down for exactly one stepped frame, then released.
                case "key": Engine.SetKey(Key(a), true); Engine.Step(1); Engine.SetKey(Key(a), false); break;
                case "hold": Engine.SetKey(Key(a), true); break;
                case "release": Engine.SetKey(Key(a), false); break;
                case "axis":
                    // Axis names may contain spaces, so only the last word is the value: "axis
                    // Mouse X 0.5" sets "Mouse X" to 0.5.
                    int cut = (a + " " + rest).LastIndexOf(' ');
                    string axis = (a + " " + rest).Substring(0, cut);
                    Engine.SetAxis(axis, float.Parse((a + " " + rest).Substring(cut + 1), Inv));
                    break;
                case "touch": Trigger(a, rest, "OnTriggerEnter"); break;
                case "leave": Trigger(a, rest, "OnTriggerExit"); break;
                case "stay": Trigger(a, rest, "OnTriggerStay"); break;
                case "clip": GUIUtility.systemCopyBuffer = (a + " " + rest).Trim(); break;
                case "show": Say(Show(Obj(a))); break;
                case "find":
                    foreach (GameObject go in Engine.AllObjects())
                        if (PathOf(go).IndexOf(a ?? "", StringComparison.OrdinalIgnoreCase) >= 0) Say(PathOf(go) + (go.activeInHierarchy ? "" : " (inactive)"));
                    break;
                case "prefs": foreach (var kv in Engine.Prefs()) Say(kv.Key + " = " + kv.Value); break;
                case "stats": Say(Steamworks.SteamStandIn.Describe()); break;
                case "gui": foreach (string l in Engine.GuiLines) Say(l.Replace("\n", " | ")); break;
                case "peer": Peer(a, rest); break;
                default: Say("unknown command: " + w[0]); break;
            }
            // Null entries are skipped so labels destroyed by the command print nothing.
            foreach (UILabel label in Game.ChangedLabels)
                if (label != null) Say("[label " + label.name + "] " + label.text);
            Game.ChangedLabels.Clear();
            // Catches a quit requested by game code during the command, not only the quit command.
            return !Engine.QuitRequested;
        }

        // As in Unity, no trigger fires with an inactive object (SendMessage skips an inactive OBJECT).
        static void Trigger(string obj, string other, string message)
        {
            GameObject o = Obj(other);
            // The other object's collider is passed as the message argument, the way Unity hands a
            // trigger callback its Collider.
            if (o.activeInHierarchy) Obj(obj).SendMessage(message, o.collider, SendMessageOptions.DontRequireReceiver);
        }

        static void Peer(string verb, string rest)
        {
            string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (verb == "join") PhotonHost.Join(p[0], PhotonHost.Props(p.Skip(1).ToArray()));
            else if (verb == "rpc") PhotonHost.Rpc(p[0], p.Skip(1).ToArray());
            else if (verb == "leave") PhotonHost.Leave();
            else if (verb == "drop") PhotonHost.Drop();
            else Say("peer join NAME [KEY=VALUE...] | peer rpc METHOD ARGS | peer leave | peer drop");
        }

        static void Say(string s) { Engine.Print(s); }

        /// <summary>
        /// Case-insensitive, so "space" and "Space" both give KeyCode.Space.
        /// </summary>
        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

        // A name or a path as GameObject.Find takes it; inactive objects are found too, so that `show` sees them.
        public static GameObject Obj(string name)
        {
            GameObject go = GameObject.Find(name);
            // The fallback scans all objects, including inactive ones, and the first match wins. A
            // match is an exact name, a path ending in "/" plus the name, or the full path.
            if (go == null) go = Engine.AllObjects().FirstOrDefault(o => o.name == name || PathOf(o).EndsWith("/" + name) || PathOf(o) == name);
            if (go == null) throw new ArgumentException("no object " + name);
            return go;
        }

        static string PathOf(GameObject go)
        {
            // Builds the path recursively from the root down, for example "UI
            // Root/HUD/LabelScore".
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        static string Show(GameObject go)
        {
            var sb = new StringBuilder(PathOf(go));
            sb.Append(go.activeInHierarchy ? " active" : " inactive").Append(" at ").Append(go.transform.position);
            // Lists the type names of every component on the object, in the order GetComponents
            // returns them.
            sb.Append(" [").Append(string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name))).Append("]");
            AudioSource au = go.GetComponent<AudioSource>();
            if (au != null) sb.Append(" audio ").Append(au.clip != null ? au.clip.name : "none").Append(au.isPlaying ? " playing" : " stopped").Append(au.lastOneShot != null ? ", one-shot " + au.lastOneShot.name : "");
            string state = NGUIHost.Describe(go);
            // NGUI state is appended only when the host describes something.
            if (!string.IsNullOrEmpty(state)) sb.Append(' ').Append(state);
            return sb.ToString();
        }
    }
}
