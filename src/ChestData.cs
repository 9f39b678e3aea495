/// <summary>
/// A saved chest: its quality and the LayerAll it was found on.
/// </summary>
public class ChestData : SavedRow
{
	public int Quality;
	public int Layer;
}
