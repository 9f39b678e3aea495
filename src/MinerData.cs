using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A saved miner; Type 0 is the player. Name is a names key, or "@" and a name the player gave.
/// </summary>
public class MinerData : SavedRow
{
	public string Name;
	public int Type;
	public int Quality;
	public int Star;
	public int Level;
	public int Value;
	/// <summary>
	/// One status per team list, indexed by GlobalConfig.teamList.
	/// </summary>
	public List<GlobalConfig.MinerStatusType> statusList = new List<GlobalConfig.MinerStatusType>();

	/// <summary>
	/// Reads a status string, one digit per team list; a shorter string repeats its last digit,
	/// so "0" gives None in all three.
	/// </summary>
	public void DecryptStatus(string status)
	{
		statusList.Clear();
		for (int i = 0; i < 3; i++)
		{
			statusList.Add((GlobalConfig.MinerStatusType)(status[Mathf.Min(i, status.Length - 1)] - '0'));
		}
	}
}
