/*
 * Fills an HDTableViewCell row for one ItemInfo: name, bonus value and buff text in the quality
 * colour, its icon, and either the owned count or a lock overlay with unlock text and the bonus at
 * each higher quality.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemUI : HDTableViewCell {
    public GameObject nameText;
    public GameObject infoText;

    public GameObject valueText;
    public GameObject countText;

    public GameObject itemIconUI;

    public GameObject lockImage;
    public GameObject lockText;

    ItemInfo data;

    public void Build(ItemInfo _data) {
        data = _data;

        // Any non-zero count means owned, and an unowned item is coloured as Common whatever its
        // stored quality.
        bool isHas = data.count != 0;
        GlobalConfig.QualityType qua = isHas ? data.quality : GlobalConfig.QualityType.Common;
        var itemStruct = (GlobalGame.itemStructWithItemType(data.type, 1));

        Color color = GlobalEvent.colorWithQuality(qua);
        nameText.GetComponent<Text>().text = GlobalCSV.Translate(data.type.ToString());
        nameText.GetComponent<Text>().color = color;

        infoText.GetComponent<Text>().color = color;

        // The bonus is the item value times the quality's scale: a value of 5 with a scale of 2
        // shows +10%.
        valueText.GetComponent<Text>().text = "+" + itemStruct.value * GlobalGame.countScaleOfItemByQuality[qua] + "%";
        valueText.GetComponent<Text>().color = color;

        countText.GetComponent<Text>().text = GlobalCSV.Translate(itemStruct.buff.ToString());
        countText.GetComponent<Text>().color = color;

        // The icon is always drawn at full alpha with the stored quality.
        itemIconUI.GetComponent<ItemIconUI>().Build(data.type, data.quality,true);

        // The item counts as locked when its layer is beyond the user's LayerAll, or when the
        // layer is 0.
        bool isLock = itemStruct.layer > GlobalData.user.LayerAll()|| itemStruct.layer==0;
        lockImage.SetActive(!isHas);
        infoText.SetActive(isHas);

        if (!isHas) {
            lockText.SetActive(isLock);
            // For a non-zero layer the unlock text names the difficulty and the layer within it,
            // which is the layer modulo difficultyLayerOffset; layer 0 shows the Unknown text.
            lockText.GetComponent<Text>().text = itemStruct.layer != 0 ? string.Format(GlobalCSV.Translate("MinerUnlock"), GlobalGame.difficulityNameWithLayerAll(itemStruct.layer) + (itemStruct.layer % GlobalConfig.difficultyLayerOffset).ToString()) : GlobalCSV.Translate("Unknown");

            lockImage.GetComponent<Image>().color = !isLock ? new Color(0f, 0f, 0f, 0.3137255f) : new Color(0f, 0f, 0f, 0.627451f);
            // The Rare, Epic and Legendary bonuses are appended as rich-text colour tags, each in
            // its quality colour.
            valueText.GetComponent<Text>().text += "<color="+ GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Rare) )+">" + itemStruct.value * GlobalGame.countScaleOfItemByQuality[GlobalConfig.QualityType.Rare] + "%</color>";
            valueText.GetComponent<Text>().text += "<color=" + GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Epic)) + ">" + itemStruct.value * GlobalGame.countScaleOfItemByQuality[GlobalConfig.QualityType.Epic] + "%</color>";
            valueText.GetComponent<Text>().text += "<color=" + GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Legendary)) + ">" + itemStruct.value * GlobalGame.countScaleOfItemByQuality[GlobalConfig.QualityType.Legendary] + "%</color>";
        } else {
            // Only a positive count shows the ×count text.
            infoText.GetComponent<Text>().text = data.count > 0 ? "×" + data.count : string.Empty;
        }
    }
}
