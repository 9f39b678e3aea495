// The scenes' content, as the engine would load it: the root objects and scripts of each scene,
// the per-object lists and enums that the scene sets, and the scripts on the prefabs that the
// table views clone. Everything else is placeholder content.
using System;
using System.Collections.Generic;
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
		GlobalController gc = root.AddComponent<GlobalController>();
		root.AddComponent<Main>();
		// The tips' mask and short notice show only when a tip asks for them.
		GlobalTips tips = Add<GlobalTips>(root, "tips");
		tips.maskObject.SetActive(false);
		tips.tipLiteObject.SetActive(false);
		GlobalShare share = Add<GlobalShare>(root, "share");
		share.plantforms = Children(share.gameObject, "platform", Enum.GetValues(typeof(Platform)).Length);
		share.plantformsText = Children(share.gameObject, "platformText", share.plantforms.Count);
		gc.touchUIObj.AddComponent<TouchUI>();
		// The coin icon sits in its counter in the top bar; a boss win measures the screen three
		// levels above it.
		GoldUI gold = gc.goldObj.AddComponent<GoldUI>();
		gold.goldIcon.transform.SetParent(GameObject.Placeholder("goldCount", GameObject.Placeholder("topBar", gold.transform).transform).transform, false);

		EventsUI events = gc.eventsObj.AddComponent<EventsUI>();
		events.minerEvent.AddComponent<EventUI>().type = EventUI.EventType.Miner;
		events.chestEvent.AddComponent<EventUI>().type = EventUI.EventType.Chest;
		events.caveEvent.AddComponent<EventUI>().type = EventUI.EventType.Cave;
		events.coreEvent.AddComponent<EventUI>().type = EventUI.EventType.Core;
		events.purifyUI.AddComponent<PurifyUI>();
		events.androidIAPUI.AddComponent<IAPAndroidUI>();
		events.iosIAPUI.AddComponent<IAPIosUI>();
		events.minerStarUI.AddComponent<MinerStarUI>().starTableView.AddComponent<MinerStarTableView>().minerStarCell = Prefab<MinerStarTableViewCell>("minerStarCell");
		events.minerTypeUI.AddComponent<MinerTypeUIs>().starTableView.AddComponent<MinerTypeTableView>().minerTypeUI = Prefab<MinerTypeUI>("minerTypeUI");
		// The chest panel holds an icon for each item a chest can give (every type but the lamp).
		ChestInfoUI chestInfo = events.chestInfoUI.AddComponent<ChestInfoUI>();
		chestInfo.getList = Children(chestInfo.getListParent, "itemIconUI", (int)GlobalConfig.ItemType.All - 1);

		MinersUI miners = gc.minersObj.AddComponent<MinersUI>();
		int pages = Enum.GetNames(typeof(MinersUI).GetNestedType("PageType", System.Reflection.BindingFlags.NonPublic)).Length;
		miners.pageBTs = Children(miners.gameObject, "pageBT", pages);
		miners.contents = Children(miners.gameObject, "content", pages);
		// Each page shows only while its tab is open.
		miners.contents.ForEach(c => c.SetActive(false));
		// One button per team: a miner keeps a status for each of three teams.
		miners.minerListBT = Children(miners.gameObject, "minerListBT", 3);
		GameObject weaponInfo = miners.weaponContent.AddComponent<ContentWeaponUI>().infoUI;
		GameObject trinketInfo = miners.tinkitContent.AddComponent<ContentTrinketUI>().infoUI;
		MinersTableView table = miners.scrollViewMiner.AddComponent<MinersTableView>();
		table.minerUI = Prefab<MinerUI>("minerUI");
		table.minerGroupUI = Prefab<MinerGroupUI>("minerGroupUI");
		miners.scrollViewItem.AddComponent<ItemsTableView>().itemUI = Prefab<ItemUI>("itemUI");
		GameObject shareContent = miners.contents[miners.contents.Count - 2], settingContent = miners.contents[miners.contents.Count - 1];
		shareContent.AddComponent<ShareUI>();
		foreach (SettingUI.SettingType t in Enum.GetValues(typeof(SettingUI.SettingType))) {
			Add<SettingUI>(settingContent, t.ToString()).type = t;
		}
		// The pop-up panels start hidden; the game opens them when it needs them.
		foreach (GameObject panel in new[] { gc.bannerObj, gc.dialogObj, gc.difficultyObj, gc.settingObj, gc.infoObj,
			events.hiredMinerUI, events.openedChestUI, events.minerInfoUI, events.chestInfoUI, events.minerStarUI,
			events.minerTypeUI, events.purifyUI, events.androidIAPUI, events.iosIAPUI, events.coreOpenUI, weaponInfo, trinketInfo }) {
			panel.SetActive(false);
		}
		root.SetActive(true);
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return GameObject.Placeholder(name, parent.transform).AddComponent<T>();
	}

	static GameObject Prefab<T>(string name) where T : Component
	{
		GameObject g = GameObject.Prefab(name);
		g.AddComponent<T>();
		return g;
	}

	static List<GameObject> Children(GameObject parent, string name, int count)
	{
		var list = new List<GameObject>();
		for (int i = 0; i < count; i++) {
			list.Add(GameObject.Placeholder(name + i, parent.transform));
		}
		return list;
	}

	/// <summary>One line each of what the player has.</summary>
	public static string Summary()
	{
		UserData u = GlobalData.user;
		int items = 0;
		foreach (ItemData i in GlobalData.itemsDic.Values) {
			foreach (int n in i.countDic.Values) items += n;
		}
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
