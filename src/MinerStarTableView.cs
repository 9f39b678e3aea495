/*
 * Lists miners in an HDTableView so the player can pick up to two of them, data first and then
 * dataSub, with picked ones placed at the top. In star mode only miners below the top star with
 * the primary pick's type, quality and star are offered. Otherwise the type may differ. With no
 * primary pick, every miner except the Me type is listed, and in star mode the list is sorted.
 * Each cell reports clicks to a callback that changes the picks and calls Reload, so the filter
 * and order follow every selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinerStarTableView : MonoBehaviour,HDTableViewDelegate
{
	// 数据模板
	public GameObject minerStarCell;

	/// <summary>
	/// The primary pick. While set, it narrows which miners are offered.
	/// </summary>
	public MinerData data;
	/// <summary>
	/// The second pick. It only gets a value while data is set.
	/// </summary>
	public MinerData dataSub;
    /// <summary>
    /// When true, clicking the primary pick does not remove it.
    /// </summary>
    public bool isForce;
    /// <summary>
    /// Selects the star-mode filter over the looser same-quality-and-star filter.
    /// </summary>
    public bool isStar;

    /// <summary>
    /// Rebuilt from scratch by each Reload, with the picks always first.
    /// </summary>
    public List<MinerData> dataList = new List<MinerData>();

    HDTableView tableview;

    public void Reload()
	{
        dataList.Clear();

        if (data != null)
        {
            dataList.Add(data);
        }
        if (dataSub != null)
        {
            dataList.Add(dataSub);
        }

        if (isStar)
        {
            // 获取符合要求的数据
            for (int i = 0; i < GlobalData.miners.Count; i++)
            {
                var minerData = GlobalData.miners[i];
                if (minerData.Type == (int)GlobalConfig.MinerType.Me) continue;
                // Miners already at the top star (minerStarMax - 1) can't be offered in star mode.
                if (minerData.Star >= GlobalConfig.minerStarMax - 1) continue;
                if (data == null)
                {
                    dataList.Add(minerData);
                }
                else if (minerData.Star == data.Star && minerData.Type == data.Type && minerData.Quality == data.Quality)
                {
                    // Skips the picks already placed at the front, so none appears twice.
                    if (!dataList.Contains(minerData))
                    {
                        dataList.Add(minerData);
                    }
                }
            }

            // An insertion sort into descending order: quality first, then star, then the type
            // rank from minerTypeListDic, then value. With >= on value, an equal miner is placed
            // before the earlier one, so among exact ties the last in roster order comes first.
            if (data == null)
            {
                List<MinerData> newList = new List<MinerData>();
                foreach (var d in dataList)
                {
                    if (newList.Count == 0)
                    {
                        newList.Add(d);
                    }
                    else
                    {
                        bool isAdd = false;
                        for (int i = 0; i < newList.Count; i++)
                        {
                            var other = newList[i];
                            if (d.Quality > other.Quality || ((d.Quality == other.Quality) && d.Star > other.Star) || ((d.Quality == other.Quality) && (d.Star == other.Star) && (GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)d.Type] > GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)other.Type])) || ((d.Quality == other.Quality) && (d.Star == other.Star) && (GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)d.Type] == GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)other.Type]) && (d.Value >= other.Value)))
                            {
                                newList.Insert(i, d);
                                isAdd = true;
                                break;
                            }
                        }

                        if (!isAdd)
                        {
                            newList.Add(d);
                        }
                    }
                }
                dataList = newList;
            }
        }
        else
        {
            // 获取符合要求的数据
            for (int i = 0; i < GlobalData.miners.Count; i++)
            {
                var minerData = GlobalData.miners[i];
                if (minerData.Type == (int)GlobalConfig.MinerType.Me) continue;
                if (data == null)
                {
                    dataList.Add(minerData);
                }
                else if (minerData.Star == data.Star && minerData.Quality == data.Quality)
                {
                    if (!dataList.Contains(minerData))
                    {
                        dataList.Add(minerData);
                    }
                }
            }
        }

        // The first call binds this component as the table's delegate. Later calls only reload the
        // rows.
        if (tableview == null)
        {
			tableview = this.GetComponent<HDTableView>();
			tableview.initWithDelegate(this);
		}
		else
		{
			tableview.ReloadData(true);
		}
	}

	public int numberOfCellsInTableView()
	{
		return dataList.Count;
    }

	public HDTableViewCell cellForIndex(int index)
	{
        var minerData = dataList[index];
        // Reuses a free cell by the cell class name, or else clones the minerStarCell template.
        HDTableViewCell cell = tableview.cellForIdentify(typeof(MinerStarTableViewCell).Name);
		if (cell == null)
		{
            var gobj = Object.Instantiate(minerStarCell);
			cell = gobj.GetComponent<HDTableViewCell>();
		}
        // A row stays selectable while either slot is empty, or when it is already a pick. With
        // both slots filled, every other row's select button is disabled.
        var isCanSelect = (data == null || dataSub == null || data == minerData || dataSub == minerData);
        (cell as MinerStarTableViewCell).Build(minerData, (data == minerData) || (dataSub == minerData), isCanSelect, (m) => {
            if (m == data)
            {
                // A forced target stays picked.
                if (isForce) return;
                data = null;
                if (dataSub != null)
                {
                    data = dataSub;
                    dataSub = null;
                }
            }
            else if (m == dataSub)
            {
                dataSub = null;
            }
            else if (data == null)
            {
                data = m;
            }
            else if (dataSub == null)
            {
                dataSub = m;
            }
            Reload();
        });
        return cell;
	}

	public float cellHeightForIndex(int index)
	{
		// Every row has the same fixed height of 100.
		return 100;
	}
}
