/*
 * Shows a timed buff icon whose overlay fill shrinks as the buff's end time nears, and removes the
 * buff through GlobalGame once that time is reached. Build must set data before Update runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffIconUI : MonoBehaviour {
	public GameObject iconCDImage;

	private BuffData data;

	void Update () {
		int now = GlobalConfig.TimeNow ();
		if (now >= data.Date) {
			GlobalGame.BuffRemove (data);
		}
		else
		{
			iconCDImage.GetComponent<Image> ().fillAmount = (float)(data.Date - now) / data.Duration;
		}
	}

	public void Build(BuffData _data,bool updateNow)
	{
		data = _data;
		Image image = this.gameObject.GetComponent<Image>();
		Sprite s = (GlobalResources.resourceForKey("Prefabs/buffIcon_" + data.Type) as GameObject).GetComponent<SpriteRenderer> ().sprite;
		iconCDImage.GetComponent<Image> ().sprite = s;
		image.sprite = s;
		if (updateNow) {
			Update ();
		}
	}
}
