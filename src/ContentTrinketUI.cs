/*
 * Builds one icon for each trinket type from CoreDiary up to All, and shows a tooltip with the
 * trinket's name and description while an icon is held. Icons are kept in trinketDic by type so
 * UpdateTrinket can redraw one when its data changes. A trinket is shown as owned when its quality
 * is above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ContentTrinketUI : MonoBehaviour {
	public GameObject itemIconUI;
	public GameObject infoUI;

	private GlobalConfig.TrinketType trinket;
	private Dictionary<GlobalConfig.TrinketType,GameObject> trinketDic = new Dictionary<GlobalConfig.TrinketType, GameObject>();

	void Start () {
		// One icon per trinket type from CoreDiary up to, but not including, All.
		for(int i=(int)GlobalConfig.TrinketType.CoreDiary;i<(int)GlobalConfig.TrinketType.All;i++)
		{
			CoreData d = GlobalData.trinketList[(GlobalConfig.TrinketType)i];
			GameObject g = Instantiate (itemIconUI);
			g.GetComponent<ItemIconUI> ().BuildCore (i,(GlobalConfig.QualityType)d.Quality,d.Quality > 0);
			g.transform.SetParent (this.gameObject.transform);
			g.transform.localScale = Vector3.one;
			trinketDic.Add ((GlobalConfig.TrinketType)i,g);
			// d is declared inside the loop, so each icon's listener keeps the CoreData object
			// read when that icon was created.
			g.GetComponent<HDButton> ().onDown.AddListener (() => {
				ItemDown (d);
			});
			g.GetComponent<HDButton> ().onUp.AddListener (() => {
				ItemUp ();
			});
		}
	}


	void ItemDown(CoreData data)
	{
		// A press while a tip is already shown is ignored, so one icon's tip isn't replaced by
		// another's.
		if (infoUI.activeSelf) {
			return;
		}
		infoUI.SetActive (true);
		infoUI.GetComponent<InfoUI> ().strText.GetComponent<Text> ().color = GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)data.Quality);
		// The tooltip sits 500 above the pressed icon.
		infoUI.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (GlobalStatic.positionBase (trinketDic [(GlobalConfig.TrinketType)data.CoreType].GetComponent<RectTransform> ()).x , GlobalStatic.positionBase (trinketDic [(GlobalConfig.TrinketType)data.CoreType].GetComponent<RectTransform> ()).y + 500);
		infoUI.GetComponent<InfoUI> ().Build (GlobalCSV.Translate (((GlobalConfig.TrinketType)data.CoreType).ToString ()) + "\n" + GlobalGame.coreDataToString(data), new Vector2 (400, 0),30);
	}

	void ItemUp()
	{
		infoUI.SetActive (false);
	}

	public void UpdateTrinket(CoreData data)
	{
		// Types that have no icon in trinketDic are ignored.
		if (trinketDic.ContainsKey ((GlobalConfig.TrinketType)data.CoreType)) {
			trinketDic [(GlobalConfig.TrinketType)data.CoreType].GetComponent<ItemIconUI> ().BuildCore (data.CoreType, (GlobalConfig.QualityType)data.Quality, data.Quality > 0);
		}
	}
}
