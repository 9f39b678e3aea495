/*
 * Turns quality tiers into colours from GlobalConfig.randomQualityList and rolls random qualities,
 * where RandomQuality makes several weighted draws and returns the highest.
 */
using UnityEngine;
using DG.Tweening;


public class GlobalEvent
{
	public static Color colorWithQuality(GlobalConfig.QualityType type)
	{
        return GlobalConfig.randomQualityList[(int)type].color;
	}

    public static GlobalConfig.QualityType RandomQuality(float k = 0, bool hasNone = true)
	{
        // One draw plus one per whole unit of k, plus one if isRandomDone succeeds for the
        // remainder.
        int count = 1;
		while (k >= 1)
		{
			k--;
			count++;
		}
		if (k > 0
		   && GlobalMath.isRandomDone(k, 1))
		{
			count++;
		}

        var quality = !hasNone? GlobalConfig.QualityType.Common : GlobalConfig.QualityType.None;
        for (int i = 0; i < count; i++)
		{
            var qs = GlobalMath.randomWeight(!hasNone? GlobalConfig.randomQualityNoNoneList : GlobalConfig.randomQualityList);
			if (qs.quality > quality)
			{
				quality = qs.quality;
			}
		}
		return quality;
	}
}
