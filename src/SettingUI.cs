/*
 * Configures one settings-menu entry from its inspector-set type: Start sets the translated title,
 * icon state and click behaviour for that single case, and each toggle writes the new value
 * through GlobalPrefs or GlobalAudio before a reset helper re-reads it to flip iconImage and
 * iconImage2. The Share entry also refreshes its title in Update to show a cooldown countdown, and
 * ShowShare grants the diamond reward when a share succeeds after that cooldown.
 */
using DG.Tweening;
using Debuger;
using Umeng;
using UnityEngine.UI;
using UnityEngine;

public class SettingUI : MonoBehaviour
{
	/// <summary>
	/// Every value has a case in Start, but Forum's case sets no title, so its text stays as
	/// authored.
	/// </summary>
	public enum SettingType{
		Music = 0,
		Rate = 1,
		Share = 2,
		Feedback = 3,
		Effect = 4,
		Sound = 5,
		Shake = 6,
		Setting = 7,
		Difficulty = 8,
		Auto = 9,
		AD = 10,
		Forum = 11,
	}

	public SettingType type;	
	/// <summary>
	/// On/off icon pair: iconImage shows while the setting is on, iconImage2 while it is off; only
	/// Music, Sound, Shake and AD use them.
	/// </summary>
	public GameObject iconImage;
	public GameObject iconImage2;
	public GameObject titleText;

