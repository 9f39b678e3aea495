using UnityEngine;

/// <summary>
/// Plays particle prefabs inside the UI. Each effect removes itself through HDParticle once its
/// particles are gone.
/// </summary>
public class ParticleUI : MonoBehaviour
{
	public GameObject Build(string key, Transform parent)
	{
		// The UI particles are not among GlobalResources' preloaded assets; they load by path.
		GameObject g = Instantiate(Resources.Load(key, typeof(GameObject)) as GameObject);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = Vector3.zero;
		if (g.GetComponent<HDParticle>() == null) {
			g.AddComponent<HDParticle>();
		}
		return g;
	}
}
