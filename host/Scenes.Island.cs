using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Island(int id)
        {
            Common("MainCamera");
        }
    }
}
