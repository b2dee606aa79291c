/*
 * Keeps one terrain object and its parent alive across scene loads; later copies destroy their own
 * game object. After each load, the terrain and its collider are switched off in Nest and the
 * listed levels. While the terrain is on, the saved lightmaps are restored to scenes that have
 * none.
 */
using UnityEngine;
public class DontDestroy : MonoBehaviour
{

    public static DontDestroy Instance
    {
        get { return instance; }
    }

    private static DontDestroy instance = null;

    private Terrain terrain = null;
    private LightmapData[] currentLightmapData = null;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        instance = this;

        GameObject.DontDestroyOnLoad(this.transform.gameObject);
        // Requires a parent transform, which is kept alive as well.
        GameObject.DontDestroyOnLoad(this.transform.parent.gameObject);

        terrain = GetComponent<Terrain>();
        currentLightmapData = LightmapSettings.lightmaps;
    }

    void OnLevelWasLoaded()
    {
        if (instance == null || instance != this) return;

        terrain.enabled = !(Application.loadedLevelName == "Nest" || 
            Application.loadedLevelName == "level7" || 
            Application.loadedLevelName == "level8" || 
            Application.loadedLevelName == "level9" || 
            Application.loadedLevelName == "level11"
            || Application.loadedLevelName == "level13");
        terrain.collider.enabled = terrain.enabled;

        if (terrain.enabled && currentLightmapData != null && currentLightmapData.Length > 0)
        {
            if (LightmapSettings.lightmaps == null || LightmapSettings.lightmaps.Length < 1)
            {
                // A scene without lightmaps gets the saved set; otherwise the saved set is
                // replaced by the scene's own lightmaps.
                LightmapSettings.lightmaps = currentLightmapData;
            }
            else
            {
                currentLightmapData = LightmapSettings.lightmaps;
            }
        }
    }
}
