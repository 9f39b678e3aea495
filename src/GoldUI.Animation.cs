using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public partial class GoldUI
{
	/// <summary>
	/// Punches the gold icon; a punch already running is not restarted.
	/// </summary>
	public void ShakeGold()
	{
		if (goldTweener)
		{
			return;
		}
		goldTweener = true;
		goldIcon.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f).OnComplete(OnGoldComplete);
	}

	public void ShakeDiamond()
	{
		if (diamondTweener)
		{
			return;
		}
		diamondTweener = true;
		diamondIcon.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f).OnComplete(OnDiamondComplete);
	}

	/// <summary>
	/// Flies an icon from where it is to the gold icon (isGold) or the diamond icon, then removes
	/// it and shakes the target. The amount is already booked, so it is only passed on to the
	/// shake.
	/// </summary>
	public void buildIconAnimation(GameObject g, bool isGold, ValuePower count)
	{
		buildIconAnimation(g, isGold, count, null, null);
	}

	/// <summary>
	/// As above, then calls `callback` and removes `removeObject` too (the object the icon came
	/// out of).
	/// </summary>
	public void buildIconAnimation(GameObject g, bool isGold, int count, Action<bool> callback, GameObject removeObject)
	{
		buildIconAnimation(g, isGold, new ValuePower(count), callback, removeObject);
	}

	void buildIconAnimation(GameObject g, bool isGold, ValuePower count, Action<bool> callback, GameObject removeObject)
	{
		RectTransform rt = g.GetComponent<RectTransform>();
		GameObject target = isGold ? goldIcon : diamondIcon;
		Vector3 delta = GlobalStatic.positionBase(target.GetComponent<RectTransform>()) - GlobalStatic.positionBase(rt);
		rt.DOAnchorPos(rt.anchoredPosition + new Vector2(delta.x, delta.y), 0.6f).SetEase(Ease.InBack).OnComplete(() => {
			if (GlobalConfig.usePool && removeObject == null)
			{
				GlobalPool.objectDespawn(g);
			}
			else
			{
				Destroy(g);
			}
			if (isGold)
			{
				UpdateCoin(count);
			}
			else
			{
				UpdateDiamond((int)count.value);
			}
			if (callback != null)
			{
				callback(false);
			}
			if (removeObject != null)
			{
				Destroy(removeObject);
			}
		});
	}
}
