/*
 * Runs one shared overlay for modal tips, short fading notices, an input mask and a full-screen
 * fade. Start stores this object in a static field and hides it, and every static method goes
 * through that field, so none of them work before Start. Showing anything switches the overlay on.
 * HideTips switches it off only when no modal tip, pending notice or active mask remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class GlobalTips : MonoBehaviour {

    public GameObject tipObject;
    public GameObject maskObject;
    public GameObject fadeObject;

    public GameObject tipParent;

    private static GameObject tips;

    void Start() {

        tips = gameObject;
        tips.SetActive(false);
        tipsList.Clear();
    }

    /// <summary>
    /// Holds only tips created by addTip. removeTip ignores objects not in it, and Start empties
    /// it.
    /// </summary>
    private static List<GameObject> tipsList = new List<GameObject>();

    public static GameObject addTip(string title, string content, string buttonString, Action<GameObject, bool> _callBack = null, bool hasReturn = true, Action<GameObject> _returnCallBack = null, bool showVideo = false, bool showIcon = false) {
        GameObject go = Instantiate(tips.GetComponent<GlobalTips>().tipObject);
        go.GetComponent<TipUI>().buildWithContentAndCallback(title, content, buttonString, _callBack, hasReturn, _returnCallBack, showVideo, showIcon);
        tipsList.Add(go);

        go.transform.SetParent(tips.GetComponent<GlobalTips>().tipParent.transform);
        // Zero offsets make the tip's rect match its anchors inside tipParent, and z is reset to 0
        // after reparenting.
        go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        go.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(go.GetComponent<RectTransform>().anchoredPosition3D.x, go.GetComponent<RectTransform>().anchoredPosition3D.y, 0);

        tips.SetActive(true);

        return go;
    }

    public static GameObject addTip(string content, string buttonString, Action<GameObject, bool> _callBack = null, bool hasReturn = true, Action<GameObject> _returnCallBack = null, bool showVideo = false, bool showIcon = false) {
        return addTip(GlobalCSV.Translate("Tip"), content, buttonString, _callBack, hasReturn, _returnCallBack, showVideo, showIcon);
    }

    public static void removeTip(GameObject tip) {
        if (tipsList.Contains(tip)) {
            // HideTips runs after the list shrinks, so the overlay closes when the last tip goes,
            // unless a notice or the mask is still up.
            tipsList.Remove(tip);
            Destroy(tip);
            HideTips();
        }
    }

    public GameObject tipLiteObject;
    public GameObject tipLiteText;

    private static Sequence tipLiteSeq;

    /// <summary>
    /// Shows a short notice, waits 0.5 s, fades it over 0.5 s, then hides it. A newer notice kills
    /// the pending sequence and fade and restarts the timing.
    /// </summary>
    public static void addTipLite(string tipStr) {
        showTipLite(tipStr);

        // Assigned after showTipLite has killed any older sequence, so only this one stays
        // referenced.
        tipLiteSeq = DOTween.Sequence();
        tipLiteSeq.AppendInterval(0.5f);
        tipLiteSeq.AppendCallback(delegate () {
            tips.GetComponent<GlobalTips>().tipLiteObject.GetComponent<Image>().DOColor(GlobalMath.colorWithRGBA(0, 0, 0, 0), 0.5f).SetEase(Ease.InExpo);
            tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<Text>().DOColor(Color.clear, 0.5f).SetEase(Ease.InExpo);
        });
        tipLiteSeq.AppendInterval(0.5f);
        tipLiteSeq.AppendCallback(delegate () {
            // Cleared before hideTipLite so that HideTips no longer counts this notice as pending.
            tipLiteSeq = null;
            hideTipLite();

        });
    }
    /// <summary>
    /// Called on its own, it leaves tipLiteSeq null. The notice then stays until hideTipLite, or
    /// until the next HideTips with no tips or mask hides the whole overlay.
    /// </summary>
    public static void showTipLite(string tipStr) {

        if (tipLiteSeq != null) {
            tipLiteSeq.Kill();
            tipLiteSeq = null;
        }
        // A fade still running from the last notice would fade this one too.
        tips.GetComponent<GlobalTips>().tipLiteObject.GetComponent<Image>().DOKill();
        tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<Text>().DOKill();
        tips.SetActive(true);
        tips.GetComponent<GlobalTips>().tipLiteObject.SetActive(true);
        tips.GetComponent<GlobalTips>().tipLiteObject.GetComponent<Image>().color = GlobalMath.colorWithRGBA(0, 0, 0, 200);
        tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<Text>().color = Color.white;
        tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<Text>().text = tipStr;
        // Uses the text's current size as the limit, so the sizing branch depends on which of its
        // sides are zero. The background adds 10 on each side; for example, text of 200x40 gives
        // 220x60.
        tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<Text>().refreshSizeWithLimit(tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<RectTransform>().sizeDelta);
        tips.GetComponent<GlobalTips>().tipLiteObject.GetComponent<RectTransform>().sizeDelta = tips.GetComponent<GlobalTips>().tipLiteText.GetComponent<RectTransform>().sizeDelta + new Vector2(20, 20);
    }
    public static void hideTipLite() {
        if (tipLiteSeq != null) {
            tipLiteSeq.Kill();
            tipLiteSeq = null;
        }
        tips.GetComponent<GlobalTips>().tipLiteObject.SetActive(false);
        HideTips();
    }

    public static void maskActive(bool active) {
        tips.GetComponent<GlobalTips>().maskObject.SetActive(active);
        if (active) {
            tips.SetActive(true);
        } else {
            HideTips();
        }
    }

    public static GameObject getFadeObject() {
        return tips.GetComponent<GlobalTips>().fadeObject;
    }

    public static void HideTips() {
        // maskActive(false) deactivates the mask before calling this, so the mask test passes in
        // that case.
        if (tipsList.Count == 0 && tipLiteSeq == null && !tips.GetComponent<GlobalTips>().maskObject.activeInHierarchy) {
            tips.SetActive(false);
        }
    }

    public static void fadeIn(TweenCallback action = null, float dt = 1) {

        GameObject fade = tips.GetComponent<GlobalTips>().fadeObject;
        Image img = fade.GetComponent<Image>();
        // Tweens the fade image to opaque black over dt seconds and runs action when done; fadeOut
        // does the same toward transparent. Neither one activates the overlay.
        img.DOColor(Color.black, dt).OnComplete(action);
    }

    public static void fadeOut(TweenCallback action = null, float dt = 1) {
        GameObject fade = tips.GetComponent<GlobalTips>().fadeObject;
        Image img = fade.GetComponent<Image>();
        img.DOColor(Color.clear, dt).OnComplete(action);
    }
}
