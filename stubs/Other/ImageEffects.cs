// Stand-in for Unity's Standard Assets image effects and SE Natural Bloom: camera effects that keep their state and draw nothing.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}

public class ColorCorrectionLut : PostEffectsBase
{
	public Texture2D lutTexture;
	public string basedOnTempTex = "";

	public void Convert(Texture2D temp2DTex, string path)
	{
		lutTexture = temp2DTex;
		basedOnTempTex = path;
	}
}

public class ColorCorrectionCurves : PostEffectsBase
{
}

public class ContrastEnhance : PostEffectsBase
{
}

public class AntialiasingAsPostEffect : PostEffectsBase
{
}

public class SENaturalBloomAndDirtyLens : MonoBehaviour
{
	public float bloomIntensity = 0.05f;
}
