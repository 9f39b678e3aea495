using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class CoreOpenUI
{
	/// <summary>
	/// Opens one core: the core grows in, then its weapon or trinket is shown. A core no better
	/// than the one owned pays diamonds instead, booked here at once.
	/// </summary>
	public void Build()
	{
		coreData = GlobalGame.openCore();
		if (coreData == null)
		{
			return;
		}
		diamondAdd = GlobalGame.collectCore(coreData);
		if (diamondAdd > 0)
		{
			GlobalData.UserAddDiamond(diamondAdd);
			GlobalController.goldUI.UpdateDiamond(diamondAdd);
		}
		else
		{
			// The leader's weapon and trinket pages show the better core from now on.
			GlobalController.minersUI.weaponContent.GetComponent<ContentWeaponUI>().UpdateWeapon(coreData);
			GlobalController.minersUI.tinkitContent.GetComponent<ContentTrinketUI>().UpdateTrinket(coreData);
		}

		status = CoreStatus.None;
		gameObject.SetActive(true);
		closeBT.SetActive(false);
		gotText.SetActive(false);
		nameText.SetActive(false);
		infoText.SetActive(false);
		itemImage.SetActive(false);

		core = Instantiate(coreSpine);
		core.SetActive(true);
		core.transform.SetParent(transform, false);
		core.transform.SetAsFirstSibling();
		core.transform.localScale = Vector3.zero;
		core.transform.DOScale(Vector3.one, 0.5f).OnComplete(ShowCore);
	}

	void ShowCore()
	{
		Color color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)coreData.Quality);
		string key = GlobalGame.isCoreWeapon(coreData.CoreType) ? ((GlobalConfig.WeaponType)coreData.CoreType).ToString() : ((GlobalConfig.TrinketType)coreData.CoreType).ToString();
		gotText.SetActive(true);
		nameText.SetActive(true);
		infoText.SetActive(true);
		itemImage.SetActive(true);
		nameText.GetComponent<Text>().text = GlobalCSV.Translate(key);
		nameText.GetComponent<Text>().color = color;
		infoText.GetComponent<Text>().text = diamondAdd > 0 ? "+" + diamondAdd + " " + GlobalCSV.Translate("Diamond") : GlobalGame.coreDataToString(coreData);
		itemImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/core_" + coreData.CoreType) as GameObject).GetComponent<SpriteRenderer>().sprite;
		itemImage.transform.localScale = Vector3.zero;
		itemImage.transform.DOScale(Vector3.one, 0.3f).OnComplete(OpenAnimation);
	}

	/// <summary>
	/// Closes the panel: the core shrinks away, then HideAnimation removes it.
	/// </summary>
	public void Hide()
	{
		closeBT.SetActive(false);
		if (core == null)
		{
			HideAnimation();
			return;
		}
		core.transform.DOScale(Vector3.zero, 0.3f).OnComplete(HideAnimation);
		GlobalController.eventsUI.RefreshCore();
	}
}
