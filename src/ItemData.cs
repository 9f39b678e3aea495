using System;
using System.Collections.Generic;

/// <summary>
/// A saved item type with how many of it are held per quality.
/// </summary>
public class ItemData : SavedRow
{
	public int Type;
	public Dictionary<GlobalConfig.QualityType, int> countDic = new Dictionary<GlobalConfig.QualityType, int>();

	public ItemData()
	{
		foreach (GlobalConfig.QualityType q in Enum.GetValues(typeof(GlobalConfig.QualityType)))
		{
			countDic[q] = 0;
		}
	}
}
