/*
 * Shows a text popup sized to its text, which hides itself when a GlobalTimers timer fires;
 * showing it again while visible resets that timer instead of adding another.
 */
using UnityEngine;
using UnityEngine.UI;


public class InfoUI : MonoBehaviour {
    public GameObject strText;
    public Vector2 size = Vector2.zero;

    GlobalTimer showTimer = null;
    void Start() {

    }
    public void Build(string str, Vector2 limitSize, int fontSize = 20) {

        strText.GetComponent<Text>().text = str;
        strText.GetComponent<Text>().fontSize = fontSize;
        GlobalStatic.refreshSizeWithLimit(strText.GetComponent< Text>() , limitSize);



        // The panel takes the text's fitted size, which is also kept in size.
        size = gameObject.GetComponent<RectTransform>().sizeDelta = strText.GetComponent<RectTransform>().sizeDelta;
    }
    public void show() {
        if (showTimer != null) {
            showTimer.Reset();
        } else {
            gameObject.SetActive(true);
            showTimer = GlobalTimers.AddTimer(() => {
                gameObject.SetActive(false);
                showTimer = null;
            }, 1500, -1, 1);
        }


    }
    public void hide() {
        if (showTimer != null) {
            // Removing the pending timer stops it from firing after a manual hide.
            GlobalTimers.RemoveTimer(showTimer);
            showTimer = null;
        }
        gameObject.SetActive(false);
    }
}
