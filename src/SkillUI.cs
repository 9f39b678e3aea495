/*
 * Drives one skill button: Build sets the icon, restores any running cooldown from saved start
 * times, wires the tap, long-press, refresh and lock buttons and creates a floating info panel.
 * Each frame Update drains the cooldown at the skill-recovery buff rate, draws the radial cooldown
 * overlay, decides whether the skill may be used and keeps the info panel on screen. DoSkill
 * starts a skill and its cooldown and stores a start time, and UpdateCD lets outside code shorten
 * the cooldown from those times. A rewarded ad from the refresh button clears the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillUI : MonoBehaviour {
	public GameObject CDImage;
	public GameObject CDText;
	public GameObject nameText;
	public GameObject iconImage;
	public GameObject refreshBT;
	public GameObject lockBT;
	public GameObject refreshText;

	private GlobalConfig.SkillType type;
	private bool has;
	/// <summary>
	/// Full cooldown length of the current run, used as the denominator of the overlay fill.
	/// </summary>
	private float cd;
	/// <summary>
	/// Remaining cooldown; zero means ready.
	/// </summary>
	private float cdCurrent;
	/// <summary>
	/// Last position used to place infoUI, so the panel is only moved when this button moves.
	/// </summary>
	private Vector3 positionBase=Vector3.zero;

	/// <summary>
	/// Start time of the Dig skill; unlike Craze and FastTime it is kept only on this component and
	/// not saved to user data.
	/// </summary>
	public int digDate;

	public GameObject infoUI;

	void Start () {
	
	}

	/// <summary>
	/// Recomputes the remaining cooldown from start times but can only lower cdCurrent, never raise
	/// it. With cooldown C and recovery r, a skill is still cooling while elapsed &lt; C/r and has
	/// C − ceil(elapsed·r) left; for C=60, r=2 and 10 seconds elapsed that is 60 − 20 = 40. A skill
	/// no longer cooling leaves cdTime at 0, which zeroes cdCurrent.
	/// </summary>
	public void UpdateCD() {
		if (has) {
			int cdTime = 0;
			// Measured one second before the current time.
			int now=GlobalConfig.TimeNow()-1;
			float recovery=GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.SkillRecovery);
			if(type == GlobalConfig.SkillType.Craze){
				if(now-GlobalData.user.SkillCrazeDate<GlobalConfig.skillCoolDownDic[type]/recovery){
					cd=GlobalConfig.skillCoolDownDic[type];
					cdTime=(int)cd-Mathf.CeilToInt((now-GlobalData.user.SkillCrazeDate)*recovery);
				}
			}else
			if(type== GlobalConfig.SkillType.FastTime){
				if(now-GlobalData.user.SkillDiamondDate<GlobalConfig.skillCoolDownDic[type]/recovery){
					cd=GlobalConfig.skillCoolDownDic[type];
					cdTime=(int)cd-Mathf.CeilToInt((now-GlobalData.user.SkillDiamondDate)*recovery);
				}
			}else
			if (type == GlobalConfig.SkillType.Dig) {
				if(now-digDate< GlobalConfig.skillCoolDownDic[type]/recovery){
					cd=GlobalConfig.skillCoolDownDic[type];
					cdTime=(int)cd-Mathf.CeilToInt((now-digDate)*recovery);
				}
			}
			
			if(cdTime<cdCurrent){
				cdCurrent=cdTime;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		// Keeps the info panel above this button, clamped horizontally to the screen width centred
		// on 0. For width 640, panel width 400 and button x −200, the left edge −400 passes −320,
		// so the panel is placed at x −120.
		if (infoUI != null && infoUI.activeInHierarchy) {
			Vector3 pos=GlobalStatic.positionBase(gameObject.GetComponent<RectTransform>());
			if(!positionBase.Equals(pos)){
				positionBase=pos;
				float y=pos.y+gameObject.GetComponent<RectTransform>().sizeDelta.y/2;
				if(pos.x-infoUI.GetComponent<InfoUI>().size.x/2 < -GlobalConfig.width/2){
					infoUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(-GlobalConfig.width/2+infoUI.GetComponent<InfoUI>().size.x/2,y);
				}else
				if(pos.x+infoUI.GetComponent<InfoUI>().size.x/2 > GlobalConfig.width/2){
					infoUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(GlobalConfig.width/2-infoUI.GetComponent<InfoUI>().size.x/2,y);
				}else
				infoUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(pos.x,y);
			}
		}

		// Usable when nothing is loading, or during the skill guide step; FastTime is also blocked
		// in any boss state.
		bool isActive = GlobalGame.loading == GlobalGame.LoadType.Not || GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideSkill;
		if (GlobalGame.isBoss != GlobalGame.BossStatusType.Not) {
			if(type==GlobalConfig.SkillType.FastTime){
				isActive = false;
			}
		}

		// With a player present, it must also have no skill running (skill is All) and be neither
		// winning nor digging.
		if (isActive && GlobalController.main.player != null) {
			isActive=(GlobalController.main.player.skill==GlobalConfig.SkillType.All && GlobalController.main.player.status!=MinerInfo.MinerStatus.Win && GlobalController.main.player.status!=MinerInfo.MinerStatus.Dig);
		}

		// Cooldown drains faster with a higher recovery buff, matching the recovery factor in
		// UpdateCD and Build.
		cdCurrent -= Time.deltaTime*GlobalGame.valueWithBuffItem (GlobalConfig.ItemBuffType.SkillRecovery);
		if (cdCurrent < 0) {
			cdCurrent = 0;
		}

		bool showCD = cdCurrent != 0;
		CDImage.SetActive(showCD);
		CDText.SetActive (showCD);
		if(showCD)
		{
			// Fill runs from 1 at the start of a cooldown down to 0.
			CDImage.GetComponent<Image> ().fillAmount = cdCurrent / cd;
			CDText.GetComponent<Text>().text = GlobalMath.TimestampToStringMin(cdCurrent);
		}
		if (isActive) {
			isActive = showCD == false;
		}
		// has is refreshed after this, so interactability uses the previous frame's value.
		iconImage.GetComponent<Button> ().interactable = isActive && has;
		has = GlobalGame.hasSkill(type);
		lockBT.SetActive (!has);
	}

	public void DoSkill() {
		// Repeats Update's loading gate; the player's own doSkill decides the rest, and a refusal
		// starts no cooldown.
		if(GlobalGame.loading != GlobalGame.LoadType.Not &&  GlobalData.user.Progress != (int)GlobalConfig.ProgressType.GuideSkill ){
			return ;
		}
		if (cdCurrent != 0) {
			return ;
		}
		if (GlobalController.main.player == null) {
			return ;
		}
		if (GlobalController.main.player.doSkill (type) == false) {
			return;
		}
		Umeng.Analytics.Event ("mSkill", type.ToString ());
		// Starts a full cooldown; with veltatiaTest set it is zero instead.
		cd = cdCurrent= GlobalConfig.skillCoolDownDic[type];
		if(GlobalConfig.veltatiaTest){
			cd=cdCurrent=0;
		}
		switch (type) {
		case GlobalConfig.SkillType.Dig:
			// Dig only stamps digDate locally; during the skill guide step it also advances
			// progress, releases loading and refreshes the miners' buttons.
			digDate=GlobalConfig.TimeNow();
			Debug.Log("设置digDate为:"+digDate);
			if(GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideSkill){
				GlobalData.UserAddProgress();
				GlobalGame.loading=GlobalGame.LoadType.Not;
				GlobalController.minersUI.SetActiveBTs();
			}
			break;
		case GlobalConfig.SkillType.Craze:
			GlobalAudio.playSound(GlobalAudio.SoundType.SoundType_Craze);
			// With veltatiaTest set, Craze and FastTime return before their start time is saved,
			// so no cooldown survives a rebuild.
			if(GlobalConfig.veltatiaTest==true){
				return ;
			}
			GlobalData.user.SkillCrazeDate=GlobalConfig.TimeNow();
			GlobalData.UpdateUser();
			break;
		case GlobalConfig.SkillType.FastTime:
			// FastTime holds loading at Win, which closes the loading gate in Update for this
			// button.
			GlobalGame.loading=GlobalGame.LoadType.Win;
			GlobalAudio.playSound(GlobalAudio.SoundType.SoundType_FastTime);
			if(GlobalConfig.veltatiaTest==true){
				return ;
			}
			GlobalData.user.SkillDiamondDate=GlobalConfig.TimeNow();
			GlobalData.UpdateUser();
			break;
		}
	}

	public void Build(GlobalConfig.SkillType _type) {
		type = _type;
		Image cdp = CDImage.GetComponent<Image> (); 
		// Icon and cooldown overlay share the sprite from Prefabs/bt_ plus the skill's numeric
		// value.
		Sprite sp = ((GameObject)GlobalResources.resourceForKey("Prefabs/bt_"+(int)_type)).GetComponent<SpriteRenderer>().sprite;
		iconImage.GetComponent<Image> ().sprite = sp;
		cdp.sprite = sp;

		// Restores a running Craze or FastTime cooldown from the saved start time, using the same
		// C − elapsed·r rule as UpdateCD but without rounding; Dig is not restored here.
		int now = GlobalConfig.TimeNow();
		float recovery=GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.SkillRecovery);
		if (type == GlobalConfig.SkillType.Craze){
			if(now-GlobalData.user.SkillCrazeDate<GlobalConfig.skillCoolDownDic[type]/recovery){
				cd=GlobalConfig.skillCoolDownDic[type];
				cdCurrent=cd-(now-GlobalData.user.SkillCrazeDate)*recovery;
			}
		}else
		if (type == GlobalConfig.SkillType.FastTime){
			if(now-GlobalData.user.SkillDiamondDate<GlobalConfig.skillCoolDownDic[type]/recovery){
				cd=GlobalConfig.skillCoolDownDic[type];
				cdCurrent=cd-(now-GlobalData.user.SkillDiamondDate)*recovery;
			}
		}

		refreshText.GetComponent<Text>().text=GlobalCSV.Translate ("Refresh");
		nameText.GetComponent<Text>().text = GlobalCSV.Translate(type.ToString());

		iconImage.GetComponent<HDButton> ().onClick.AddListener (delegate() {
			DoSkill();
		});
		iconImage.GetComponent<HDButton>().onLongTouch.AddListener(delegate() {
			GlobalController.mainUI.hideSkillsInfo(type);
			infoUI.GetComponent<InfoUI>().show();
		});
		refreshBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			// Same prompt-then-ad flow as the free shop entry: confirmation only when both
			// IsForSale and IsShowADTip are set.
			if(!GlobalConfig.IsForSale || !GlobalConfig.IsShowADTip){
				ShowADRefresh();
			}else{
				GlobalGame.loading=GlobalGame.LoadType.Normal;
				GlobalTips.addTip(GlobalCSV.Translate("ADRefresh")+"\n"+GlobalCSV.Translate("AD"),GlobalCSV.Translate("OK"),delegate(GameObject gg, bool isvideo2) {
					GlobalTips.removeTip(gg);
					// ShowADRefresh holds loading again only while an ad plays.
					GlobalGame.loading=GlobalGame.LoadType.Not;
					ShowADRefresh();
				},true,delegate(GameObject gg) {
					GlobalTips.removeTip(gg);
					GlobalGame.loading=GlobalGame.LoadType.Not;
				});
			}
		});
		refreshBT.SetActive (false);

		lockBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			GlobalController.mainUI.hideSkillsInfo(type);
			infoUI.GetComponent<InfoUI>().show();
		});

		#region 介绍
		// Each Build creates a fresh panel under mainUI listing the skill name, unlock level and
		// two description lines, then leaves it hidden.
		infoUI = Instantiate(GlobalController.infoUI);
		infoUI.transform.SetParent(GlobalController.mainUI.transform);
		infoUI.transform.localScale=Vector3.one;
		// Z is reset to 0 while x and y are kept.
		infoUI.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (infoUI.GetComponent<RectTransform> ().anchoredPosition3D.x, infoUI.GetComponent<RectTransform> ().anchoredPosition3D.y, 0);
		infoUI.GetComponent<InfoUI>().Build(GlobalCSV.Translate(type.ToString())+"\n"+string.Format(GlobalCSV.Translate("SkillUnlock"), GlobalGame.skillUnlockLevelDic[type])+"\n\n"+GlobalCSV.Translate ("Skill"+type.ToString()+"1")+"\n"+GlobalCSV.Translate ("Skill"+type.ToString()+"2"),new Vector2(400,0),30);
		infoUI.SetActive (false);

		#endregion

		// Refreshes once so the button state is set before the first frame.
		Update ();
	}

	/// <summary>
	/// Does nothing without a loaded ad. Loading is held and music muted while it plays, and both
	/// are restored whatever the result.
	/// </summary>
	private void ShowADRefresh(){
		if (GlobalAD.IsLoaded () == false) {
			return;
		}
		Umeng.Analytics.Event ("mVideoRefresh", type.ToString ());
		GlobalGame.loading = GlobalGame.LoadType.Normal;
		GlobalAudio.BGMVolume(0);
		GlobalAD.Show (delegate(bool success) {
			GlobalAudio.BGMVolume(1);
			GlobalGame.loading = GlobalGame.LoadType.Not;
			if (success == true) {
				// A tiny positive remainder instead of 0, which the Update call below drains,
				// clearing the overlay.
				cdCurrent = 0.000001f;
				if( type == GlobalConfig.SkillType.Craze){
					// A start time of 0 makes the elapsed time huge, so Build and UpdateCD treat
					// the saved cooldown as over.
					GlobalData.user.SkillCrazeDate=0;
					GlobalData.UpdateUser();
				}else if(type == GlobalConfig.SkillType.FastTime){
					GlobalData.user.SkillDiamondDate=0;
					GlobalData.UpdateUser();
				}
				Update ();
			}
		});
	}

}
