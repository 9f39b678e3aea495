using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup shown when a miner joins: head, name and stars in the miner's quality colour. A tap
/// closes it; with returnBack the next unhired miner is offered right after.
/// </summary>
public class MinerHireUI : MonoBehaviour
{
	public GameObject gotText;
	public GameObject nameText;
	public GameObject starText;
	public GameObject headImage;
	public GameObject iconImage;

	MinerData data;
	bool returnBack;

	void Start()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(() => {
			gameObject.SetActive(false);
			if (returnBack) {
				MinerData next = GlobalGame.saveMiner(null);
				if (next != null) {
					GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().Build(next, true);
				}
			}
		});
		gotText.GetComponent<Text>().text = GlobalCSV.Translate("Got");
	}

	public void Build(MinerData _data, bool _returnBack = false)
	{
		data = _data;
		returnBack = _returnBack;
		gameObject.SetActive(true);
		Color color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
		headImage.GetComponent<Image>().color = color;
		iconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + data.Type.ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
		nameText.GetComponent<Text>().text = GlobalGame.MinerName(data);
		nameText.GetComponent<Text>().color = color;
		starText.GetComponent<Text>().text = GlobalGame.starStringWithMiner(data);
		starText.GetComponent<Text>().color = color;
	}
}
