// Stand-in for NGUI 2.x: the NGUITools helpers the scripts call.
using UnityEngine;
using UnityStub;

public static class NGUITools
{
	// The stand-in camera has no culling mask: the camera for a layer is an active one on that layer.
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (GameObject go in Engine.AllObjects())
		{
			if (go.layer != layer || !go.activeInHierarchy) continue;
			Camera cam = go.GetComponent<Camera>();
			if (cam != null && cam.enabled) return cam;
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
