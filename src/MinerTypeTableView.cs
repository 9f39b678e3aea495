/*
 * Builds the ordered list of miner-type groups for the journal and feeds it to an HDTableView
 * through the delegate methods. Reload creates one group per type, fills each with the matching
 * owned miners and sorts the groups by insertion. Groups that hold miners come first, then the
 * rest by ascending unlock layer, with layer 0 at the end. The first Reload hands this delegate to
 * the table view, and later calls only reload its data.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinerTypeTableView : MonoBehaviour, HDTableViewDelegate  {
	public GameObject minerTypeUI;
	HDTableView tableview;
	public List<MinerGroupInfo> dataList = new List<MinerGroupInfo>();
	Dictionary<GlobalConfig.MinerType, MinerGroupInfo> dataDic = new Dictionary<GlobalConfig.MinerType, MinerGroupInfo>();
	public void Reload()
	{
		dataList = new List<MinerGroupInfo>();
		dataDic = new Dictionary<GlobalConfig.MinerType, MinerGroupInfo>();

		// Finds the smallest activation layer that is still above the player's LayerAll. It stays
		// 0 when no type is out of reach.
		int preLayer = 0;
		// Starting at 1 leaves out enum value 0, and the bound leaves out All itself.
		for ( int j = 1; j < (int)GlobalConfig.MinerType.All; j++ )
		{
			int layer = GlobalGame.minerActiveLayerWithTypeDic[(GlobalConfig.MinerType)j];
			if (layer > GlobalData.user.LayerAll()) {
				if (preLayer == 0 || layer < preLayer) {
					preLayer = layer;
				}
			}
		}
		for ( int j = 1; j < (int)GlobalConfig.MinerType.All; j++ ) {
			MinerGroupInfo info = new MinerGroupInfo((GlobalConfig.MinerType)j);
			dataList.Add(info);
			dataDic.Add((GlobalConfig.MinerType)j, info);
		}
		for ( int i = 0; i < GlobalData.miners.Count; i++ )
		{
			MinerData info = GlobalData.miners [i];
			// Me and any miner whose first status slot is Saved are not listed in any group.
			if (info.Type == (int)GlobalConfig.MinerType.Me || info.statusList[0] == GlobalConfig.MinerStatusType.Saved) {
				continue;
			}
			// The type of every remaining miner must be one of the keys added above.
			dataDic[(GlobalConfig.MinerType)info.Type].list.Add(info);
		}

		List<MinerGroupInfo> nDataList = new List<MinerGroupInfo>();
		foreach (MinerGroupInfo info in dataDic.Values) {
			int layer = GlobalGame.minerActiveLayerWithTypeDic[info.type];
			bool isHave = (info.list.Count > 0);
			bool isInserted = false;
			for ( int i = 0; i < nDataList.Count; i++ )
			{
				int otherLayer = GlobalGame.minerActiveLayerWithTypeDic[nDataList[i].type];
				bool isHaveOther = (nDataList[i].list.Count > 0);
				// For example, a group with miners goes before one without. Between groups with
				// equal ownership, layer 3 goes before layer 7. A nonzero layer also goes before
				// layer 0, because otherLayer == 0, so layer 0 groups settle at the end.
				if ((isHave && !isHaveOther) || (isHave == isHaveOther && ((layer < otherLayer && layer != 0) || otherLayer == 0)))
				{
					nDataList.Insert(i, info);
					isInserted = true;
					break;
				}
			}
			if (!isInserted) {
				nDataList.Add(info);
			}
		}
		dataList = nDataList;
		// The table view is initialised once with this delegate, and later reloads only refresh
		// its data.
		if (tableview == null) {
			tableview = GetComponent<HDTableView>();
			tableview.initWithDelegate(this);
		} else {
			tableview.ReloadData ();
		}
	}

	public int numberOfCellsInTableView()
	{
		return dataList.Count;
	}

	public HDTableViewCell cellForIndex(int index)
	{
		MinerGroupInfo info = dataList[index];
		// Cells are reused by the MinerTypeUI class name, and a new one is created from the prefab
		// when none is free.
		HDTableViewCell cell = tableview.cellForIdentify(typeof(MinerTypeUI).Name);
		if (cell == null) {
			GameObject cellObj = Instantiate(minerTypeUI);
			cell = cellObj.GetComponent<HDTableViewCell>();
		}
		(cell as MinerTypeUI).Build(info);
		return cell;
	}

	public float cellHeightForIndex(int index)
	{
		// Every row has the same fixed height.
		return 160f;
	}
}
