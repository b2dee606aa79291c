// Stand-in for UnityEngine: puts the static state of the non-core engine parts back to a fresh start on Engine.Reset.
using UnityEngine;

namespace UnityStub
{
	public static class EngineState
	{
#pragma warning disable CA2255
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { Engine.ResetHooks += Reset; }
#pragma warning restore CA2255

		public static void Reset()
		{
			UnityEngine.Random.ResetState();
			Screen.Reset();
			QualitySettings.Reset();
			RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			RenderSettings.fogDensity = 0.01f;
			LightmapSettings.lightmaps = new LightmapData[0];
			RenderTexture.active = null;
			GUI.skin = null;
			GUIUtility.systemCopyBuffer = "";
		}
	}
}
