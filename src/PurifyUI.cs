/*
 * Shows a purify dialog that lists the player's current gold, attack and luck buff percentages and
 * offers a diamond price and a coin price. Build computes both prices from the summed buff
 * counters, sizes the panel to fit the text and shows it. Update then enables each price button
 * only while the player can afford it. Either button records an analytics event, closes the dialog
 * and opens the Leader tab of the miners panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PurifyUI : MonoBehaviour
{

    public GameObject returnButton;
    public GameObject maskReturnButton;
    public GameObject buttonDiamond;
    public GameObject buttonDiamondText;
    public GameObject buttonGold;
    public GameObject buttonGoldText;
    public GameObject titleText;
    public GameObject contentText;
    public GameObject main;

    /// <summary>
    /// Prices set by Build and read every frame by Update.
    /// </summary>
    int diamondNeed;
    ValuePower coinNeed;

    // Use this for initialization
    void Start()
    {
        returnButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate () {
            this.gameObject.SetActive(false);
        });
        maskReturnButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate () {
            this.gameObject.SetActive(false);
        });
        buttonGold.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            Umeng.Analytics.Event("mPurify");
            this.gameObject.SetActive(false);
            GlobalController.minersUI.pageBTs[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        });
        buttonDiamond.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            Umeng.Analytics.Event("mPurify");
            this.gameObject.SetActive(false);
            GlobalController.minersUI.pageBTs[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        });
    }

    void Update()
    {
        buttonDiamond.GetComponent<UnityEngine.UI.Button>().interactable = GlobalData.user.Diamond >= diamondNeed;
        buttonGold.GetComponent<UnityEngine.UI.Button>().interactable = GlobalData.user.CoinValue >= coinNeed;
    }

    public void Build()
    {
        this.gameObject.SetActive(true);
        int goldValue = GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput, true);
        int attackValue = GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.AttackAll, true);
        int luckyValue = GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.Lucky, true);
        string text = GlobalCSV.Translate("PurifyTip");
        // Only nonzero buffs get a line, formatted as the translated name followed by +N%.
        if (goldValue != 0)
        {
            text = text + "\n" + GlobalCSV.Translate(GlobalConfig.ItemBuffType.GoldOutput.ToString()) + "+" + goldValue + "%";
        }
        if (attackValue != 0)
        {
            text = text + "\n" + GlobalCSV.Translate(GlobalConfig.ItemBuffType.AttackAll.ToString()) + "+" + attackValue + "%";
        }
        if (luckyValue != 0)
        {
            text = text + "\n" + GlobalCSV.Translate(GlobalConfig.ItemBuffType.Lucky.ToString()) + "+" + luckyValue + "%";
        }

        // Sum of the three buff counters. Zero or negative sums are treated as 1, so neither price
        // can fall to zero.
        int total = GlobalData.user.BuffAttack + GlobalData.user.BuffGold + GlobalData.user.BuffLucky;
        if(total<=0)
        {
            total = 1;
        }
        // The divisor shrinks as total gains digits and never drops below 1. Total 50 has 2
        // digits, so the price is 50/6+1 = 9 diamonds. At 7 or more digits the divisor is 1 and
        // the price is total+1.
        diamondNeed = total / Mathf.Max(8 - total.ToString().Length, 1) + 1;
        // The coin price is total squared times 10 to the power of (digit count minus one). Total
        // 50 gives 2500*10 = 25000.
        coinNeed = new ValuePower(total) * new ValuePower(total) * Mathf.Pow(10, total.ToString().Length - 1);
        contentText.GetComponent<Text>().text = text;
        titleText.GetComponent<Text>().text = GlobalCSV.Translate("Purify");
        GlobalStatic.refreshSizeWithLimit(contentText.GetComponent<Text>(), new Vector2(contentText.GetComponent<RectTransform>().sizeDelta.x, 0));
        // The text area is at least 200 tall, and the panel is 200 taller than the text.
        contentText.GetComponent<RectTransform>().sizeDelta = new Vector2(contentText.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(200, contentText.GetComponent<RectTransform>().sizeDelta.y));
        main.GetComponent<RectTransform>().sizeDelta = new Vector2(main.GetComponent<RectTransform>().sizeDelta.x, 200 + contentText.GetComponent<RectTransform>().sizeDelta.y);
        buttonDiamondText.GetComponent<Text>().text = diamondNeed.ToString();
        buttonGoldText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(coinNeed);
        // Sets the button states immediately instead of waiting for the next frame.
        Update();
    }
}
