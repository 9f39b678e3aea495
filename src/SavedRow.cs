using System;
using System.Collections.Generic;
using System.Text.Json;
using SQLite;

/// <summary>
/// Base of the saved rows: the row's public fields are kept in the one Data column as JSON,
/// encrypted with GlobalAES under this device's key, so a changed or foreign row fails Decrypt.
/// </summary>
public class SavedRow
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }
	public string Data { get; set; }

	public void Encrypt()
	{
		var values = new Dictionary<string, object>();
		foreach (var f in GetType().GetFields())
		{
			values[f.Name] = f.GetValue(this);
		}
		Data = GlobalAES.AESEncrypt(JsonSerializer.Serialize(values), GlobalConfig.udid);
	}

	/// <summary>
	/// Restores the fields from Data; false when this device can't read it back.
	/// </summary>
	public bool Decrypt()
	{
		try
		{
			var values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(GlobalAES.AESDecrypt(Data, GlobalConfig.udid));
			foreach (var f in GetType().GetFields())
			{
				f.SetValue(this, values[f.Name].Deserialize(f.FieldType));
			}
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
