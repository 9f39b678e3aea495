using UnityEngine;
using DG.Tweening;

public partial class GlobalShare
{
	/// <summary>
	/// Opens the platform list (the text-entry panel starts closed) or closes the whole panel.
	/// </summary>
	public void ShowShares(bool show)
	{
		if (show)
		{
			gameObject.SetActive(true);
			facebookMain.SetActive(false);
			main.transform.localScale = Vector3.zero;
			main.transform.DOScale(Vector3.one, 0.2f);
		}
		else
		{
			main.transform.DOScale(Vector3.zero, 0.2f).OnComplete(HideSelf);
		}
	}
}
