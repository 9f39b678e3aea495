using SQLite;

/// <summary>
/// The player's saved row. Layer runs 1 to difficultyLayerOffset within Difficulty; dates are
/// seconds as GlobalConfig.TimeNow gives them.
/// </summary>
public class UserData : SavedRow
{
	public int Difficulty;
	public int Layer;
	public int SubLayer;
	public int Progress;
	public long Coin;
	public int CoinPower;
	public int Diamond;
	public int DoubleDiamond;
	public int ChestOpened;
	public int TeamCount;
	public int Weapon;
	public int Event;
	public int CoreCount;
	public int CoreOpened;
	public int VideoWatched;
	// The item buff totals are rebuilt from the saved items at each start, so they are not saved:
	// a saved total would be turned into Legendary items again on the next start.
	[Ignore]
	public int BuffGold { get; set; }
	[Ignore]
	public int BuffAttack { get; set; }
	public int BuffLucky;
	public int LastDate;
	public int UpDate;
	public int ShareDate;
	public int SkillCrazeDate;
	public int SkillDiamondDate;

	/// <summary>
	/// The coins as Coin * 10^CoinPower.
	/// </summary>
	[Ignore]
	public ValuePower CoinValue
	{
		get { return new ValuePower(Coin, CoinPower); }
		set
		{
			Coin = value.value;
			CoinPower = value.power;
		}
	}

	/// <summary>
	/// Layer counted over all difficulties, e.g. difficulty 2 layer 50 is 2 * offset + 50.
	/// </summary>
	public int LayerAll()
	{
		return Difficulty * GlobalConfig.difficultyLayerOffset + Layer;
	}
}
