using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStub;

namespace Host
{
    // What Unity would load from the scene files: the objects the scripts look up, with their
    // components and inspector fields. No geometry and no art: blank placeholders where a field needs one.
    public static partial class Scenes
    {
        public static readonly List<string> Names = new List<string> { "MainMenu", "map", "Nest" };

        static Scenes()
        {
            for (int i = 1; i <= 13; i++) Names.Add("level" + i);
        }

        public static bool Setup(string name)
        {
            switch (name)
            {
                case "MainMenu": MainMenu(); return true;
                case "map": Map(); return true;
                case "Nest": Nest(); return true;
                default:
                    int id;
                    if (!name.StartsWith("level") || !int.TryParse(name.Substring(5), out id) || id < 1 || id > 13) return false;
                    Island(id);
                    return true;
            }
        }

        static GameObject New(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        static T Add<T>(string name, GameObject parent = null) where T : Component
        {
            return New(name, parent).AddComponent<T>();
        }

        // Every scene: the music keeper (under a parent), SteamManager, the camera with its fade,
        // the global HUD, and the MainHelper prefab NetworkHelper builds itself from.
        static void Common(string cameraName)
        {
            var music = Add<MusicManager>("ClientServer", New("Persistent"));
            Add<AudioSource>(music.gameObject);
            music.MenuMusic = new AudioClip("MenuMusic", 120f);
            music.LevelMusic = new AudioClip("LevelMusic", 120f);
            music.AdditionalMusic = new AudioClip("AdditionalMusic", 120f);
            Add<SteamManager>("SteamManager");
            var cam = New(cameraName);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            Add<iTweenCameraFade>(cam);
            Add<HUDText>("HUDTextGlobal");

            if (Engine.GetPrefab("MainHelper") == null)
            {
                var helper = New("MainHelper");
                Add<PhotonView>(helper);
                var net = Add<NetworkHelper>(helper);
                net.playerPrefab = OstrichPrefab("Ostrich");
                net.playerPrefab2 = OstrichPrefab("OstrichSlim");
                Engine.RegisterPrefab("MainHelper", Engine.MakePrefab(helper));
            }
        }
    }
}
