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

	/// <summary>
	/// Shows `str` for a moment, then fades the text and hides the banner.
	/// </summary>
	public void Build(string str)
	{
		RefreshSequence ();
		this.gameObject.SetActive (true);
		BuildText (str);
		text.GetComponent<Text> ().color = Color.white;
		s = DOTween.Sequence ();
		s.AppendInterval (1.5f);
		s.AppendCallback (doText);
		s.AppendInterval (0.2f);
		s.AppendCallback (doDeactive);
	}

	/// <summary>
	/// show keeps the banner up (with `str` when given) until BuildShow(false); `callback` runs
	/// once it has shown for a moment, or once it is hidden.
	/// </summary>
	public void BuildShow(bool show, System.Action callback = null, string str = null)
	{
		RefreshSequence ();
		s = DOTween.Sequence ();
		if (show) {
			this.gameObject.SetActive (true);
			if (str != null) {
				BuildText (str);
			}
			text.GetComponent<Text> ().color = Color.white;
			s.AppendInterval (1.5f);
		} else {
			s.AppendCallback (doText);
			s.AppendInterval (0.2f);
			s.AppendCallback (doDeactive);
		}
		if (callback != null) {
			s.AppendCallback (() => { callback (); });
		}
	}
}
