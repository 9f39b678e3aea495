/*
 * Sets up the share screen: translated labels, the player's own share key with a copy button and
 * an info popup, an input for redeeming another key, and a share button whose platform list
 * depends on whether the game runs on Android.
 */
using DG.Tweening;
using Debuger;
using Umeng;
using UnityEngine.UI;
using UnityEngine;

public class ShareUI : MonoBehaviour
{
	public GameObject shareInfoText;
	public GameObject shareKeyMeText;
	public GameObject shareKeyEnterText;
	public GameObject shareKeyMe;
	public GameObject shareKeyMeBT;
	public GameObject shareKeyMeInfo;
	public GameObject shareKeyEnter;
	public GameObject shareBT;
	public GameObject shareBTText;
	public GameObject copyBT;
	public GameObject copyBTText;
	public GameObject checkBT;
	public GameObject checkBTText;

	void Start ()
	{
		shareBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			// Passes no result callback, so this screen does nothing with the share outcome.
			GlobalShare.ShowShare(null);
		});

		copyBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			GlobalTransport.CopyToClipboard(GlobalConfig.shareKey);
			GlobalTips.addTip(GlobalCSV.Translate("CopyEnd"),GlobalCSV.Translate("OK"));
		});

		checkBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			// A valid key shows a success tip, calls GlobalGame.sharedMiner and logs mShareKey;
			// the input is cleared after either outcome.
			if(GlobalGame.checkShareKey(shareKeyEnter.GetComponent<InputField>().text)){
				GlobalTips.addTip(GlobalCSV.Translate("ShareKeySuccess"),GlobalCSV.Translate("OK"));
				GlobalGame.sharedMiner();
				Analytics.Event("mShareKey");
			}else{
				GlobalTips.addTip(GlobalCSV.Translate("ShareKeyError"),GlobalCSV.Translate("OK"));
			}
			shareKeyEnter.GetComponent<InputField>().text = string.Empty;
		});

		// Tap and long press both open the same info popup, which Start builds with the share key.
		shareKeyMeBT.GetComponent<HDButton>().onClick.AddListener(()=>{
			shareKeyMeInfo.GetComponent<InfoUI>().show();
		});
		shareKeyMeBT.GetComponent<HDButton>().onLongTouch.AddListener(()=>{
			shareKeyMeInfo.GetComponent<InfoUI>().show();
		});



		shareBTText.GetComponent<Text>().text = GlobalCSV.Translate("Share");
		copyBTText.GetComponent<Text>().text = GlobalCSV.Translate("Copy");
		checkBTText.GetComponent<Text>().text = GlobalCSV.Translate("Check");
		// The ShareInfo text receives the Legendary quality colour as a hex string for its markup.
		shareInfoText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("ShareInfo") , GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Legendary)));
		shareKeyMeText.GetComponent<Text>().text = GlobalCSV.Translate("ShareKeyMe");
		shareKeyEnterText.GetComponent<Text>().text = GlobalCSV.Translate("ShareKeyEnter");
		shareKeyMe.GetComponent<Text>().text = GlobalConfig.shareKey;
		shareKeyMeInfo.GetComponent<InfoUI>().Build(GlobalConfig.shareKey , new Vector2(GlobalConfig.width , 0) , 35);
		Platform[] platforms;
		// Android offers four targets and other platforms seven, in the order listed; the chosen
		// list goes to GlobalShare at the end of Start.
		if (Application.platform == RuntimePlatform.Android) {
			platforms = new Platform[]{
				Platform.SINA,
				Platform.WEIXIN_CIRCLE,
				Platform.WEIXIN,
				Platform.FACEBOOK
			};
		} else {
			platforms = new Platform[]{
				Platform.SINA,
				Platform.WEIXIN,
				Platform.WEIXIN_CIRCLE,
				Platform.QQ,
				Platform.QZONE,
				Platform.FACEBOOK,
				Platform.TWITTER
			};
		}
		GlobalShare.SetSharePlatforms(platforms);
		
	}
}
