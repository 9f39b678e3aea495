/*
 * Runs the share dialog. Start stores the instance in a static field, chooses which platform
 * buttons to show for the running OS and wires each button to Share. The Facebook and Twitter
 * buttons first open a text-entry panel and record the choice in platformSelect, which that
 * panel's share button then sends. Share builds the text, picture and link, calls
 * Social.DirectShare, and routes the result to the one-shot callback from ShowShare or else to a
 * notice and an analytics event. The static methods go through the stored instance, so they fail
 * before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using DG.Tweening;

public partial class GlobalShare : MonoBehaviour {

    public GameObject mask, main, shareMain, shareMainTitle, closeBT, cancelBT, cancelBTText;
    public GameObject facebookMain, facebookMainTitle, facebookInputText, returnBT, returnBTText, shareBT, shareBTText;
    /// <summary>
    /// Indexed by the integer value of Platform, so the list needs an entry at every index used in
    /// Start. plantformsText is read the same way to pick each label's translation key.
    /// </summary>
    public List<GameObject> plantforms = new List<GameObject>();
    public List<GameObject> plantformsText = new List<GameObject>();

    private Platform platformSelect;
    private static GlobalShare share;
    /// <summary>
    /// One-shot: set by ShowShare and cleared after its first result. On Android it is also cleared
    /// right after each request.
    /// </summary>
    private static Action<bool, Platform> callback;

    void Start() {

        share = this;
        Platform[] plats;

        if (Application.platform == RuntimePlatform.Android) {
            plats = new Platform[] { Platform.SINA, Platform.WEIXIN_CIRCLE, Platform.WEIXIN };
        } else {
            plats = new Platform[] { Platform.SINA, Platform.WEIXIN, Platform.WEIXIN_CIRCLE, Platform.QQ, Platform.QZONE, Platform.TWITTER };
        }
        SetSharePlatforms(plats);

        // Keeps the dialog hidden until ShowShare opens it. SetSharePlatforms above must run after
        // share is assigned, because it goes through that field.
        gameObject.SetActive(false);

        closeBT.GetComponent<Button>().onClick.AddListener(delegate {
            ShowShares(false);
        });
        cancelBT.GetComponent<Button>().onClick.AddListener(delegate {
            ShowShares(false);
        });
        returnBT.GetComponent<Button>().onClick.AddListener(delegate {
            facebookMain.SetActive(false);
        });

        shareBT.GetComponent<Button>().onClick.AddListener(delegate () {
            Share(platformSelect);
        });
        plantforms[(int)Platform.QQ].GetComponent<Button>().onClick.AddListener(delegate () {
            Share(Platform.QQ);
        });
        plantforms[(int)Platform.QZONE].GetComponent<Button>().onClick.AddListener(delegate () {
            Share(Platform.QZONE);
        });
        plantforms[(int)Platform.WEIXIN].GetComponent<Button>().onClick.AddListener(delegate () {
            Share(Platform.WEIXIN);
        });
        plantforms[(int)Platform.WEIXIN_CIRCLE].GetComponent<Button>().onClick.AddListener(delegate () {
            Share(Platform.WEIXIN_CIRCLE);
        });
        plantforms[(int)Platform.SINA].GetComponent<Button>().onClick.AddListener(delegate () {
            Share(Platform.SINA);
        });
        plantforms[(int)Platform.FACEBOOK].GetComponent<Button>().onClick.AddListener(delegate () {
            facebookMain.SetActive(true);
            platformSelect = Platform.FACEBOOK;
        });
        plantforms[(int)Platform.TWITTER].GetComponent<Button>().onClick.AddListener(delegate () {
            facebookMain.SetActive(true);
            platformSelect = Platform.TWITTER;
        });

        for (int a = 0; a < plantformsText.Count; a++) {
            plantformsText[a].GetComponent<Text>().text = GlobalCSV.Translate(((Platform)a).ToString());
        }

        shareMainTitle.GetComponent<Text>().text = GlobalCSV.Translate("ShareTitleSelect");
        facebookMainTitle.GetComponent<Text>().text = GlobalCSV.Translate("ShareTitleEnter");
        cancelBTText.GetComponent<Text>().text = GlobalCSV.Translate("ShareCancel");
        shareBTText.GetComponent<Text>().text = GlobalCSV.Translate("ShareShare");
        returnBTText.GetComponent<Text>().text = GlobalCSV.Translate("ShareReturn");
    }

    void Share(Platform plat) {
        // Facebook sends the user's typed text as the whole message. Other platforms format the
        // translated ShareText with the user's Layer.
        string content = plat != Platform.FACEBOOK ? string.Format(GlobalCSV.Translate("ShareText"), GlobalData.user.Layer) : facebookInputText.GetComponent<InputField>().text;
        // The local path is the JPEG icon that GlobalResources writes on first load.
        string pic = plat == Platform.FACEBOOK || plat == Platform.TWITTER ? "https://images.example/share.jpg" : Application.persistentDataPath + "/icon";
        string url = "https://downloads.example/minelost";
        // On iPhone, Twitter gets the typed text prepended to the link. Every other runtime, not
        // only Android, picks the link by Android channel, and only TapTap changes it.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (plat == Platform.TWITTER) {
                url = facebookInputText.GetComponent<InputField>().text + "\n" + url;
            }
        } else {
            switch (GlobalConfig.androidChannel) {
                case GlobalConfig.AndroidChannel.GooglePlay:
                    break;
                case GlobalConfig.AndroidChannel.TapTap:
                    url = "https://store.example/app/00000";
                    break;
            }
        }
        
        Social.DirectShare(plat, content, pic, GlobalCSV.Translate("AppName"), url, delegate (Platform platform, int stCode, string errorMsg) {
            if (callback != null) {
                // Success is judged by status code 200 alone.
                callback(stCode == 200, platform);
                callback = null;
            } else {
                if (stCode == 200) {
                    Debug.Log("xxxxxx  share success");
                    GlobalTips.addTipLite(GlobalCSV.Translate("ShareSuccess"));
                    Umeng.Analytics.Event("mShare", platform.ToString());
                } else {
                    Debug.Log("xxxxxx  share fail:" + errorMsg);
                    GlobalTips.addTipLite(GlobalCSV.Translate("ShareError"));
                }
            }
        });

        ShowShares(false);

        // The callback is dropped right after the request here, so a result delivered after this
        // point takes the notice-and-analytics branch.
        if (Application.platform == RuntimePlatform.Android) {
            callback = null;
            GlobalPrefs.ShareAndroid(true);
        }
    }

    /// <summary>
    /// Hides every button, then shows each requested platform that is installed. On iPhone,
    /// Facebook and Twitter show even when not installed. Platforms whose index is past the end of
    /// plantforms are skipped.
    /// </summary>
    public void SetPlatformsInfo(Platform[] plats) {

        for (int a = 0; a < plantforms.Count; a++) {
            plantforms[a].SetActive(false);
        }

        for (int a = 0; a < plats.Length; a++) {
            Platform p = plats[a];

            bool show = false;
            if (!Social.IsInstalled(p)) {
                Debug.Log("未安装：" + p);
                if (Application.platform == RuntimePlatform.IPhonePlayer && p == Platform.FACEBOOK || Application.platform == RuntimePlatform.IPhonePlayer && p == Platform.TWITTER) {
                    show = true;
                }
            } else {
                show = true;
            }

            int index = (int)p;
            if (plantforms.Count > index) {
                plantforms[index].SetActive(show);
            }
        }
    }

    /// <summary>
    /// Passing null sends the result to a notice instead.
    /// </summary>
    public static void ShowShare(Action<bool, Platform> _callback = null) {
        callback = _callback;
        share.ShowShares(true);
    }

    public static void SetSharePlatforms(Platform[] plats) {
        share.SetPlatformsInfo(plats);
    }

    private void HideSelf() {
        gameObject.SetActive(false);
    }
}
