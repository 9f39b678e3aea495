/*
 * Wires the buttons of a panel: two close buttons deactivate the panel, a copy button puts account
 * details on the clipboard, and a check button submits the typed key.
 */
using UnityEngine;
using UnityEngine.UI;


public class IAPAndroidUI : MonoBehaviour {
    public GameObject cancelBT;
    public GameObject maskcancelBT;

    public GameObject shareKeyEnter;
    public GameObject copyBT;
    public GameObject checkBT;

    void Start() {
        cancelBT.GetComponent<Button>().onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        maskcancelBT.GetComponent<Button>().onClick.AddListener(() => {
            gameObject.SetActive(false);
        });

        copyBT.GetComponent<Button>().onClick.AddListener(() => {
            // udid, DoubleDiamond and the grouped core values are joined with newlines; the
            // parentheses combine CoreCount with CoreOpened before they join the text.
            GlobalTransport.CopyToClipboard(GlobalConfig.udid + '\n' + GlobalData.user.DoubleDiamond + '\n' + (GlobalData.user.CoreCount + GlobalData.user.CoreOpened));
            GlobalTips.addTipLite(GlobalCSV.Translate("CopyEnd"));
        });
        checkBT.GetComponent<Button>().onClick.AddListener(() => {
            // The key goes to GlobalGame.checkAndroidIAP, and only a false result shows a tip; the
            // field is cleared either way.
            if (GlobalGame.checkAndroidIAP(shareKeyEnter.GetComponent<InputField>().text)) {
            } else {
                GlobalTips.addTip("密码无效", GlobalCSV.Translate("OK"), null, true, null, false, false);
            }
            shareKeyEnter.GetComponent<InputField>().text = string.Empty;
        });
    }
}
