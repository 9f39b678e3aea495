/*
 * Table cell for one owned miner or for the player entry whose Type is Me. Build stores the data
 * and sets the Me-specific visuals and the cost currency, diamonds for Me and gold otherwise. It
 * clears any ×10 button state and refreshes every label. Update polls affordability and team
 * status each frame. The upgrade buttons call upgradeMiner with 1 or 10 steps, then ShowUpgrade10
 * reveals the ×10 button, and the shared upgradeTimer hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinerUI : HDTableViewCell {
	public GameObject mask, levelText, coinImage, coinText, valueIcon, valueText, attackText, starText, nameText, upgradeBT, upgradeImage, headImage, cardIconImage, lockImage, lockBT, selectBT, selectImage, hireText, upgradeBT10, upgradeImage10, upgradeCoinImage10, upgradeCoinText10;
	MinerData data;
	bool isMe;
	GlobalTimer upgradeTimer;
	// Use this for initialization
	void Start () {
		// A click and a long touch both run the same single-step upgrade.
		upgradeBT.GetComponent<HDButton>().onClick.AddListener(() => {
			GlobalGame.upgradeMiner(data, 1);
			ShowUpgrade10();
			UpdateLevelChangeUI ();
		});
		upgradeBT.GetComponent<HDButton>().onLongTouch.AddListener(() => {
			GlobalGame.upgradeMiner(data, 1);
			ShowUpgrade10();
			UpdateLevelChangeUI ();
		});
		upgradeBT10.GetComponent<HDButton>().onClick.AddListener(() => {
			GlobalGame.upgradeMiner(data, 10);
			ShowUpgrade10();
			UpdateLevelChangeUI ();
		});
		upgradeBT10.GetComponent<HDButton>().onLongTouch.AddListener(() => {
			GlobalGame.upgradeMiner(data, 10);
			ShowUpgrade10();
			UpdateLevelChangeUI ();
		});
		// The lock button and the mask both open the info panel for this miner.
		lockBT.GetComponent<Button>().onClick.AddListener(() => {
			GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().Build(data, false);
		});
		selectBT.GetComponent<Button>().onClick.AddListener(() => {
			// Team changes are refused while isBoss is anything other than Not.
			if (GlobalGame.isBoss != GlobalGame.BossStatusType.Not) {
				GlobalTips.addTipLite(GlobalCSV.Translate("TeamChangeTipLite"));
				return;
			}
			GlobalGame.exchangeMiner(data);
		});
		mask.GetComponent<Button>().onClick.AddListener(() => {
			GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().Build(data, false);
		});
	}

	// Update is called once per frame
	void Update () {
		// Inactive cells skip the per-frame polling.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		UpdateUI ();
	}

	void ShowUpgrade10()
	{
		// The ×10 button is hidden below level 10 and above levelMax - 10, so ten steps from the
		// current Level never pass levelMax. For example, with a cap of 100 it shows only for
		// levels 10 to 90.
		if (data.Level < 10 || data.Level > GlobalConfig.levelMax - 10) {
			if (upgradeTimer != null)
			{
				GlobalTimers.RemoveTimer(upgradeTimer);
				upgradeTimer = null;
			}
			upgradeBT10.SetActive(false);
			// The level text shifts left while the ×10 button is visible and returns here when it
			// is hidden.
			levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-210f, levelText.GetComponent<RectTransform>().anchoredPosition.y);
			return;
		}
		upgradeBT10.SetActive(true);
		levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-320f, levelText.GetComponent<RectTransform>().anchoredPosition.y);
		if (upgradeTimer != null)
		{
			// An existing timer is Reset rather than replaced, so each cell keeps at most one
			// timer.
			upgradeTimer.Reset();
		} else
		{
			// When the timer fires, the callback hides the button, restores the text position,
			// removes itself and clears the field so the next upgrade creates a new timer.
			upgradeTimer = GlobalTimers.AddTimer(() =>
			{
				upgradeBT10.SetActive(false);
				levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-210f, levelText.GetComponent<RectTransform>().anchoredPosition.y);
				if (upgradeTimer != null)
				{
					GlobalTimers.RemoveTimer(upgradeTimer);
					upgradeTimer = null;
				}
			}, 2500f, -1, 1);
		}
	}

	void UpdateLevelChangeUI()
	{
		// Me pays diamonds based on level alone, while other miners pay coins computed from their
		// data.
		coinText.GetComponent<Text>().text = isMe ? GlobalGame.cardDiamondWithLevel(data.Level, 1).ToString() : GlobalConfig.ValuePowerToString(GlobalGame.cardCoinWithData(data, 1));
		// A Level of 0 is displayed as 1.
		levelText.GetComponent<Text>().text = GlobalCSV.Translate("LV") + (data.Level != 0 ? data.Level : 1).ToString();
		attackText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(GlobalGame.minerAttackWithMinerData(data, false, false));
		// The single upgrade button disappears once the miner reaches levelMax.
		upgradeBT.SetActive(data.Level < GlobalConfig.levelMax);
		// The ×10 cost is updated only while that button is showing.
		if (upgradeBT10.activeInHierarchy) {
			upgradeCoinText10.GetComponent<Text>().text = isMe ? GlobalGame.cardDiamondWithLevel(data.Level, 10).ToString() : GlobalConfig.ValuePowerToString(GlobalGame.cardCoinWithData(data, 10));
		}
		if (data.Type == (int)GlobalConfig.MinerType.Me) {
			// Me shows the team count in place of a value. UpdateValueChange skips Me so this text
			// is not overwritten.
			valueText.GetComponent<Text>().text = GlobalData.user.TeamCount.ToString();
		}
	}

	void UpdateStatusChange()
	{
		bool isTeam = data.statusList [GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team;
		// The select button stays enabled when the team has room, or when this miner is already on
		// the team even if the team is full.
		selectBT.GetComponent<Button>().interactable = GlobalGame.canAddMinerTeam() ? true : isTeam;
		selectImage.SetActive(isTeam);
	}

	public void UpdateValueChange()
	{
		starText.GetComponent<Text>().text = GlobalGame.starStringWithMiner(data);
		if (data.Type != (int)GlobalConfig.MinerType.Me) {
			valueText.GetComponent<Text>().text = data.Value.ToString();
		}
	}

	public void UpdateStarChange()
	{
		starText.GetComponent<Text>().text = GlobalGame.starStringWithMiner(data);
	}

	public void UpdateNameChange()
	{
		if (data.Type != (int)GlobalConfig.MinerType.Me) {
			nameText.GetComponent<Text>().text = GlobalGame.MinerName(data);
		}
	}

	void UpdateUI()
	{
		// A button is interactable only when the player can afford one step in the matching
		// currency.
		upgradeBT.GetComponent<Button>().interactable =isMe ?  GlobalData.user.Diamond >= GlobalGame.cardDiamondWithLevel(data.Level, 1) : GlobalData.user.CoinValue >= GlobalGame.cardCoinWithData(data, 1);
		// A non-Me miner at or above the player's own level is greyed out but can still be tapped
		// if affordable. For example, miner level 20 with player level 20 is grey.
		bool greyByLevel = data.Level >= GlobalData.me.Level && !isMe;
		upgradeBT.GetComponent<Image>().material = (!upgradeBT.GetComponent<Button>().interactable || greyByLevel) ? (GlobalResources.resourceForKey("Material/Gray") as Material) : null;
		upgradeImage.GetComponent<Image>().material = (!upgradeBT.GetComponent<Button>().interactable || greyByLevel) ? (GlobalResources.resourceForKey("Material/Gray") as Material) : null;
		if (upgradeBT10.activeInHierarchy) {
			upgradeBT10.GetComponent<Button>().interactable =isMe ? GlobalData.user.Diamond >= GlobalGame.cardDiamondWithLevel(data.Level, 10) : GlobalData.user.CoinValue >= GlobalGame.cardCoinWithData(data, 10);
			// For ×10 the check looks ahead ten levels. A miner at 15 with the player at 20 gives
			// 25 > 20, so the button turns grey.
			bool greyByLevel10 = data.Level + 10 > GlobalData.me.Level && !isMe;
			upgradeBT10.GetComponent<Image>().material = (!upgradeBT10.GetComponent<Button>().interactable || greyByLevel10) ? (GlobalResources.resourceForKey("Material/Gray") as Material) : null;
			upgradeImage10.GetComponent<Image>().material = (!upgradeBT10.GetComponent<Button>().interactable || greyByLevel10) ? (GlobalResources.resourceForKey("Material/Gray") as Material) : null;
		}
		// The team status is refreshed after the buttons.
		UpdateStatusChange ();
	}

	public void Build(MinerData _data)
	{
		data = _data;
		// The Me entry shifts its head image and takes its icon from the user's Weapon instead of
		// the miner type.
		if (data.Type == (int)GlobalConfig.MinerType.Me) {
			headImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(20f, headImage.GetComponent<RectTransform>().anchoredPosition.y);
			nameText.GetComponent<Text>().text = GlobalCSV.Translate(((GlobalConfig.MinerType)data.Type).ToString());
			valueIcon.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/icon_team") as GameObject).GetComponent<SpriteRenderer>().sprite;
			cardIconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + GlobalData.user.Weapon.ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
		} else {
			nameText.GetComponent<Text>().text = GlobalGame.MinerName(data);
			cardIconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + data.Type.ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
		}
		starText.GetComponent<Text>().color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
		nameText.GetComponent<Text>().color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
		// isMe is set before UpdateLevelChangeUI and UpdateUI run, because both of them read it.
		isMe = data.Type == (int)GlobalConfig.MinerType.Me;
		selectBT.SetActive(!isMe);
		mask.GetComponent<Button>().interactable = !isMe;
		coinImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey(isMe ? "Prefabs/diamond" : "Prefabs/gold") as GameObject).GetComponent<SpriteRenderer>().sprite;
		hireText.GetComponent<Text>().text = GlobalCSV.Translate("Hire");
		headImage.GetComponent<Image>().color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
		// A reused cell must not carry the ×10 button or timer of the miner it showed before.
		upgradeBT10.SetActive(false);
		levelText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-210f, levelText.GetComponent<RectTransform>().anchoredPosition.y);
		// The ×10 cost icon copies the single-step currency icon chosen above.
		upgradeCoinImage10.GetComponent<Image>().sprite = coinImage.GetComponent<Image>().sprite;
		if (upgradeTimer != null)
		{
			GlobalTimers.RemoveTimer(upgradeTimer);
			upgradeTimer = null;
		}
		UpdateLevelChangeUI();
		UpdateValueChange();
		UpdateStarChange();
		UpdateUI();
	}

	public override void SetHeight(float height)
	{
		// The height is fixed at 140 and the requested height is applied as vertical scale. For
		// example, a height of 70 gives a scale of 0.5.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, 140f);
		gameObject.transform.localScale = new Vector3(1f, height / 140f, 1f);
	}
}
