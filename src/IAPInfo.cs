/// <summary>
/// Holds one purchasable product: its category, store id, granted amount, display name, price text
/// and an optional integer price. The single-string constructor splits on '-' into name, price and
/// id, the entry form ShowProductList passes in; the other constructors set fields directly.
/// </summary>
public class IAPInfo
{
	public enum IAPInfoType
	{
		Diamond,
		Core,
		Gold
	}

	public IAPInfoType type;
	public string name;
	public string price;
	public string id;
	public int value;
	public int priceInt;

	public IAPInfo(string _id, int _value)
	{
		id = _id;
		value = _value;
	}

	public IAPInfo(string s)
	{
		var parts = s.Split('-');
		name = parts[0];
		price = parts[1];
		id = parts[2];
	}

	public IAPInfo(IAPInfoType _type, string _id, int _value, string _name, string _price)
	{
		type = _type;
		id = _id;
		value = _value;
		name = _name;
		price = _price;
	}

	public IAPInfo(IAPInfoType _type, string _id, int _value, string _name, string _price, int _priceInt)
	{
		type = _type;
		id = _id;
		value = _value;
		name = _name;
		price = _price;
		priceInt = _priceInt;
	}
}
