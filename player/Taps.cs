// A person's taps for a headless run: taps on through the dialogs, choices and tips that the game
// opens, and does what the tutorial's guide waits for, with the buttons a player would press.
using UnityEngine;
using UnityEngine.UI;

public static class Taps
{
	public static void Tap()
	{
		DialogUI dialog = GlobalController.dialogUI;
		if (dialog != null && dialog.gameObject.activeInHierarchy) {
			ChooseUI[] chooses = dialog.choosesImage.GetComponentsInChildren<ChooseUI>();
			Click(chooses.Length > 0 ? chooses[0].gameObject : dialog.nextBT);
			return;
		}
		TipUI tip = Object.FindObjectOfType<TipUI>();
		if (tip != null && tip.gameObject.activeInHierarchy) {
			Click(tip.button);
			return;
		}
		if (GlobalData.user == null || GlobalController.mainUI == null) {
			return;
		}
		switch ((GlobalConfig.ProgressType)GlobalData.user.Progress) {
		case GlobalConfig.ProgressType.GuideUpgrade:
			if (!GlobalController.minersUI.gameObject.activeInHierarchy) {
				Click(GlobalController.mainUI.minersBT);
			}
			Click(GlobalController.minersUI.leaderMinerUI.GetComponent<MinerUI>().upgradeBT);
			break;
		case GlobalConfig.ProgressType.GuideSkill:
			Click(GlobalController.mainUI.GetComponentInChildren<SkillUI>().iconImage);
			break;
		case GlobalConfig.ProgressType.GuideBattleBoss:
			Click(GlobalController.mainUI.battleBT);
			break;
		}
	}

	static void Click(GameObject g)
	{
		g.GetComponent<Button>().onClick.Invoke();
	}
}
