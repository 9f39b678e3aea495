using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BannerUI : MonoBehaviour {
	public GameObject content;
	public GameObject text;

	private Sequence s;

	void Start () {
	}

	public void RefreshSequence()
	{
		if (s != null) {
			// The sequence is completed before it is dropped, so the banner ends in its final
			// state instead of partway through.
			s.Kill (true);
			s = null;
		}
	}
	public void BuildText(string str)
	{
		text.GetComponent<Text> ().text = str;
	}

	void doText()
	{
		text.GetComponent<Text> ().DOColor (Color.clear,0.2f).SetEase (Ease.InExpo);
	}

	void doDeactive()
	{
		this.gameObject.SetActive (false);
		// Clears the handle so RefreshSequence does not kill a sequence that has already finished.
		s = null;
	}
}
