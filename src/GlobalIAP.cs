/*
 * Bridges in-app purchases to native functions imported from the app binary. requestProductInfo
 * stores a callback, starts the native manager and asks for prices of every product in
 * productInfo, and ShowProductList later merges the reply into that list. doIAP stores a purchase
 * callback that ProvideContent or BuyProductFailed report to. Only one pending callback of each
 * kind is kept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class GlobalIAP : MonoBehaviour
{
	[DllImport("__Internal")]
	private static extern void TestMsg();

	[DllImport("__Internal")]
	private static extern void TestSendString(string s);

	[DllImport("__Internal")]
	private static extern void TestGetString();

	[DllImport("__Internal")]
	private static extern void InitIAPManager();

	[DllImport("__Internal")]
	private static extern bool IsProductAvailable();

	[DllImport("__Internal")]
	private static extern void RequstProductInfo(string s);

	[DllImport("__Internal")]
	private static extern void BuyProduct(string s);
	
	public static List<IAPInfo> productInfo;
	static GlobalIAP()
	{
		productInfo = new List<IAPInfo>{	
			new IAPInfo(IAPInfo.IAPInfoType.Diamond,"MineLost_Diamond0",100,GlobalCSV.Translate("Diamond0"), GlobalCSV.Translate("Free")),
			new IAPInfo(IAPInfo.IAPInfoType.Diamond,"MineLost_Diamond2",6666,GlobalCSV.Translate("Diamond2"), "￥18",18),
			new IAPInfo(IAPInfo.IAPInfoType.Diamond,"MineLost_Diamond10",99999,GlobalCSV.Translate("Diamond10"), "￥68",68),
			new IAPInfo(IAPInfo.IAPInfoType.Core,"MineLost_Core1",1,GlobalCSV.Translate("Core1"), "￥6",6),
			new IAPInfo(IAPInfo.IAPInfoType.Core,"MineLost_Core8",10,GlobalCSV.Translate("Core8"), "￥50",50),
			new IAPInfo(IAPInfo.IAPInfoType.Core,"MineLost_Core50",100,GlobalCSV.Translate("Core50"), "￥328",328),
		};
		
		callback = null;
		infoCallBack = null;
		iap = new GameObject("IAP");
		DontDestroyOnLoad(iap);
		iap.AddComponent<GlobalIAP>();
	}

	private static GameObject iap;
	
	public static Action<bool> callback;
	public static Action<bool> infoCallBack;
	
	private void IOSToU(string s)
	{
	}
	
	/// <summary>
	/// Parses a ';'-separated list of name-price-id entries and overwrites the name and price of
	/// each product whose id matches. Ids not in productInfo are ignored, and null or empty input
	/// reports false.
	/// </summary>
	private void ShowProductList(string s)
	{
		if (s == null || s.Equals(string.Empty))
		{
			if(infoCallBack != null)
			{
				infoCallBack(false);
			}
		}
		else
		{
			var ss = s.Split(';');
			foreach (var sss in ss)
			{
				var ii = new IAPInfo(sss);
				for(int i=0;i<productInfo.Count;i++)
				{
					if(ii.id == productInfo[i].id)
					{
						productInfo[i].price = ii.price;
						productInfo[i].name = ii.name;
					}
				}
			}
			if(infoCallBack != null)
			{
				infoCallBack(true);
			}
		}
	}
	
	private void ProvideContent(string s)
	{
		if(callback != null)
		{
			callback(true);
		}
	}
	
	private void BuyProductFailed()
	{
		if(callback != null)
		{
			callback(false);
		}
	}
	
	
	
	public static void requestProductInfo(Action<bool> _infocall)
	{
		infoCallBack = _infocall;
		InitIAPManager();
		
		// infoCallBack is already replaced before this check, so the exception leaves the new
		// callback stored.
		if ( !IsProductAvailable())
		{
			throw new Exception("IAP not enabled");
		}
		
		// Joins every id with '-', for example 'MineLost_Diamond0-MineLost_Diamond2-…' for the six
		// products.
		string id = string.Empty;
		for(var i=0;i<productInfo.Count;i++)
		{
			var v = productInfo[i];
			if(i!=0)
			{
				id+="-";
			}
			id+=v.id;
		}
		RequstProductInfo(id);
	}
	
	public static void doIAP(IAPInfo info ,Action<bool> _callBack)
	{
		// A later doIAP call replaces this callback, so only the most recent purchase receives the
		// result.
		callback = _callBack;
		BuyProduct(info.id);
	}
}
