/*
 * Drives the chest detail panel. Build fills it from a ChestData, and the buttons wired in Start
 * open the chest for diamonds, for free or after a rewarded ad, sell it, or cycle through
 * GlobalData.chestsList. Update keeps the open and ad buttons in step with the user's diamonds, ad
 * availability and the global loading state. Opening costs 5 raised to the chest quality, and
 * selling pays 5 raised to one less. When checkNext is set, selling re-clicks the chest event
 * button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChestInfoUI : MonoBehaviour {
	public GameObject ChestText;
	public GameObject closeBT;
	public GameObject maskBT;
	public GameObject chestNameText;
	public GameObject canGetText;
	public GameObject chestHeadImage;
	public GameObject chestIconImage;
	public GameObject openBT;
	public GameObject openVideoBT;
	public GameObject openCostText;
	public GameObject openNameText;
	public GameObject openDiamondImage;
	public GameObject freeNameText;
	public GameObject sellBT;
	public GameObject sellCountText;
	public GameObject sellNameText;
	public GameObject getListParent;
	public GameObject infoUI;
	public GameObject leftBT;
	public GameObject rightBT;

	[HideInInspector]
	public List<GameObject> getList = new List<GameObject>();


	private ChestData data;
	private List<GlobalConfig.ItemType> itemList;
	private bool checkNext;
	private bool isFree;

	void Start () {
		leftBT.GetComponent<Button> ().onClick.AddListener (() => {
			if(!GlobalData.chestsList.Contains(data))
			{
				return;
			}
			// Left moves the first chest to the end and shows it: showing any chest in [A,B,C]
			// gives [B,C,A] and displays A.
			ChestData head = GlobalData.chestsList[0];
			GlobalData.chestsList.Remove(head);
			GlobalData.chestsList.Add(head);
			Build(head,checkNext);
			GlobalController.eventsUI.chestEvent.GetComponent<EventUI>().Refresh(false);
		});
		rightBT.GetComponent<Button> ().onClick.AddListener (() => {
			if(!GlobalData.chestsList.Contains(data))
			{
				return;
			}
			// Right moves the shown chest to the front and shows the last one. Showing A in
			// [A,B,C] keeps [A,B,C] and shows C; showing C gives [C,A,B] and shows B.
			GlobalData.chestsList.Remove(data);
			GlobalData.chestsList.Insert(0,data);
			Build(GlobalData.chestsList[GlobalData.chestsList.Count - 1],checkNext);
			GlobalController.eventsUI.chestEvent.GetComponent<EventUI>().Refresh(false);
		});
		maskBT.GetComponent<Button> ().onClick.AddListener (() => {
			this.gameObject.SetActive (false);
		});
		closeBT.GetComponent<Button> ().onClick.AddListener (() => {
			this.gameObject.SetActive (false);
		});
		openBT.GetComponent<Button> ().onClick.AddListener (() => {
			// Free chests cost 0; otherwise the cost is 5^Quality diamonds, so quality 2 costs 25.
			GlobalGame.openChest(data,isFree ? 0 : (int)Mathf.Pow(5,data.Quality));
			closeBT.GetComponent<Button>().onClick.Invoke();
		});
		openVideoBT.GetComponent<Button> ().onClick.AddListener (() => 
		{
			// The ad plays at once unless the build is for sale with the ad tip enabled. In that
			// case a confirmation tip comes first, with loading held as Normal while it is up.
			if(!GlobalConfig.IsForSale || !GlobalConfig.IsShowADTip)
			{
				ShowADChest();
			}
			else
			{
				GlobalGame.loading = GlobalGame.LoadType.Normal;
				GlobalTips.addTip(GlobalCSV.Translate("ADChest") + "\n" + GlobalCSV.Translate("AD"),GlobalCSV.Translate("OK"),(g,isvideo) =>
				{
					GlobalTips.removeTip(g);
					// ShowADChest holds loading again only while an ad plays.
					GlobalGame.loading = GlobalGame.LoadType.Not;
					ShowADChest();
				},true,(g) =>
				{
					GlobalTips.removeTip(g);
					// Cancelling the tip releases the loading hold as well.
					GlobalGame.loading = GlobalGame.LoadType.Not;
				});
			}
		});
		sellBT.GetComponent<Button> ().onClick.AddListener (() => {
			// Only Legendary chests ask for confirmation before being sold; lower qualities sell
			// at once.
			if(data.Quality == (int)GlobalConfig.QualityType.Legendary)
			{
				GlobalTips.addTip(string.Format(GlobalCSV.Translate("SellTip"),GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Legendary))),GlobalCSV.Translate("OK"),(g,isvideo) =>
				{
					GlobalTips.removeTip(g);
					GlobalGame.sellChest(data);
					closeBT.GetComponent<Button>().onClick.Invoke();
					CheckNextChest();
				},true);
			}
			else
			{
				GlobalGame.sellChest(data);
				closeBT.GetComponent<Button>().onClick.Invoke();
				CheckNextChest();
			}
		});
		for (int i=0;i<getList.Count;i++) {
			// index copies i so each listener keeps its own slot instead of the shared loop
			// variable's final value.
			int index = i;
			getList [index].GetComponent<HDButton> ().onDown.AddListener (() => {
				ItemDown (index);
			});
			getList [index].GetComponent<HDButton> ().onUp.AddListener (() => {
				ItemUp ();
			});
		}
		ChestText.GetComponent<Text> ().text = GlobalCSV.Translate ("Chest");
		freeNameText.GetComponent<Text> ().text = GlobalCSV.Translate ("Free");
		sellNameText.GetComponent<Text> ().text = GlobalCSV.Translate ("Sell");
		openNameText.GetComponent<Text> ().text = GlobalCSV.Translate ("Open");
		canGetText.GetComponent<Text> ().text = GlobalCSV.Translate ("Getable");
	}

	public void CheckNextChest()
	{
		if (checkNext) {
			GlobalController.eventsUI.chestEvent.GetComponent<Button> ().onClick.Invoke ();
		}
	}

	void ShowADChest()
	{
		// Without a loaded ad nothing happens, and loading and music are left untouched.
		if (!GlobalAD.IsLoaded ()) {
			return;
		}
		Umeng.Analytics.Event("mVideoChest",((GlobalConfig.QualityType)data.Quality).ToString());
		// Music is muted and loading is held while the ad plays. The callback restores both
		// whatever the result, and it opens the chest for free only on success.
		GlobalAudio.BGMVolume(0);
		GlobalGame.loading = GlobalGame.LoadType.Normal;
		GlobalAD.Show((bool success) =>
		{
			GlobalAudio.BGMVolume(1);
			GlobalGame.loading = GlobalGame.LoadType.Not;
			if(success)
			{
				GlobalGame.openChest(data,0);
				closeBT.GetComponent<Button>().onClick.Invoke();
			}
		});
	}

	void Update () {
		if (data != null && this.gameObject.activeInHierarchy) {
			UpdateUI ();
		}
	}

	void UpdateUI()
	{
		// Open is enabled when the user holds at least the 5^Quality cost or the chest is free.
		openBT.GetComponent<Button>().interactable = (GlobalData.user.Diamond >= (int)Mathf.Pow (5, data.Quality) || isFree);
		openVideoBT.SetActive(GlobalAD.IsLoaded () && !isFree);
		// The ad button can't be pressed while a tip or an ad holds loading.
		openVideoBT.GetComponent<Button>().interactable = (GlobalGame.loading == GlobalGame.LoadType.Not);
	}

	public void Build(ChestData _data,bool canNext = false)
	{
		this.gameObject.SetActive (true);
		data = _data;
		itemList = GlobalGame.activeItemListWithLayer (data.Layer);
		checkNext = canNext;
		// The arrows appear only when browsing was requested and more than one chest exists.
		bool canShowBT = GlobalData.chestsList.Count > 1 ? canNext : false;
		leftBT.SetActive (canShowBT);
		rightBT.SetActive (canShowBT);
		// A chest is free when the CoreKey trinket's quality is at least the chest's, so key
		// quality 3 opens quality 3 chests for nothing.
		isFree = GlobalData.trinketList [GlobalConfig.TrinketType.CoreKey].Quality >= data.Quality;
		infoUI.SetActive (false);
		Color color = GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)data.Quality);
		chestHeadImage.GetComponent<Image> ().color = color;
		chestIconImage.GetComponent<Image> ().sprite = (GlobalResources.resourceForKey ("Prefabs/chest_" + data.Quality) as GameObject).GetComponent<SpriteRenderer> ().sprite;
		// The layer number is Layer modulo difficultyLayerOffset, shown after the difficulty name
		// taken from the full layer.
		chestNameText.GetComponent<Text> ().text = GlobalCSV.Translate (((GlobalConfig.QualityType)data.Quality).ToString ()) + GlobalCSV.Translate ("Chest") + "-" + GlobalGame.difficulityNameWithLayerAll(data.Layer) + "-" + string.Format(GlobalCSV.Translate("Layer"),data.Layer % GlobalConfig.difficultyLayerOffset);
		chestNameText.GetComponent<Text> ().color = color;
		for (int i = 0; i < getList.Count; i++) {
			GameObject icon = getList [i];
			// Slots past the end of itemList are hidden and skipped.
			icon.SetActive (i < itemList.Count);
			if (!icon.activeInHierarchy) {
				continue;
			}
			GlobalConfig.ItemType itemType = itemList [i];
			ItemData itemData = GlobalData.itemsDic [itemType];
			bool isItemHave = itemData.countDic[((GlobalConfig.QualityType)data.Quality)] > 0;
			// The third slot always shows the All item type as owned, whatever itemList holds
			// there; ItemDown gives it Unknown text to match.
			if(i == 2)
			{
				icon.GetComponent<ItemIconUI>().Build(GlobalConfig.ItemType.All,(GlobalConfig.QualityType)data.Quality,true);
			}
			else
			{
				icon.GetComponent<ItemIconUI> ().Build ((GlobalConfig.ItemType)itemData.Type, (GlobalConfig.QualityType)data.Quality, isItemHave);
			}
		}
		openDiamondImage.SetActive (!isFree);
		if (openDiamondImage.activeSelf) {
			openCostText.GetComponent<Text> ().text = Mathf.Pow (5, data.Quality).ToString ();
		}
		// Shifts the label up by 15 while the diamond cost is visible.
		openNameText.GetComponent<RectTransform> ().anchoredPosition = !isFree ? new Vector2(0,15) : Vector2.zero;
		// Selling yields 5^(Quality-1), so quality 2 sells for 5 and quality 1 for 1.
		sellCountText.GetComponent<Text> ().text = "+" + Mathf.Pow (5, data.Quality - 1).ToString ();
		UpdateUI ();
	}

	void ItemDown(int index)
	{
		infoUI.SetActive (true);
		infoUI.GetComponent<InfoUI> ().strText.GetComponent<Text> ().color = GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)data.Quality);
		// Places the tip 60 above the pressed icon, using the position that
		// GlobalStatic.positionBase gives for it.
		infoUI.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (GlobalStatic.positionBase (getList [index].GetComponent<RectTransform> ()).x , GlobalStatic.positionBase (getList [index].GetComponent<RectTransform> ()).y + 60);
		if (index == 2) {
			infoUI.GetComponent<InfoUI>().Build(GlobalCSV.Translate("Unknown") + "\n+" + GlobalCSV.Translate("Unknown") + "%\n" + GlobalCSV.Translate("Unknown"), new Vector2(400, 0),30);
		} else {
			GlobalConfig.ItemStruct it = GlobalGame.itemStructWithItemType(itemList[index]);
			// The bonus shown is the item's base value times the scale for the chest's quality.
			infoUI.GetComponent<InfoUI> ().Build (GlobalCSV.Translate (it.type.ToString ()) + "\n+" + (it.value * GlobalGame.countScaleOfItemByQuality [(GlobalConfig.QualityType)data.Quality]) + "%\n" + GlobalCSV.Translate (it.buff.ToString ()), new Vector2 (400, 0),30);
		}
	}

	void ItemUp()
	{
		infoUI.SetActive (false);
	}
}
