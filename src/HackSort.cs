using UnityEngine;

public class HackSort : MonoBehaviour
{
	public string sortLayerName;

	void Awake()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Reapplied every frame; needs a ParticleSystem on this object.
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortLayerName;
	}
}
