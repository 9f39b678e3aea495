using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class EventUI
{
	/// <summary>
	/// How many of this event's kind wait for the player: rescued miners, chests, caves or cores.
	/// </summary>
	int Count()
	{
		switch (type)
		{
			case EventType.Miner:
				return GlobalData.minersNone.Count;
			case EventType.Chest:
				return GlobalData.chestsList.Count;
			case EventType.Cave:
				return GlobalData.user.Event;
			case EventType.Core:
				return GlobalData.user.CoreCount;
		}
		return 0;
	}

	/// <summary>
	/// Shows the button with its count while there is something, hides it otherwise. On the first
	/// refresh the change is immediate; later ones grow or shrink the button.
	/// </summary>
	public void Refresh(bool isfirst = false)
	{
		int count = Count();
		countText.GetComponent<Text>().text = count.ToString();
		countImage.SetActive(count > 1);
		if (count > 0)
		{
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
				if (!isfirst)
				{
					transform.localScale = Vector3.zero;
					transform.DOScale(Vector3.one, 0.3f);
				}
			}
		}
		else if (gameObject.activeSelf)
		{
			if (isfirst)
			{
				HideAnimation();
			}
			else
			{
				transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(HideAnimation);
			}
		}
	}

	/// <summary>
	/// Punches the icon; a punch already running is not restarted.
	/// </summary>
	public void Shake()
	{
		if (iconTweener)
		{
			return;
		}
		iconTweener = true;
		iconImage.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f).OnComplete(OnIconComplete);
	}

	/// <summary>
	/// Flies a picked-up UI object to this button, then removes it, refreshes the count and
	/// shakes the icon.
	/// </summary>
	public void pickAnimation(GameObject g)
	{
		RectTransform rt = g.GetComponent<RectTransform>();
		Vector3 delta = GlobalStatic.positionBase(iconImage.GetComponent<RectTransform>()) - GlobalStatic.positionBase(rt);
		rt.DOAnchorPos(rt.anchoredPosition + new Vector2(delta.x, delta.y), 0.6f).SetEase(Ease.InBack).OnComplete(() => {
			Destroy(g);
			Refresh();
			Shake();
		});
	}
}
