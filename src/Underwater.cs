using UnityEngine;

public class Underwater : MonoBehaviour {

	private GameObject water;
	private GameObject sun;
	private bool isUnderwater = false;
	private Color normalColor;
	private Color underwaterColor;

	private SENaturalBloomAndDirtyLens bloom;
	private int bloomenabled;
	
	// Use this for initialization
	void Start () 
	{
		normalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		underwaterColor = new Color(0.22f, 1f, 0.77f, 0.5f);

		water = GameObject.Find("Water");
		sun = GameObject.Find("Sun");

		bloom = GetComponent<SENaturalBloomAndDirtyLens>();
		// Read once at start. Bloom intensity is changed only when UseBloom is 1, which matches
		// CameraSettings turning the bloom component off at 0.
		bloomenabled = PlayerPrefs.GetInt("UseBloom", 1);
	}
	
	// Update is called once per frame
	void Update () 
    {
		// Compares the below-surface test with the stored state. For example, a camera at y 10.2
		// with the water at 10 counts as underwater. Because isUnderwater starts false, a camera
		// that starts above water keeps the scene's own fog until its first dive.
		if (transform.position.y  < (water.transform.position.y + 0.3f) != isUnderwater)
		{
			isUnderwater = transform.position.y < (water.transform.position.y + 0.3f);
			
			if(isUnderwater)
			{
				SetUnderwater();
			}
			if(!isUnderwater)
			{
				SetNormal();
			}
		}
	}
	
	void SetNormal()
	{
		RenderSettings.fogColor = normalColor;
        RenderSettings.fogDensity = 0.02f;
        sun.SetActive(true);

        if (bloomenabled == 1)
            bloom.bloomIntensity = 0.02f;
	}
	
	void SetUnderwater()
	{
		RenderSettings.fogColor = underwaterColor;
        RenderSettings.fogDensity = 0.08f;
		sun.SetActive(false);

        if (bloomenabled == 1)
            bloom.bloomIntensity = 0.3f;
	}
}
