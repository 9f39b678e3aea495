/*
 * Wires a panel's buttons: two close buttons deactivate it, and the check button passes the typed
 * key to GlobalGame.checkAndroidIAP, showing a tip on a false result.
 */
using UnityEngine;
using UnityEngine.UI;


public class IAPIosUI : MonoBehaviour {
    public GameObject cancelBT;
    public GameObject maskcancelBT;
    public GameObject shareKeyEnter;
    public GameObject checkBT;
    void Start() {
        cancelBT.GetComponent<Button>().onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        maskcancelBT.GetComponent<Button>().onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        checkBT.GetComponent<Button>().onClick.AddListener(() => {
            if (GlobalGame.checkAndroidIAP(shareKeyEnter.GetComponent<InputField>().text)) {
            } else {
                GlobalTips.addTip("密码无效", GlobalCSV.Translate("OK"), null, true, null, false, false);
            }
            // The input is cleared whether or not the key passed.
            shareKeyEnter.GetComponent<InputField>().text = string.Empty;
        });
    }
}
