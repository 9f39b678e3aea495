/*
 * Shows a popup where the player picks a miner to either raise a star level or reroll the value of
 * a target miner, depending on the mode. Build configures the shared MinerStarTableView through
 * its data, dataSub, isForce and isStar fields, shows the panel and reloads the table. Update then
 * enables the action button only while both a target and a selection are set. Confirming the
 * action tip runs the upgrade or reroll, closes the panel, refreshes the miner list and info
 * panel, logs a Umeng Analytics event and shows a success or failure tip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MinerStarUI : MonoBehaviour {
	public GameObject starText, closeBT, maskBT, ruleBT, ruleName, starBT, starName, noText, starTableView;
	MinerStarTableView tableView;
	// Use this for initialization
	void Start () {
		// The mask and close buttons only hide the panel, so the table state stays as it is until
		// the next Build.
		maskBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
		closeBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
		// Every listener here reads tableView, which is assigned only in Build, so Build has to
		// run before any of these buttons can be tapped.
		starBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			Color color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)tableView.dataSub.Quality);
			// The translated template receives, in order, the selected miner's quality colour as
			// hex, its star string joined to its name, its Value and its Level.
			string str = string.Format(GlobalCSV.Translate(tableView.isStar ? "StarTip" : "RerollTip"), GlobalMath.colorHx16(color), GlobalGame.starStringWithMiner(tableView.dataSub) + GlobalGame.MinerName(tableView.dataSub), tableView.dataSub.Value.ToString(), tableView.dataSub.Level.ToString());
			GlobalTips.addTip(str, GlobalCSV.Translate("OK"), (GameObject g, bool isVideo) =>
			{
				// The result of whichever call runs decides below which lite tip is shown.
				bool success = false;
				if (tableView.isStar)
				{
					success = GlobalGame.minerUpgradeStar(tableView.data, tableView.dataSub);
				} else
				{
					success = GlobalGame.minerRerollValue(tableView.data, tableView.dataSub);
				}
				GlobalTips.removeTip(g);
				// Invoking the close button's listener reuses its hide logic, so the panel is gone
				// before the other views refresh.
				closeBT.GetComponent<Button>().onClick.Invoke();
				// Both views are rebuilt from tableView.data so they show the outcome of the call
				// above.
				GlobalController.minersUI.UpdateMiner(tableView.data);
				GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().Build(tableView.data);
				if (tableView.isStar)
				{
					// The label has the form Quality-Type-Star, read after the attempt, so Star is
					// the value after the upgrade.
					Umeng.Analytics.Event("mStar", ((GlobalConfig.QualityType)tableView.data.Quality).ToString() + "-" + ((GlobalConfig.MinerType)tableView.data.Type).ToString() + "-" + tableView.data.Star);
					if (success)
					{
						GlobalTips.addTipLite(GlobalCSV.Translate("StarSuccessTipLite"));
					} else
					{
						GlobalTips.addTipLite(GlobalCSV.Translate("StarFailedTipLite"));
					}
				} else
				{
					Umeng.Analytics.Event("mReroll", ((GlobalConfig.QualityType)tableView.data.Quality).ToString() + "-" + ((GlobalConfig.MinerType)tableView.data.Type).ToString() + "-" + tableView.data.Star);
					if (success)
					{
						// The info panel's reroll display is refreshed only when the reroll
						// succeeded.
						GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().RerollUI();
						GlobalTips.addTipLite(GlobalCSV.Translate("RerollSuccessTipLite"));
					} else
					{
						GlobalTips.addTipLite(GlobalCSV.Translate("RerollFailedTipLite"));
					}
				}
			}, true);
		});
		ruleBT.GetComponent<Button>().onClick.AddListener(() =>
		{
			// The rules tip takes no callback, and its text is left-aligned after creation through
			// the returned tip's TipUI.
			GameObject tip = GlobalTips.addTip(GlobalCSV.Translate("Rules"), GlobalCSV.Translate(tableView.isStar ? "StarRules" : "RerollRules"), GlobalCSV.Translate("OK"), null, true);
			tip.GetComponent<TipUI>().contentText.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
		});
		ruleName.GetComponent<Text>().text = GlobalCSV.Translate("Rules");
		noText.GetComponent<Text>().text = GlobalCSV.Translate("StarNo");
	}

	// Update is called once per frame
	void Update () {
		if (gameObject.activeInHierarchy && tableView != null) {
			// This runs every frame, so picking a row in the table enables the button without any
			// callback from the table.
			starBT.GetComponent<Button> ().interactable = tableView.data != null && tableView.dataSub != null;
		}
	}

	public void Build(bool _isStar, MinerData _data = null)
	{
		tableView = starTableView.GetComponent<MinerStarTableView>();
		tableView.data = _data;
		// The previous selection is cleared on each Build, so the button starts disabled until a
		// new row is picked.
		tableView.dataSub = null;
		// A caller-supplied miner switches the table to forced mode. With _data null there is no
		// fixed target.
		tableView.isForce = _data != null;
		tableView.isStar = _isStar;
		gameObject.SetActive(true);
		tableView.Reload();
		// The empty-list notice appears when Reload finds no candidates besides a forced target.
		noText.SetActive(tableView.dataList.Count <= (tableView.isForce ? 1 : 0));

		starName.GetComponent<Text>().text = GlobalCSV.Translate(_isStar ? "IncreaseStar" : "Reroll");
		starText.GetComponent<Text>().text = GlobalCSV.Translate(_isStar ? "IncreaseStar" : "Reroll");
	}
}
