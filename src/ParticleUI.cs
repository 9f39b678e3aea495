using UnityEngine;

/// <summary>
/// Plays particle prefabs inside the UI. Each effect removes itself through HDParticle once its
/// particles are gone.
/// </summary>
public class ParticleUI : MonoBehaviour
{
	public GameObject Build(string key, Transform parent)
	{
		GameObject g = Instantiate(GlobalResources.resourceForKey(key) as GameObject);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = Vector3.zero;
		if (g.GetComponent<HDParticle>() == null) {
			g.AddComponent<HDParticle>();
		}
		return g;
	}
}
