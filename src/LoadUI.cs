using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The black cover drawn between floors. topRectDuang is the strip at the top of the screen that
/// holds effects shown above the cover (the opened boss chest).
/// </summary>
public class LoadUI : MonoBehaviour
{
	public GameObject mask;
	public GameObject topRectDuang;

	/// <summary>
	/// isIn covers the screen in `time` seconds, otherwise it uncovers it; `callback` runs once the
	/// fade is done. The mask is hidden after uncovering so it stops catching touches.
	/// </summary>
	public void Loading(bool isIn, float time, Action callback)
	{
		mask.SetActive(true);
		// Uncovering a boss floor puts up the chest the boss guards (Main.chestData). BossOver
		// opens it on a win without a core and destroys it, so the next boss floor gets a new one.
		if (!isIn && GlobalGame.isBoss == GlobalGame.BossStatusType.Boss && topRectDuang.transform.FindChild("ChestNormal") == null) {
			GlobalController.main.chestData = GlobalGame.randomChestData();
			GameObject chest = (GameObject)Instantiate(Resources.Load("Prefabs/ChestNormal", typeof(GameObject)));
			chest.name = "ChestNormal";
			chest.transform.SetParent(topRectDuang.transform, false);
		}
		Image img = mask.GetComponent<Image>();
		img.DOColor(isIn ? Color.black : Color.clear, time).OnComplete(() => {
			if (!isIn) {
				mask.SetActive(false);
			}
			if (callback != null) {
				callback();
			}
		});
	}
}
