using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header row of one miner type in the tree list: icon, name and miner count. A tap expands or
/// collapses the group through the callback; the arrow shows which.
/// </summary>
public class MinerGroupUI : HDTableViewCell {
	public GameObject mask, nameText, countText, cardIconImage, arrowImage;
	MinerGroupInfo data;
	System.Action callBack;

	void Start () {
		mask.GetComponent<Button>().onClick.AddListener(() => {
			if (callBack != null) {
				callBack();
			}
			UpdateUI();
		});
	}

	void UpdateUI()
	{
		countText.GetComponent<Text>().text = data.list.Count.ToString();
		// Points down while the group is open, right while it is closed.
		arrowImage.transform.localEulerAngles = new Vector3(0f, 0f, data.isShow ? -90f : 0f);
	}

	public void Build(MinerGroupInfo info, System.Action _callBack)
	{
		data = info;
		callBack = _callBack;
		cardIconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + ((int)data.type).ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
		nameText.GetComponent<Text>().text = GlobalCSV.Translate(data.type.ToString());
		UpdateUI();
	}
}
