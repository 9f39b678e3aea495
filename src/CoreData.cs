/// <summary>
/// A saved core: CoreType is a WeaponType (1 to 6) or a TrinketType (101 up); Quality 0 is not owned.
/// </summary>
public class CoreData : SavedRow
{
	public int CoreType;
	public int Quality;
}