	void Start ()
	{
		switch (type) {
		case SettingUI.SettingType.Auto:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingAuto");
			// Auto and Setting open the same SettingsUI panel; the flag picks its auto-sell page
			// or its main page.
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalController.settingUI.ShowSettingAuto(true);
			});
			break;
		case SettingUI.SettingType.Setting:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingSetting");
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalController.settingUI.ShowSettingAuto(false);
			});
			break;
		case SettingUI.SettingType.Difficulty:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("Difficulty");
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalController.difficultyUI.Show();
			});
			break;
		case SettingUI.SettingType.Music:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingMusic");
			resetMusicImage ();
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				// Toggles by writing the negation of the stored value, then refreshes the icons
				// from the stored value.
				GlobalAudio.BGMVolume (!GlobalPrefs.VolumeBGM ());
				resetMusicImage ();
			});
			break;
		case SettingUI.SettingType.Sound:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingSound");
			resetSoundImage ();
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalAudio.SoundVolume (!GlobalPrefs.VolumeSound ());
				resetSoundImage ();
			});
			break;
		case SettingUI.SettingType.Shake:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingShake");
			resetShakeImage ();
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalPrefs.Vibrate (!GlobalPrefs.Vibrate ());
				resetShakeImage ();
			});
			break;
		case SettingUI.SettingType.AD:
			// The title depends on the WifiAD flag and is recomputed after each toggle so it stays
			// in step with the icons.
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate (!GlobalPrefs.WifiAD () ? "SettingADWifi" : "SettingAD");
			resetADImage ();
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				GlobalPrefs.WifiAD (!GlobalPrefs.WifiAD ());
				resetADImage ();
				titleText.GetComponent<Text> ().text = GlobalCSV.Translate (!GlobalPrefs.WifiAD () ? "SettingADWifi" : "SettingAD");
			});
			break;
		case SettingUI.SettingType.Rate:
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// On iPhone the rewarding text appears only while the build is for sale and the
				// user has not rated yet.
				titleText.GetComponent<Text> ().text = GlobalConfig.IsForSale && !GlobalPrefs.Rate ()? GlobalCSV.Translate ("SettingRate") : GlobalCSV.Translate ("SettingRateNormal");
			} else {
				titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingRateNormal");
			}
			// Visible on iPhone or when the Android channel is GooglePlay or TapTap; listeners
			// below are added only on iPhone or Android.
			gameObject.SetActive (Application.platform == RuntimePlatform.IPhonePlayer || GlobalConfig.androidChannel == GlobalConfig.AndroidChannel.GooglePlay || GlobalConfig.androidChannel == GlobalConfig.AndroidChannel.TapTap);
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
					// A first rating on a for-sale build goes through a tip stating
					// diamondRewardRate; only confirming it opens the review page, sets Rate and
					// RateIOS so this branch is skipped afterwards, and switches the title to the
					// plain text.
					if(GlobalConfig.IsForSale && !GlobalPrefs.Rate()){
						int reward = GlobalConfig.diamondRewardRate;
						GlobalTips.addTip(string.Format(GlobalCSV.Translate("SettingRateTip") , reward),GlobalCSV.Translate("OK"),delegate(GameObject g , bool isvideo) {
							Analytics.Event("mRate");
							Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + GlobalConfig.AppID_IOS);
							GlobalTips.removeTip(g);
							GlobalPrefs.Rate(true);
							GlobalPrefs.RateIOS(true);
							titleText.GetComponent<Text>().text = GlobalCSV.Translate ("SettingRateNormal");
						});
					}else{
						Analytics.Event("mRate");
						Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + GlobalConfig.AppID_IOS);
					}
				});
			} else if (Application.platform == RuntimePlatform.Android) {
				gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
					Analytics.Event("mRate");
					// Other channels log the event but open nothing.
					switch(GlobalConfig.androidChannel)
					{
					case GlobalConfig.AndroidChannel.GooglePlay:
						Application.OpenURL ("https://play.google.com/store/apps/details?id=com.RenvaRel.MineLost&rdid=com.RenvaRel.MineLost");
						break;
					case GlobalConfig.AndroidChannel.TapTap:
						Application.OpenURL ("https://www.taptap.com/app/48172/review");
						break;
					}
				});
			}
			break;
		case SettingUI.SettingType.Forum:
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				Application.OpenURL("https://www.taptap.com/app/48172/topic");
			});
			break;
		case SettingUI.SettingType.Share:
			// Update overwrites this title every frame on the reward path, adding a countdown
			// while on cooldown.
			titleText.GetComponent<Text> ().text = GlobalConfig.IsForSale || Application.platform == RuntimePlatform.Android ? GlobalCSV.Translate ("SettingShare") : GlobalCSV.Translate ("SettingShareNormal");
			gameObject.SetActive (true);
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				
				// If a reward could apply and the cooldown has passed, a tip announcing
				// diamondRewardShare comes first and sharing starts only once it is confirmed;
				// otherwise sharing starts at once.
				if(GlobalConfig.IsForSale || Application.platform == RuntimePlatform.Android){
					int now = GlobalConfig.TimeNow();
					if(now >= GlobalData.user.ShareDate){
						GlobalTips.addTip(string.Format(GlobalCSV.Translate("SettingShareTip") , GlobalConfig.diamondRewardShare),GlobalCSV.Translate("OK"),delegate(GameObject g , bool isvideo) {
							GlobalTips.removeTip(g);
							ShowShare();
						});
					}else{
						ShowShare();
					}
				}else{
					ShowShare();
				}

			});
			break;
		case SettingUI.SettingType.Feedback:
			titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingFeedback");
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					Application.OpenURL("mailto:" + GlobalConfig.feedbackEmail );
				}else{
					Application.OpenURL("mailto:" + GlobalConfig.feedbackEmail );
				}
			});
			break;
		case SettingUI.SettingType.Effect:
			titleText.GetComponent<Text> ().text = string.Format(GlobalCSV.Translate ("SettingEffect") , GlobalCSV.Translate("SettingEffect" + GlobalConfig.effect.ToString()));
			gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
				// Cycles the effect level downward with wrap-around: a stored 1 becomes 0, and a
				// stored 0 becomes (int)EffectType.High; the result is saved, applied to
				// GlobalConfig.effect, then shown.
				int next = GlobalPrefs.Effect() - 1;
				if(next < 0){
					next = (int)GlobalConfig.EffectType.High;
				}
				GlobalPrefs.Effect(next);
				GlobalConfig.effect = (GlobalConfig.EffectType)next;
				titleText.GetComponent<Text> ().text = string.Format(GlobalCSV.Translate ("SettingEffect") , GlobalCSV.Translate("SettingEffect" + GlobalConfig.effect.ToString()));
			});
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Each reset helper reads the stored flag, so exactly one icon of the pair is active.
	/// </summary>
	void resetMusicImage(){
		iconImage.SetActive (GlobalPrefs.VolumeBGM ());
		iconImage2.SetActive (!GlobalPrefs.VolumeBGM ());
	}

	void resetSoundImage(){
		iconImage.SetActive (GlobalPrefs.VolumeSound ());
		iconImage2.SetActive (!GlobalPrefs.VolumeSound ());
	}

	void resetShakeImage(){
		iconImage.SetActive (GlobalPrefs.Vibrate ());
		iconImage2.SetActive (!GlobalPrefs.Vibrate ());
	}

	void resetADImage(){
		iconImage.SetActive (GlobalPrefs.WifiAD ());
		iconImage2.SetActive (!GlobalPrefs.WifiAD ());
	}

	void ShowShare(){
		UnityEngine.Debug.Log ("Share");
		// Only a successful share can grant the reward; a failure just shows ShareError.
		GlobalShare.ShowShare (delegate(bool success , Platform platform) {
			if(success){

				UnityEngine.Debug.Log ("xxxxxx  share success");

				Analytics.Event("mShare" , platform.ToString());
				if(GlobalConfig.IsForSale || Application.platform == RuntimePlatform.Android){
					int now = GlobalConfig.TimeNow();
					// ShareDate moves 21600 TimeNow units past now, e.g. now 1000 gives 22600, so
					// successes before then only show ShareSuccess; the diamonds go to the user
					// data, the gold UI, a tip and a count animation at the diamond icon.
					if(now >= GlobalData.user.ShareDate){
						GlobalData.user.ShareDate = now + 21600 ;
						int reward = GlobalConfig.diamondRewardShare;
						GlobalData.UserAddDiamond(reward);
						GlobalController.goldUI.UpdateDiamond(reward);
						GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"),reward),GlobalCSV.Translate("OK"));
						GlobalController.animationUI.animationCountText(new ValuePower( reward) , GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()),false,true);
					}else{
						GlobalTips.addTipLite(GlobalCSV.Translate("ShareSuccess"));
					}
				}else{
					GlobalTips.addTipLite(GlobalCSV.Translate("ShareSuccess"));
				}
			}else{
				UnityEngine.Debug.Log ("xxxxxx  share fail:");
				GlobalTips.addTipLite(GlobalCSV.Translate("ShareError"));
			}
		});
	}

	/// <summary>
	/// For an active Share entry on the reward path, shows ShareDate minus now via
	/// TimestampToString, e.g. 22600 - 1000 = 21600, and restores the reward title once now reaches
	/// ShareDate.
	/// </summary>
	void Update(){
		if (!gameObject.activeInHierarchy) {
			return;
		}
		if (type == SettingUI.SettingType.Share) {
			if(GlobalConfig.IsForSale || Application.platform == RuntimePlatform.Android){
				int now = GlobalConfig.TimeNow();
				if(now >= GlobalData.user.ShareDate){
					titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingShare");
				}else{
					titleText.GetComponent<Text> ().text = GlobalCSV.Translate ("SettingShareNormal")+ "[" + GlobalMath.TimestampToString(GlobalData.user.ShareDate - now) + "]";
				}
			}
		}
	}
}
