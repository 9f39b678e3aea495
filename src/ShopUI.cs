/*
 * Drives one shop entry: Build fills its labels and icon from an IAPInfo and wires its click
 * handler, and Update refreshes its button state every frame while the entry is active. A click
 * takes one of several paths: the free entry plays a rewarded ad, gold entries trade diamonds for
 * gold based on mining progress, and other entries either show Android prompts or go through
 * GlobalIAP when the network is reachable. The ad paths share GlobalGame.loading with the rest of
 * the game, holding it away from Not while a prompt or ad is up and restoring it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour {
	public GameObject nameText;
	public GameObject countText;
	public GameObject priceText;
	public GameObject diamondImage;
	public GameObject freeImage;

	/// <summary>
	/// True only for the entry whose id is MineLost_Diamond0; it switches both the per-frame state
	/// and the click handler to the rewarded-ad path.
	/// </summary>
	private bool isfree=false;
	private IAPInfo data;
	/// <summary>
	/// Gold granted by a gold entry, recomputed each active frame; the click handler pays out this
	/// stored value, not a fresh one.
	/// </summary>
	private ValuePower gold;
	void Start() {
	}

	void Update() {
		// Inactive entries skip the refresh, so gold keeps the value from the last frame the entry
		// was shown.
		if (!gameObject.activeInHierarchy) return ;
		UpdateUI ();
	}


	/// <summary>
	/// Reads data, which only Build sets, so Build has to run before the first active frame.
	/// </summary>
	private void UpdateUI() {
		if (isfree) {
			// The free entry is clickable only while no loading state is held, and is tinted with
			// the (200,200,200,128) colour instead of white when no ad is loaded.
			GetComponent<Button>().interactable=GlobalGame.loading==GlobalGame.LoadType.Not;
            GetComponent<Image>().color = GlobalAD.IsLoaded() ? Color.white : GlobalMath.colorWithRGBA(200, 200, 200, 128);
		}else
		if (data.type == IAPInfo.IAPInfoType.Gold) {
			// Gold on offer is the mining coin rate for all the user's layers times the entry's
			// value times the gold-output buff, so it grows as the user progresses.
			gold = GlobalGame.mineCoinWithLayer(GlobalData.user.LayerAll())*new ValuePower((long)data.value)*GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput);
			// Gold entries stay disabled until the user holds at least the diamond price.
			GetComponent<Button> ().interactable = GlobalData.user.Diamond >= data.priceInt;
			countText.GetComponent<Text> ().text =GlobalConfig. ValuePowerToString(gold);
		}
	}
	public void Build(IAPInfo info) {
		data = info;
		isfree = info.id == "MineLost_Diamond0";
		GetComponent<Image>().sprite = ((GameObject)GlobalResources.resourceForKey("Prefabs/"+info.id)).GetComponent<SpriteRenderer>().sprite;
		nameText.GetComponent<Text> ().text = info.name;
		// Gold entries leave the count text to UpdateUI, which shows the computed gold; other
		// entries show their fixed value.
		if (info.type == IAPInfo.IAPInfoType.Gold) {
			diamondImage.SetActive(true);
		} else {
			countText.GetComponent<Text> ().text = info.value.ToString ();
			diamondImage.SetActive(false);
		}
		priceText.GetComponent<Text> ().text = info.price;
		freeImage.SetActive (isfree);

		// Branches are tried in order: free ad entry, gold for diamonds, Android, reachable
		// network, and finally an offline tip.
		GetComponent<Button> ().onClick.AddListener (delegate() {
			if(isfree){
				if(GlobalAD.IsLoaded()){
					// The ad plays straight away unless both IsForSale and IsShowADTip are set, in
					// which case the user confirms first.
					if(!GlobalConfig.IsForSale || !GlobalConfig.IsShowADTip){
						ShowADDiamond(info);
					}else{
						// Loading stays Normal while the prompt is open. Cancel sets it back to
						// Not; accept sets it back too and hands over to ShowADDiamond, which
						// holds it again while an ad plays.
						GlobalGame.loading=GlobalGame.LoadType.Normal;
						GlobalTips.addTip(string.Format(GlobalCSV.Translate("ADDiamond"),info.value)+"\n"+GlobalCSV.Translate("AD"),GlobalCSV.Translate("OK"),delegate(GameObject g, bool isvideo) {
							GlobalTips.removeTip(g);
							GlobalGame.loading=GlobalGame.LoadType.Not;
							ShowADDiamond(info);
						},true,delegate(GameObject g) {
							GlobalTips.removeTip(g);
							GlobalGame.loading=GlobalGame.LoadType.Not;
						});
					}
				}else{
					GlobalTips.addTipLite(GlobalCSV.Translate("ADNO"));
				}
				
			}else
			if(info.type == IAPInfo.IAPInfoType.Gold) {
				// Checked again here because the button state is only refreshed once per frame.
				if (GlobalData.user.Diamond >= info.priceInt) {
					GlobalData.user.CoinValue +=gold;
					// A negative amount deducts the price; the diamond counter and a floating
					// minus-price label at the diamond icon are updated to match.
					GlobalData.UserAddDiamond(-info.priceInt);
					GlobalController.goldUI.UpdateDiamond(-info.priceInt);
					GlobalController.animationUI.animationCountText(new ValuePower((long)(-info.priceInt)),GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()),false,true);
					GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyGoldTip"), GlobalConfig. ValuePowerToString(gold)),GlobalCSV.Translate("OK"));
				}
			}else
			if(Application.platform==RuntimePlatform.Android){
				if(GlobalConfig.language==GlobalConfig.LanguageType.Zh_Hans){
					GlobalTips.addTip(GlobalCSV.Translate("IAPAndroidTip"),GlobalCSV.Translate("IAPAndroidNow"),delegate(GameObject g, bool isvideo) {
						GlobalTips.removeTip(g);
						GlobalController.eventsUI.androidIAPUI.SetActive(true);
					});
				}else{
					GlobalTips.addTipLite(GlobalCSV.Translate("IAPAndroidTip"));
				}
			}else
			if(GlobalTransport.IsReachability()){
				// Input is masked and a progress note shown until GlobalIAP reports back; both are
				// cleared whatever the outcome.
				GlobalTips.maskActive(true);
				GlobalTips.showTipLite(GlobalCSV.Translate("IAPTipLite"));
				GlobalIAP.doIAP(info,delegate(bool success) {
					GlobalTips.maskActive(false);
					GlobalTips.hideTipLite();
					if(success){
						// Diamond packs call UserAddDoubleDiamond before crediting value; any
						// other product type adds value to CoreCount and saves it with UpdateUser.
						if(info.type == IAPInfo.IAPInfoType.Diamond){
							GlobalData.UserAddDoubleDiamond();
							GlobalData.UserAddDiamond(info.value);
							GlobalController.goldUI.UpdateDiamond(info.value);
							GlobalController.animationUI.animationCountText(new ValuePower((long)info.value),GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()),false,true);
							GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"), info.value),GlobalCSV.Translate("OK"));
						}else{
							GlobalData.user.CoreCount+=info.value;
							GlobalData.UpdateUser();
							GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyCoreTip"), info.value),GlobalCSV.Translate("OK"));
							GlobalController.eventsUI.RefreshCore();
						}
						// Only successful purchases are reported to analytics, with the price, a
						// count of one and the amount granted.
						Umeng.GA.Pay(info.priceInt,1,info.value);
						
					}
				});
			}else{
				GlobalTips.addTip(GlobalCSV.Translate("IAPTip"), GlobalCSV.Translate("OK"));
			}
		});
		// Runs one refresh at once so the button state and gold count are set before the first
		// frame.
		Update ();
	}

	/// <summary>
	/// Returns silently if no ad is ready. While the ad plays, loading is held at Normal, which
	/// disables the free entry, and background music is muted; the callback restores both whether
	/// or not the ad finished, and grants info.value diamonds only on success.
	/// </summary>
	private void ShowADDiamond(IAPInfo info){
		if(GlobalAD.IsLoaded()==false){
			return;
		}
		Umeng.Analytics.Event("mVideoDiamond");
		GlobalGame.loading=GlobalGame.LoadType.Normal;
		GlobalAudio.BGMVolume(0);
		GlobalAD.Show(delegate(bool success) {
			GlobalAudio.BGMVolume(1);
			GlobalGame.loading=GlobalGame.LoadType.Not;
			if(success==true){
				GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"), info.value),GlobalCSV.Translate("OK"));
				GlobalData.UserAddDiamond(info.value);
				GlobalController.goldUI.UpdateDiamond(info.value);
				GlobalController.animationUI.animationCountText(new ValuePower((long)info.value),GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()),false,true);
			}
		});
		
	}
}
