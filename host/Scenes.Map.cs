using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Map()
        {
            Common("Main Camera");
        }
    }
}
