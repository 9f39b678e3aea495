/// <summary>
/// A saved share: the device id whose share key was taken, this device's own included.
/// </summary>
public class ShareData : SavedRow
{
	public string Key;
}
