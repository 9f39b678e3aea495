/*
 * Builds a grid of weapon icons, one for each WeaponType value below All, and lets the player
 * equip an owned weapon by clicking its icon. Start makes each icon from the itemIconUI prefab and
 * records it in weaponDic. Index 0 gets a new CoreData with quality 1 instead of an entry from
 * GlobalData.weaponList. The equipped icon is drawn at 1.2 scale, and the field weapon remembers
 * it so a later switch can shrink it back. Pressing or long-touching an icon shows infoUI above
 * it, releasing hides it, and UpdateWeapon rebuilds one icon from new data.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ContentWeaponUI : MonoBehaviour
{
	public GameObject itemIconUI;
	public GameObject infoUI;
	GlobalConfig.WeaponType weapon;

	Dictionary<GlobalConfig.WeaponType, GameObject> weaponDic = new Dictionary<GlobalConfig.WeaponType, GameObject>();

	void Start()
	{
		for (int i = 0; i < (int)GlobalConfig.WeaponType.All; i++)
		{
			// cd is declared inside the loop, so each listener closure captures its own icon's
			// data rather than the last icon's.
			CoreData cd = null;

			if (i != 0)
			{
				cd = GlobalData.weaponList[(GlobalConfig.WeaponType)i];
			}
			else
			{
				cd = new CoreData ();
				cd.Quality = 1;
				cd.CoreType = i;
			}

			GameObject g = Instantiate(itemIconUI);
			g.GetComponent<ItemIconUI>().BuildCore(i, (GlobalConfig.QualityType)cd.Quality, cd.Quality > 0);
			g.transform.SetParent(this.gameObject.transform);
			g.transform.localScale = Vector3.one;

			weaponDic.Add((GlobalConfig.WeaponType)i, g);

			g.GetComponent<HDButton>().onClick.AddListener(()=>
				{
					// Quality 0 marks a weapon that is not owned; clicking it does nothing, and
					// its info appears on press instead.
					if (cd.Quality != 0)
					{
						if (GlobalGame.exchangeWeapon(cd, false))
						{
							// Shrink the previously equipped icon first, then enlarge the one
							// GlobalData.user.Weapon now names.
							weaponDic[weapon].GetComponent<ItemIconUI>().headImage.transform.localScale = Vector3.one;
							weaponDic[(GlobalConfig.WeaponType)GlobalData.user.Weapon].GetComponent<ItemIconUI>().headImage.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
							weapon = (GlobalConfig.WeaponType)GlobalData.user.Weapon;
						}
						else
						{
							GlobalTips.addTipLite (GlobalCSV.Translate("ExchangeWeaponTipLite"));
						}
					}
				});

			// Owned icons show info only on a long touch, so a short click equips them without
			// opening the panel.
			g.GetComponent<HDButton>().onDown.AddListener(()=>
				{
					if (cd.Quality == 0)
					{
						ItemDown(cd);
					}
				});

			g.GetComponent<HDButton>().onLongTouch.AddListener(()=>
				{
					ItemDown(cd);
				});

			g.GetComponent<HDButton>().onUp.AddListener(()=>
				{
					ItemUp();
				});
		}
		// Runs after the loop, when every key exists, to highlight the weapon the user already has
		// on.
		weaponDic[(GlobalConfig.WeaponType)GlobalData.user.Weapon].GetComponent<ItemIconUI>().headImage.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		weapon = (GlobalConfig.WeaponType)GlobalData.user.Weapon;
	}

	void ItemDown(CoreData data)
	{
		// While the panel is open, for example during repeated long-touch events, its position and
		// text stay as they are.
		if (infoUI.activeSelf)
		{
			return;
		}
		infoUI.SetActive(true);
		infoUI.GetComponent<InfoUI>().strText.GetComponent<Text>().color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
		// The panel is placed 500 units above the icon's position as given by
		// GlobalStatic.positionBase.
		infoUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(GlobalStatic.positionBase(weaponDic[(GlobalConfig.WeaponType)data.CoreType].GetComponent<RectTransform>()).x, GlobalStatic.positionBase(weaponDic[(GlobalConfig.WeaponType)data.CoreType].GetComponent<RectTransform>()).y+500);
		infoUI.GetComponent<InfoUI>().Build(GlobalCSV.Translate(((GlobalConfig.WeaponType)data.CoreType).ToString())+"\n"+GlobalGame.coreDataToString(data), new Vector2(400, 0), 30);
	}

	void ItemUp()
	{
		infoUI.SetActive(false);
	}

	public void UpdateWeapon(CoreData data)
	{
		// Types that have no icon are ignored.
		if (weaponDic.ContainsKey((GlobalConfig.WeaponType)data.CoreType))
		{
			weaponDic[(GlobalConfig.WeaponType)data.CoreType].GetComponent<ItemIconUI>().BuildCore(data.CoreType, (GlobalConfig.QualityType)data.Quality, data.Quality > 0);
		}
	}
}
