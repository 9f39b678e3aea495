/*
 * Draws one row of the selection list: a quality-coloured head and name, the head icon, value,
 * attack, level, stars and a selection mark. Clicks on the row and on its select button both hand
 * the row's miner to the callback given in Build. Cells are reused, so each Build replaces the
 * miner and the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinerStarTableViewCell : HDTableViewCell
{
    public GameObject headImage;
    public GameObject iconImage;
    public GameObject nameText;
    public GameObject valueText;
    public GameObject attackText;
    public GameObject levelText;
    public GameObject starText;
    public GameObject selectBT;
    public GameObject selectImage;
    /// <summary>
    /// The miner and callback are replaced on every Build. The listeners in Start read these
    /// fields, so a reused cell reports its current miner.
    /// </summary>
    MinerData data;
    System.Action<MinerData> callback;

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
         {
             // Both listeners skip the call if Build has not set a callback yet.
             if (callback!=null) callback(data);
         });
        selectBT.GetComponent<Button>().onClick.AddListener(()=>
        {
            if (callback!=null) callback(data);
        });
    }

    public void Build(MinerData _data , bool isSelect,bool isAble, System.Action<MinerData> _callback)
    {
        data = _data;
        callback = _callback;
        var color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
        headImage.GetComponent<Image>().color = color;
        iconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + data.Type.ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
        nameText.GetComponent<Text>().text = GlobalGame.MinerName(data);
        nameText.GetComponent<Text>().color = color;
        valueText.GetComponent<Text>().text = data.Value.ToString();
        attackText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(GlobalGame.minerAttackWithMinerData(data, false, false));
        levelText.GetComponent<Text>().text = data.Level.ToString();
        starText.GetComponent<Text>().text = GlobalGame.starStringWithMiner(data, -1);
        starText.GetComponent<Text>().color = color;
        selectImage.SetActive(isSelect);
        // Only the select button is disabled. The row's own button still calls back, and the table
        // ignores such clicks apart from reloading.
        selectBT.GetComponent<Button>().interactable = isAble;
        if (!isAble)
        {
            // A disabled row's selection mark takes the button's disabled tint. Enabled rows reset
            // it to white, since a reused cell may still hold the tint.
            selectImage.GetComponent<Image>().color = selectBT.GetComponent<Button>().colors.disabledColor;
        }
        else
        {
            selectImage.GetComponent<Image>().color = Color.white;
        }
    }

}
