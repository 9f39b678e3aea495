using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public partial class DifficultyUI
{
	/// <summary>
	/// Keeps the glow on the floor of the player's current difficulty (the last floor for Endless
	/// and beyond) and keeps it pulsing.
	/// </summary>
	void UpdateEffect()
	{
		int index = Mathf.Min(GlobalData.user.Difficulty, difficultyList.Count - 1);
		if (!effectInit)
		{
			effectInit = true;
			effectImage.SetActive(true);
			effectImage.transform.SetAsLastSibling();
		}
		effectImage.transform.position = difficultyList[index].transform.position;
		if (EffectTweener == null)
		{
			Image img = effectImage.GetComponent<Image>();
			EffectTweener = img.DOColor(new Color(1f, 1f, 1f, 0.3f), 0.6f).OnComplete(() => {
				img.DOColor(Color.white, 0.6f).OnComplete(OnEffectComplete);
			});
		}
	}
}
