/*
 * Fills a tip dialog with title, content and buttons and routes clicks to caller callbacks,
 * falling back to GlobalTips.removeTip when none is given. Each frame Update shows the video
 * button only while an ad is loaded and, for diamond-priced tips, enables the confirm button only
 * when the user can pay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipUI : MonoBehaviour {
	public GameObject returnButton;
	public GameObject maskReturnButton;
	public GameObject button;
	public GameObject buttonText;
	public GameObject titleText;
	public GameObject contentText;
	public GameObject videoBT;
	public GameObject videoText;
	public GameObject iconImage;
	public GameObject main;
	private bool needVideo=false;
	private int diamondNeed=0;
	void Start() {
	}

	void Update() {
		if(needVideo){
			videoBT.SetActive(GlobalAD.IsLoaded());
		}
		if (diamondNeed != 0) {
			button.GetComponent<Button> ().interactable=GlobalData.user.Diamond>=diamondNeed;
		}
	}

	public void buildWithContentAndCallback(string title,string content, string buttonString, System.Action<GameObject,bool> _callBack = null,bool hasReturn=true,System.Action<GameObject> _returnCallBack=null,bool showVideo=false,bool showIcon=false) {
		contentText.GetComponent<Text>().text = content;
		titleText.GetComponent<Text>().text = title;
		GlobalStatic.refreshSizeWithLimit (contentText.GetComponent<Text> (), new Vector2 (contentText.GetComponent<RectTransform> ().sizeDelta.x,0));
		// Content is at least 200 tall and the panel is 200 taller than the content: measured 350
		// gives a 550 panel, measured 120 becomes 200 and a 400 panel.
		contentText.GetComponent<RectTransform> ().sizeDelta=new Vector2 (contentText.GetComponent<RectTransform> ().sizeDelta.x,Mathf.Max(200,contentText.GetComponent<RectTransform> ().sizeDelta.y));
		main.GetComponent<RectTransform> ().sizeDelta = new Vector2 (main.GetComponent<RectTransform> ().sizeDelta.x, 200+contentText.GetComponent<RectTransform> ().sizeDelta.y);
		buttonText.GetComponent<Text>().text = buttonString;
		returnButton.SetActive (hasReturn);
		if (hasReturn) {
			// Both the return button and the mask around the dialog act as cancel.
			returnButton.GetComponent<Button>().onClick.AddListener(delegate() {
				if(_returnCallBack != null) {
					_returnCallBack(gameObject);
				}else{
					GlobalTips.removeTip(gameObject);
				}
			});
			maskReturnButton.GetComponent<Button>().onClick.AddListener(delegate() {
				if(_returnCallBack != null) {
					_returnCallBack(gameObject);
				}else{
					GlobalTips.removeTip(gameObject);
				}
			});
		}
		button.GetComponent<Button>().onClick.AddListener(delegate() {
			if(_callBack != null) {
				// The bool tells callers which button fired: false for the main button, true for
				// the video button.
				_callBack(gameObject,false);
			}else{
				GlobalTips.removeTip(gameObject);
			}
		});
		needVideo = showVideo;
		videoBT.SetActive (showVideo&&GlobalAD.IsLoaded());
		if (showVideo) {
			videoText.GetComponent<Text>().text = GlobalCSV.Translate("Free");
			videoBT.GetComponent<Button>().onClick.AddListener(delegate() {
				if(_callBack != null) {
					_callBack(gameObject,true);
				}else{
					GlobalTips.removeTip(gameObject);
				}
			});
		}
		iconImage.SetActive (showIcon);
		if (showIcon) {
			// With the icon shown, buttonString must be an integer diamond price; int.Parse throws
			// a FormatException otherwise.
			diamondNeed=int.Parse(buttonString);
		}
		Update ();

	}

}
