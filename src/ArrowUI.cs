/*
 * Keeps an arrow pulsing: each finished scale step starts another until Destroy clears isActive.
 */
using UnityEngine;

public partial class ArrowUI : MonoBehaviour {

	public float dir = 1;
	private bool isActive = true;

	void Start()
	{
		doScale();
	}

	public void Destroy()
	{
		Destroy(this.gameObject);
		isActive = false;
	}

	void onScaleDone()
	{
		if (isActive) {
			doScale ();
		}
	}
}
