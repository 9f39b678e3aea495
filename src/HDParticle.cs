using UnityEngine;

public class HDParticle : MonoBehaviour {
	public bool audoDestory = true;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Needs a ParticleSystem on the same object. The object is destroyed once no particles
		// remain alive.
		if(audoDestory && !GetComponent<ParticleSystem>().IsAlive()){
			Destroy(this.gameObject);
		}
	}
}
