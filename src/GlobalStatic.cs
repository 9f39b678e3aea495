/*
 * Helpers shared by UI code: summing RectTransform positions up the hierarchy, sizing Text to a
 * limit, starting Spine animations, and calling Java methods on the current Android activity for
 * local notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public static class GlobalStatic {

    /// <summary>
    /// 获取ui的底部居中坐标
    /// </summary>
    public static Vector3 positionBase(this RectTransform t) {
        // Recurses up through parents that have a RectTransform, adding each localPosition; for
        // example, a child at (10,0) under a root at (0,50) gives (10,50).
        if (t.parent == null) {
            return t.localPosition;
        } else if (t.parent.GetComponent<RectTransform>() != null) {
            return t.localPosition + t.parent.GetComponent<RectTransform>().positionBase();
        } else {
            Debug.LogError("无recttransform属性");
            return t.localPosition;
        }
    }

    /// <summary>
    /// 计算文本自适应大小并对齐
    /// </summary>
    public static void refreshSizeWithLimit(this Text text, Vector2 limit) {
        // Both limits non-zero sets the size outright; both zero changes nothing.
        if (limit.x != 0 && limit.y != 0) {
            text.rectTransform.sizeDelta = limit;
        } else if (limit.y != 0) {
            // The preferred height of an empty string serves as one line's height. For example,
            // limit.y 60 with a line height of 20 gives 3 lines, so a 300-wide single line becomes
            // 100 wide.
            string temp = text.text;
            text.text = string.Empty;
            float lineHeight = text.preferredHeight;
            int line = Mathf.CeilToInt(limit.y / lineHeight);
            text.text = temp;
            text.rectTransform.sizeDelta = new Vector2(text.preferredWidth / line, limit.y);
        } else if (limit.x != 0) {
            // Width is set first so that preferredHeight is measured with the text wrapped at that
            // width.
            text.rectTransform.sizeDelta = new Vector2(limit.x, text.rectTransform.sizeDelta.y);
            text.rectTransform.sizeDelta = new Vector2(limit.x, text.preferredHeight);
        }
    }

    public static void startAnimation(this GameObject g, string n, float timeScale = 1) {
        if (g.GetComponent<SkeletonAnimation>() != null) {
            g.GetComponent<SkeletonAnimation>().AnimationName = n;
            g.GetComponent<SkeletonAnimation>().timeScale = timeScale;
        }
        if (g.GetComponent<SkeletonGraphic>() != null) {
            g.GetComponent<SkeletonGraphic>().startingAnimation = n;
            g.GetComponent<SkeletonGraphic>().timeScale = timeScale;
            // Also sets the animation directly on track 0, looping according to startingLoop.
            g.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, n, g.GetComponent<SkeletonGraphic>().startingLoop);
        }
    }

    public static void NotificationMessage(string message, int min, bool isRepeatDay = false) {
        Debug.Log("NotificationMessage");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The delay is passed in seconds; for example, min 30 sends 1800.
        jo.CallStatic("addLocalNotication", jo, message, min * 60);
    }

    public static void CleanNotification() {
        Debug.Log("CleanNotification");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.CallStatic("clearLocalNotication", jo, string.Empty);
    }

}
