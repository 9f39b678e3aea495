/*
 * Table cell for one miner-type group in the journal, showing its head icon, translated name,
 * description and unlock label. Build stores the group and fills the static text. Update then
 * recomputes the lock state every frame while the cell is active, which only takes effect after
 * Build has set data. Tapping the mask runs callBack if one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinerTypeUI : HDTableViewCell {
	public GameObject mask, nameText, infoText, countText, cardIconImage, lockImage, lockText, selectBT, selectImage;
	MinerGroupInfo data;
	System.Action callBack;
	// Use this for initialization
	void Start () {
		mask.GetComponent<Button>().onClick.AddListener(() =>
		{
			if (callBack != null) {
				callBack();
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (data != null && gameObject.activeInHierarchy) {
			UpdateUI();
		}
	}

	void UpdateUI()
	{
		int layer = GlobalGame.minerActiveLayerWithTypeDic[data.type];
		// For example, a type at layer 12 with LayerAll 8 and no miners is locked. Owning one
		// miner of that type unlocks it anyway. Layer 0 counts as locked in the same way.
		bool isLock = (layer > GlobalData.user.LayerAll() || layer == 0) && !(data.list.Count > 0);
		lockImage.SetActive(isLock);
		mask.GetComponent<Button>().interactable = !isLock;
	}

	public void Build(MinerGroupInfo info)
	{
		data = info;
		cardIconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + ((int)data.type).ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
		nameText.GetComponent<Text>().text = GlobalCSV.Translate(data.type.ToString());
		// Death receives seven format arguments, including the min and max values divided by 10 to
		// one decimal, so a value of 25 shows as "2.5". Other types receive four arguments with
		// the raw values.
		if (data.type == GlobalConfig.MinerType.Death) {
			infoText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Special" + data.type.ToString()), GlobalMath.colorHx16(Color.white), string.Empty, (GlobalGame.MinerValueMin(GlobalConfig.QualityType.Common) / 10f).ToString("f1"), (GlobalGame.MinerValueMax(GlobalConfig.QualityType.Legendary) / 10f).ToString("f1"), string.Empty, GlobalGame.MinerValueMin(GlobalConfig.QualityType.Common).ToString(), GlobalGame.MinerValueMax(GlobalConfig.QualityType.Legendary).ToString());
		} else {
			infoText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Special" + data.type.ToString()), GlobalMath.colorHx16(Color.white), string.Empty, GlobalGame.MinerValueMin(GlobalConfig.QualityType.Common), GlobalGame.MinerValueMax(GlobalConfig.QualityType.Legendary));
		}
		int layer = GlobalGame.minerActiveLayerWithTypeDic[data.type];
		if (layer == 0) {
			lockText.GetComponent<Text>().text = GlobalCSV.Translate("Unknown");
		} else {
			// The label is the difficulty name followed by layer % difficultyLayerOffset, the
			// position within that difficulty.
			lockText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("MinerUnlock"), GlobalGame.difficulityNameWithLayerAll(layer) + (layer % GlobalConfig.difficultyLayerOffset).ToString());
		}
		// The lock state is applied right away instead of waiting for the next Update.
		UpdateUI();
	}

}
