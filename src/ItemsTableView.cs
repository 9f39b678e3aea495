using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists every item type: one row per quality the player owns of it, or a single locked row when
/// none is owned.
/// </summary>
public class ItemsTableView : MonoBehaviour, HDTableViewDelegate
{
	public GameObject itemUI;
	HDTableView tableview;
	List<ItemInfo> dataList = new List<ItemInfo>();

	public void Reload()
	{
		dataList = new List<ItemInfo>();
		for (int i = 0; i < (int)GlobalConfig.ItemType.All; i++) {
			GlobalConfig.ItemType type = (GlobalConfig.ItemType)i;
			bool has = false;
			for (int q = (int)GlobalConfig.QualityType.Common; q < (int)GlobalConfig.QualityType.All; q++) {
				int count = CountOf(type, (GlobalConfig.QualityType)q);
				if (count > 0) {
					dataList.Add(new ItemInfo(type, count, (GlobalConfig.QualityType)q));
					has = true;
				}
			}
			if (!has) {
				dataList.Add(new ItemInfo(type, 0, GlobalConfig.QualityType.Common));
			}
		}
		// The first call binds the table to this delegate; later calls only reload it.
		if (tableview == null) {
			tableview = GetComponent<HDTableView>();
			tableview.initWithDelegate(this);
		} else {
			tableview.ReloadData(true);
		}
	}

	static int CountOf(GlobalConfig.ItemType type, GlobalConfig.QualityType quality)
	{
		return GlobalData.itemsDic[type].countDic[quality];
	}

	/// <summary>
	/// Shows a newly collected item: its row gets the new count, the locked row of its type turns
	/// into it, or a new row is added after the other qualities of its type.
	/// </summary>
	public void AddItem(ItemInfo data)
	{
		if (tableview == null) {
			return;
		}
		int last = -1;
		for (int i = 0; i < dataList.Count; i++) {
			ItemInfo row = dataList[i];
			if (row.type != data.type) {
				continue;
			}
			if (row.quality == data.quality || row.count == 0) {
				row.quality = data.quality;
				row.count = CountOf(data.type, data.quality);
				ItemUI cell = tableview.CellWithIndex(i) as ItemUI;
				if (cell != null) {
					cell.Build(row);
				}
				return;
			}
			last = i;
		}
		dataList.Insert(last + 1, new ItemInfo(data.type, CountOf(data.type, data.quality), data.quality));
		tableview.AddCellWithIndex(last + 1);
	}

	#region Table view delegate
	public int numberOfCellsInTableView()
	{
		return dataList.Count;
	}

	public HDTableViewCell cellForIndex(int index)
	{
		HDTableViewCell cell = tableview.cellForIdentify(typeof(ItemUI).Name);
		if (cell == null) {
			GameObject cellObj = Instantiate(itemUI);
			cell = cellObj.GetComponent<HDTableViewCell>();
		}
		((ItemUI)cell).Build(dataList[index]);
		return cell;
	}

	public float cellHeightForIndex(int index)
	{
		return 140f;
	}
	#endregion
}
