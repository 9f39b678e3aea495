/*
 * Shows the player's miners in an HDTableView, either as one flat list or as collapsible groups by
 * miner type, depending on GlobalPrefs.Tree(). Reload rebuilds both row sources from
 * GlobalData.miners and must run first, because it also binds the table. AddMiner, RemoveMiner and
 * UpdateMiner then patch only the source for the current mode and tell the table which rows
 * changed. The table pulls row counts, cells and heights back through the delegate methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MinersTableView : MonoBehaviour, HDTableViewDelegate
{
	public GameObject minerUI;
	public GameObject minerGroupUI;
	private HDTableView tableview;
	
	List<MinerData> dataList = new List<MinerData> ();

	/// <summary>
	/// Maps each miner type to its group. It only keeps types that have at least one listed miner.
	/// </summary>
	Dictionary<GlobalConfig.MinerType, MinerGroupInfo> dataDicTree = new Dictionary<GlobalConfig.MinerType, MinerGroupInfo> ();
    /// <summary>
    /// Rows for tree mode. These are MinerGroupInfo headers, each optionally followed by that
    /// group's MinerData rows.
    /// </summary>
    List<object> dataListTree = new List<object> ();

	public void Reload() {
		GlobalData.RefreshMiners ();
		dataList = new List<MinerData> ();

		dataListTree = new List<object> ();
		dataDicTree = new Dictionary<GlobalConfig.MinerType, MinerGroupInfo> ();

        int layerActiveNext = 0;
        for (int i = 1; i < (int)GlobalConfig.MinerType.All; i++) {
            int layerActive = GlobalGame.minerActiveLayerWithTypeDic[(GlobalConfig.MinerType)i];
            if (layerActive > GlobalData.user.LayerAll()) {
                if (layerActiveNext == 0 || layerActive < layerActiveNext) {
                    layerActiveNext = layerActive;
                }
            }
        }

        for (int i = 1; i < (int)GlobalConfig.MinerType.All; i++) {
			MinerGroupInfo groupInfo = new MinerGroupInfo((GlobalConfig.MinerType)i);
			dataListTree.Add(groupInfo);
			dataDicTree.Add((GlobalConfig.MinerType)i, groupInfo);
		}
        
        // Assumes each miner has at least one status and a type from 1 up to All-1; otherwise the
        // index or dictionary lookup throws.
        for (int i = 0; i < GlobalData.miners.Count; i++) {
            MinerData data = GlobalData.miners[i];
			if (data.Type == (int)GlobalConfig.MinerType.Me || data.statusList[0] == GlobalConfig.MinerStatusType.Saved) {
				continue;
			}

			dataList.Add (data);
            dataDicTree[(GlobalConfig.MinerType)data.Type].list.Add(data);
        }
                
		for (int i = 1; i < (int)GlobalConfig.MinerType.All; i++) {
			MinerGroupInfo groupInfo = dataDicTree[(GlobalConfig.MinerType)i];
			if (groupInfo.list.Count <= 0) {
				dataListTree.Remove(groupInfo);
				dataDicTree.Remove((GlobalConfig.MinerType)i);
			}
		}

		// Insertion sort of groups by active layer, ascending, with layer 0 last. For layers 5, 0,
		// 3: [5], then 0 is appended to give [5,0], then 3 goes before 5 to give [3,5,0]. After
		// this, the tree holds only headers.
		List<object> sortedList = new List<object> ();
		foreach (MinerGroupInfo groupInfo in dataDicTree.Values) {
            int layerActive = GlobalGame.minerActiveLayerWithTypeDic[groupInfo.type];

			bool minerHasLayer = groupInfo.list.Count > 0;
			// 插入
			bool isInserted = false;
			for (int i = 0; i < sortedList.Count; i += 1) {
				MinerGroupInfo temp = (MinerGroupInfo)sortedList[i];
				int tempLayerActive = GlobalGame.minerActiveLayerWithTypeDic[temp.type];
				if ((layerActive < tempLayerActive && layerActive != 0) || tempLayerActive == 0) {
					sortedList.Insert (i, groupInfo);
					isInserted = true;
					break;
				}
			}
			// 添加
			if (!isInserted) {
				sortedList.Add (groupInfo);
			}
        }
		dataListTree = sortedList;

		// The first call binds the table to this delegate; later calls just reload it.
		if (tableview == null) {
			tableview = GetComponent<HDTableView> ();
			tableview.initWithDelegate (this);
		} else {
			tableview.ReloadData (true);
		}
    }

	public void AddMiner(MinerData data) {
		// Miners absent from GlobalData.miners are ignored.
		if (!GlobalData.miners.Contains (data)) {
			return;
		}

        if (IsTree()) {
            if (dataDicTree.ContainsKey((GlobalConfig.MinerType)data.Type)) {
                MinerGroupInfo groupInfo = dataDicTree[(GlobalConfig.MinerType)data.Type];
                groupInfo.list.Insert(0, data);
                if (groupInfo.isShow) {
                    int index = dataListTree.IndexOf(groupInfo) + 1;
                    dataListTree.Insert(index, data);
                    tableview.AddCellWithIndex(index);
                }
            } else {
                // No group exists for this type yet, so a full rebuild creates one and places it
                // by layer.
                Reload();
            }
        } else {
			dataList.Insert (0, data);
			tableview.AddCellWithIndex (0);
        }
    }

	public void RemoveMiner(MinerData data) {
        if (IsTree()) {
            // A miner of a type with no group has no row to remove.
            if (!dataDicTree.ContainsKey((GlobalConfig.MinerType)data.Type)) {
                return;
            }
            MinerGroupInfo groupInfo = dataDicTree[(GlobalConfig.MinerType)data.Type];
            if (groupInfo.list.Contains(data)) {
                // The group list shrinks immediately, but the tree row is removed only inside the
                // delete callback, after its index was taken.
                groupInfo.list.Remove(data);
            }
            if (dataListTree.Contains(data)) {
				tableview.DeleteCellWithIndex(dataListTree.IndexOf(data), () => {
					dataListTree.Remove (data);
				});
            }
		} else {
			if (dataList.Contains(data)) {
				tableview.DeleteCellWithIndex(dataList.IndexOf(data), () => {
					dataList.Remove (data);
				});
			}
		}
	}

	public void UpdateMiner(MinerData data) {
		if (IsTree ()) {
			if (dataListTree.Contains(data)) {
				// A null cell result is simply skipped.
				MinerUI miner = (MinerUI)tableview.CellWithIndex (dataListTree.IndexOf (data));
				if (miner != null) {
					miner.UpdateStarChange ();
					miner.UpdateValueChange ();
					miner.UpdateNameChange ();
				}
			}
		} else if (dataList.Contains(data)) {
			MinerUI miner = (MinerUI)tableview.CellWithIndex (dataList.IndexOf (data));
			if (miner != null) {
				miner.UpdateStarChange ();
				miner.UpdateValueChange ();
				miner.UpdateNameChange ();
			}
		}
	}

	bool IsTree() {
		// Read on every call, so the mode can change between calls. Add and Remove patch only the
		// current mode's list.
		return GlobalPrefs.Tree();
	}
	
	#region Table view delegate
	public int numberOfCellsInTableView() {
		if (IsTree ()) {
			return dataListTree.Count;
		} else {
			return dataList.Count;
		}
	}

	public HDTableViewCell cellForIndex(int index) {
		object info;
		if (IsTree ()) {
			info = dataListTree [index];
		} else {
			info = dataList [index];
		}
		
		// Matches the exact runtime type; any other object is treated as a group header.
		bool isMiner = info.GetType().Equals(typeof(MinerData));
		HDTableViewCell cell = tableview.cellForIdentify(isMiner ? typeof(MinerUI).Name : typeof(MinerGroupUI).Name);
		if (cell == null) {
			GameObject cellObj = UnityEngine.Object.Instantiate(isMiner ? minerUI : minerGroupUI);
			cell = cellObj.GetComponent<HDTableViewCell>();
		}
        if (isMiner) {
			((MinerUI)cell).Build ((MinerData)info);
        } else {
			((MinerGroupUI)cell).Build ((MinerGroupInfo)info, () => {
				// Taps are ignored while the table is still applying a change.
				if (tableview.IsChange()) {
					return;
				}

				MinerGroupInfo groupInfo = (MinerGroupInfo)info;
				if (groupInfo.isShow) {
					groupInfo.isShow = false;
					if (groupInfo.list.Count > 0) {
						// Collapsing assumes the group's miner rows sit contiguously after its
						// header, in the same order as groupInfo.list.
						int index = dataListTree.IndexOf(groupInfo.list[0]);
						tableview.DeleteCellsWithIndexAndRange(index, groupInfo.list.Count, () => {
							foreach (var miner in groupInfo.list) {
								dataListTree.Remove(miner);
							}	
						});
					}
				} else {
					int index = dataListTree.IndexOf(groupInfo);
					// Expanding inserts the group's miners right after the header, then scrolls
					// the header to the top.
					dataListTree.InsertRange(index + 1, groupInfo.list);
					groupInfo.isShow = true;
					tableview.AddCellsWithIndexAndRange(index + 1, groupInfo.list.Count);
					tableview.ScrollToCellWithIndex(index, HDTableView.ScrollToCellType.Force, HDTableView.ScrollToCellPositionType.Top);
				}
			});
		}
		return cell;
    }

    public float cellHeightForIndex(int index) {
		object info;
		if (IsTree ()) {
			info = dataListTree [index];
		} else {
			info = dataList [index];
		}

		bool isMiner = info.GetType().Equals(typeof(MinerData));
		// The heights must follow the same type test as cellForIndex: 140 for miner rows and 82
		// for headers.
		return isMiner ? 140 : 82;
    }
	#endregion
}
