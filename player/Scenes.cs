// The scenes' content, as the engine would load it: the root objects and scripts of each scene,
// and the per-object lists and enums that the scene sets. Everything else is placeholder content.
using System;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("init", () => GameObject.Placeholder("Init").AddComponent<Init>());
		Engine.RegisterScene("load", () => GameObject.Placeholder("Load").AddComponent<GlobalScene>());
		Engine.RegisterScene("Main", BuildMain);
	}

	static void BuildMain()
	{
		GameObject root = GameObject.Placeholder("Main");
		root.SetActive(false);
		root.AddComponent<GlobalController>();
		root.AddComponent<Main>();
		root.SetActive(true);
	}

	/// <summary>One line each of what the player has.</summary>
	public static string Summary()
	{
		UserData u = GlobalData.user;
		int items = 0;
		foreach (ItemData i in GlobalData.itemsDic.Values) items += i.Count;
		return string.Join(Environment.NewLine,
			"layer: " + u.Layer,
			"sub-layer: " + u.SubLayer,
			"coins: " + GlobalConfig.ValuePowerToString(u.CoinValue),
			"diamonds: " + u.Diamond,
			"miners hired: " + GlobalData.miners.Count,
			"chests: " + GlobalData.chestsList.Count,
			"items: " + items);
	}
}
