/*
 * Journal popup for miner types: Start wires the mask and close buttons to hide the panel and sets
 * the title. Build shows the panel and reloads the type table each time, so it reflects the
 * current miners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MinerTypeUIs : MonoBehaviour {
	public GameObject typeText, closeBT, maskBT, starTableView;
	// Use this for initialization
	void Start () {
		maskBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
		closeBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
		typeText.GetComponent<Text>().text = GlobalCSV.Translate("MinerJournal");
	}

	// Update is called once per frame
	void Update () {
	}

	public void Build()
	{
		gameObject.SetActive(true);
		starTableView.GetComponent<MinerTypeTableView>().Reload();
	}
}
