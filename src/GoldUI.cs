/*
 * Shows the user's gold and diamond totals. Gold goes through GlobalConfig.ValuePowerToString, and
 * diamonds show as a plain number below 1,000,000 and through GlobalMath.intToString from there
 * up. Start writes the first values, or a fixed text when there is no user data, and Update keeps
 * them current. UpdateCoin and UpdateDiamond ignore the amount and only shake the matching
 * display. The tween flags are reset when each shake ends.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public partial class GoldUI : MonoBehaviour
{
	public GameObject goldIcon;
	public GameObject diamondIcon;
	public GameObject goldText;
	public GameObject diamondText;

	ValuePower coinValue;
	int diamondCount;

	bool goldTweener;
	bool diamondTweener;

	void Start()
	{
		if (GlobalData.user != null)
		{
			coinValue = new ValuePower(GlobalData.user.Coin, GlobalData.user.CoinPower);
			goldText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(coinValue);
		}
		else
		{
			goldText.GetComponent<Text>().text = "数据异常";
		}

		if (GlobalData.user != null)
		{
			diamondCount = GlobalData.user.Diamond;
			// For example, 999999 is shown as it is, while 1000000 goes through intToString.
			diamondText.GetComponent<Text>().text = diamondCount < 1000000 ? diamondCount.ToString() : GlobalMath.intToString(diamondCount);
		}
		else
		{
			diamondText.GetComponent<Text>().text = "数据异常";
		}
	}

	void Update()
	{
		// Both texts are rewritten every frame from GlobalData.user, so the values set in Start
		// last only until the first Update; without user data Start's text stays.
		if (GlobalData.user == null) return;
		goldText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(GlobalData.user.CoinValue);

		diamondCount = GlobalData.user.Diamond;
		diamondText.GetComponent<Text>().text = diamondCount < 1000000 ? diamondCount.ToString() : GlobalMath.intToString(diamondCount);
	}

	public void UpdateCoin(ValuePower add)
	{
		ShakeGold();
	}

	public void UpdateDiamond(int add)
	{
		ShakeDiamond();
	}

	void OnGoldComplete()
	{
		goldTweener = false;
	}

	void OnDiamondComplete()
	{
		diamondTweener = false;
	}
}
