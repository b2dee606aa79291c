using UnityEngine;

namespace Host
{
    // Photos on an island: the photo camera and its dialog (PhotoCamera, Scenes.Nest.cs) and scenery to photograph.
    // Screenshot matches trophies by a word in the object's name ("palm", "rock", "boat"...), over colliders that
    // are not on the Ignore Raycast layer (pickups made by Trigger() are, so photos do not see them).
    public static partial class Scenes
    {
        // Name, place and box size (standing on the ground): a funny palm and an ancient rock side by side ahead of
        // the start, a wrecked boat on the shore.
        static readonly (string name, Vector3 at, Vector3 size)[] PhotoScenery =
        {
            ("PalmTreeFunny", new Vector3(-1.5f, 0f, 12f), new Vector3(1f, 5f, 1f)),
            ("RockAncient", new Vector3(1.5f, 0f, 12f), new Vector3(2f, 1.5f, 2f)),
            ("BoatWrecked", new Vector3(40f, 0f, -20f), new Vector3(2f, 1f, 5f)),
        };

        static void IslandPhotos()
        {
            PhotoCamera(GameObject.Find("MainCamera"));
            foreach (var s in PhotoScenery)
            {
                var box = Add<BoxCollider>(s.name);
                box.transform.position = s.at;
                box.center = new Vector3(0f, s.size.y / 2f, 0f);
                box.size = s.size;
            }
        }
    }
}
