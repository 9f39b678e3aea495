/// <summary>
/// A saved buff of a BuffType: Value percent until Date, which is Duration seconds after it began.
/// </summary>
public class BuffData : SavedRow
{
	public int Type;
	public int Value;
	public int Date;
	public int Duration;
}
