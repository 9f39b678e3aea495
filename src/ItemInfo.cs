/*
 * Holds one item's type, count and quality as plain fields.
 */
using UnityEngine;
public class ItemInfo {
    public GlobalConfig.ItemType type;
    public int count;
    public GlobalConfig.QualityType quality;

    public ItemInfo(GlobalConfig.ItemType t, int c, GlobalConfig.QualityType q) {
        type = t;
        count = c;
        quality = q;
    }
}
