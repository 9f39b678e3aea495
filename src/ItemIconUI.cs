/*
 * Draws an item or core icon: the frame is tinted with the quality colour and the sprite comes
 * from a prefab under Prefabs, with unowned items drawn at half alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconUI : MonoBehaviour {
    public GameObject headImage;
    public GameObject iconImage;

    public void Build(GlobalConfig.ItemType type, GlobalConfig.QualityType quality,bool isHas) {
        UnityEngine.Color color = GlobalEvent.colorWithQuality(quality);
        headImage.GetComponent<Image>().color = new Color(color.r, color.g, color.b, isHas ? 1f : 0.5f);

        // ItemType.All loads the bare "Prefabs/item_" key, while other types append their numeric
        // value, so a value of 3 gives "Prefabs/item_3".
        GameObject prefab = GlobalResources.resourceForKey(type== GlobalConfig.ItemType.All ? "Prefabs/item_" : "Prefabs/item_" + (int)(type)) as GameObject;

        iconImage.GetComponent<Image>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        iconImage.GetComponent<Image>().color = isHas ? Color.white : new Color(1f, 1f, 1f, 0.5f);
    }

    public void BuildCore(int type, GlobalConfig.QualityType quality, bool isHas) {
        // A quality of None falls back to the Common colour.
        UnityEngine.Color color = quality == GlobalConfig.QualityType.None ? GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Common) : GlobalEvent.colorWithQuality(quality);
        headImage.GetComponent<Image>().color = new Color(color.r, color.g, color.b, isHas ? 1f : 0.5f);

        GameObject prefab = GlobalResources.resourceForKey("Prefabs/core_" + (type)) as GameObject;

        iconImage.GetComponent<Image>().sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        iconImage.GetComponent<Image>().color = isHas ? Color.white : new Color(1f, 1f, 1f, 0.5f);
    }
}
