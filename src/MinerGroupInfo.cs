using System.Collections.Generic;

/// <summary>
/// One miner type's group in the miner lists: the type, its miners, and whether the group is
/// expanded in the tree view.
/// </summary>
public class MinerGroupInfo
{
	public GlobalConfig.MinerType type;
	public List<MinerData> list = new List<MinerData>();
	public bool isShow;

	public MinerGroupInfo(GlobalConfig.MinerType _type)
	{
		type = _type;
	}
}
