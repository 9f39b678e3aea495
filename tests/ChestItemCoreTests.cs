// Jobs 12 (chests), 13 (items) and 14 (cores, weapons, trinkets), and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ChestItemCoreTests
	{
		// A chest found while mining, as PointInfo.Broken pays it.
		static ChestData FindChest(GlobalConfig.QualityType q)
		{
			// Only the quality is forced; the layer comes from randomChestData. The same object is
			// passed to rewardAdd and returned, so later asserts can find it in
			// GlobalData.chestsList.
			ChestData c = GlobalGame.randomChestData();
			c.Quality = (int)q;
			GlobalGame.rewardAdd(new GlobalConfig.RewardStruct(new ValuePower(0), 0, new List<ChestData> { c }, new List<MinerData>()), false);
			return c;
		}

		static int ItemCount()
		{
			// This sums every count of every quality of every item type, so one newly collected
			// item of any kind raises the total by exactly one.
			return GlobalData.itemsDic.Values.Sum(i => i.countDic.Values.Sum());
		}

		[Fact]
		public void FoundChestOpensForDiamondsIntoASavedItem()
		{
			Game.Start();
			Game.PlayTo(GlobalConfig.ProgressType.EndAwake);
			ChestData chest = FindChest(GlobalConfig.QualityType.Rare);
			EventsUI events = GlobalController.eventsUI;
			Assert.True(events.chestEvent.activeSelf);
			Game.Click(events.chestEvent);
			Engine.Step();
			ChestInfoUI info = events.chestInfoUI.GetComponent<ChestInfoUI>();
			Assert.True(info.gameObject.activeSelf);
			// A Rare chest costs 25 diamonds to open; the Epic one in
			// ChestListArrowsSaleVideoAndFreeKey costs 125.
			Assert.Equal("25", info.openCostText.GetComponent<Text>().text);
			// An icon for each item the chest can hold; pressing one shows its info.
			Assert.Equal(GlobalGame.activeItemListWithLayer(chest.Layer).Count, info.getList.Count(i => i.activeSelf));
			info.getList[0].GetComponent<HDButton>().onDown.Invoke();
			Assert.True(info.infoUI.activeSelf);
			// Adding the difference sets the balance to exactly 100, whatever the start gave, so
			// the 25 paid leaves 75.
			GlobalData.UserAddDiamond(100 - GlobalData.user.Diamond);
			int items = ItemCount();
			Game.Click(info.openBT);
			Assert.Equal(75, GlobalData.user.Diamond);
			Assert.False(info.gameObject.activeSelf);
			ChestOpenUI open = events.openedChestUI.GetComponent<ChestOpenUI>();
			Assert.True(open.gameObject.activeSelf);
			// One frame lets the open screen appear before the click that starts the reveal;
			// Run(3) then lets the reveal reach the name.
			Engine.Step();
			Game.Click(open.gameObject);
			Engine.Run(3);
			Assert.True(open.nameText.activeSelf);
			Assert.Empty(GlobalData.chestsList);
			// Opening empties the one-chest list and adds exactly one item.
			Assert.Equal(items + 1, ItemCount());
			Game.Click(open.gameObject);
			Assert.False(open.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ItemPageListsACollectedItemAndItsBuffRaisesAttack()
		{
			Game.Start();
			Game.PlayTo(GlobalConfig.ProgressType.EndAwake);
			MinersUI miners = GlobalController.minersUI;
			Game.Click(GlobalController.mainUI.minersBT);
			Engine.Step();
			Game.Click(miners.pageBTs[2]);
			HDTableView table = miners.scrollViewItem.GetComponent<HDTableView>();
			// This is read before the lamp is found, so the assert below checks only the 0.3 that
			// this one Rare lamp adds.
			float attack = GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.AttackAll);
			// The lamp: value 10, an attack buff; Rare counts 3 times.
			GlobalGame.randomItemNow(GlobalConfig.QualityType.Rare, GlobalConfig.ItemType.Lamp);
			ItemUI row = (ItemUI)table.CellWithIndex(0);
			Assert.Equal("×1", row.infoText.GetComponent<Text>().text);
			// The lamp's value 10 times 3 for Rare gives 30, shown as +30% and added to attack as
			// 0.3.
			Assert.Equal("+30%", row.valueText.GetComponent<Text>().text);
			Assert.False(row.lockImage.activeSelf);
			Assert.Equal(attack + 0.3f, GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.AttackAll), 4);
			Assert.Equal(1, GlobalData.itemsDic[GlobalConfig.ItemType.Lamp].countDic[GlobalConfig.QualityType.Rare]);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void CoreOpensIntoAWeaponThatTheLeaderEquips()
		{
			// A player past the tutorial, whose guides hold the game as loading.
			Game.Start();
			// The user is saved and the game started again from the same data folder, so this user
			// loads as a returning player; RunUntil then waits, up to its limit of 30, for loading
			// to end.
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			GlobalData.UpdateUser();
			Game.Start(Application.persistentDataPath);
			Game.RunUntil(() => GlobalGame.loading == GlobalGame.LoadType.Not, 30);
			EventsUI events = GlobalController.eventsUI;
			CoreOpenUI open = events.coreOpenUI.GetComponent<CoreOpenUI>();
			CoreData core = null;
			// Each pass opens one core, until the opened core is a weapon rather than a trinket.
			// Each pass adds a single core, so CoreCount is back to 0 when the loop ends.
			while (core == null || !GlobalGame.isCoreWeapon(core.CoreType)) {
				// A boss win on a style's last layer gives a core so.
				GlobalData.user.CoreCount += 1;
				GlobalData.UpdateUser();
				GlobalController.eventsUI.RefreshCore();
				Engine.Step();
				Game.Click(events.coreEvent);
				Engine.Run(1);
				Assert.True(open.nameText.activeSelf);
				// The opened core is found among owned cores (Quality above 0) by matching the
				// translated name of its weapon or trinket type with the name shown.
				core = GlobalData.weaponList.Values.Concat(GlobalData.trinketList.Values).FirstOrDefault(c => c.Quality > 0 && GlobalCSV.Translate(GlobalGame.isCoreWeapon(c.CoreType) ? ((GlobalConfig.WeaponType)c.CoreType).ToString() : ((GlobalConfig.TrinketType)c.CoreType).ToString()) == open.nameText.GetComponent<Text>().text);
				Assert.NotNull(core);
				Game.Click(open.closeBT);
				Engine.Run(1);
				Assert.False(open.gameObject.activeSelf);
			}
			Assert.Equal(0, GlobalData.user.CoreCount);
			MinersUI miners = GlobalController.minersUI;
			Game.Click(GlobalController.mainUI.minersBT);
			Engine.Step();
			Game.Click(miners.leaderWeaponBT);
			Engine.Step();
			// The weapon icons are indexed by weapon type, and a white icon marks an owned one.
			ItemIconUI icon = miners.weaponContent.GetComponentsInChildren<ItemIconUI>()[core.CoreType];
			Assert.Equal(Color.white, icon.iconImage.GetComponent<Image>().color);
			icon.GetComponent<HDButton>().onClick.Invoke();
			// Equipping sets the user's weapon and sets the leader's star to the core's quality.
			// The chosen icon's head is scaled to 1.2.
			Assert.Equal(core.CoreType, GlobalData.user.Weapon);
			Assert.Equal(core.Quality, GlobalData.me.Star);
			Assert.Equal(1.2f, icon.headImage.transform.localScale.x, 3);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ChestListArrowsSaleVideoAndFreeKey()
		{
			Game.Start();
			Game.PlayTo(GlobalConfig.ProgressType.EndAwake);
			// The chests are found in the order Common, Rare, Epic.
			ChestData a = FindChest(GlobalConfig.QualityType.Common), b = FindChest(GlobalConfig.QualityType.Rare), c = FindChest(GlobalConfig.QualityType.Epic);
			EventsUI events = GlobalController.eventsUI;
			ChestInfoUI info = events.chestInfoUI.GetComponent<ChestInfoUI>();
			Game.Click(events.chestEvent);
			Engine.Step();
			Text cost = info.openCostText.GetComponent<Text>();
			// The chest shown is the last in the list, c (Epic, 125). The right arrow moves the
			// last chest to the front, which shows b (Rare, 25); the left arrow undoes that.
			Assert.Equal("125", cost.text);
			Assert.True(info.leftBT.activeSelf);
			Game.Click(info.rightBT);
			Assert.Equal(new[] { c, a, b }, GlobalData.chestsList);
			Assert.Equal("25", cost.text);
			Game.Click(info.leftBT);
			Assert.Equal(new[] { a, b, c }, GlobalData.chestsList);
			Assert.Equal("125", cost.text);
			// The sale pays 5^(Quality-1) and shows the next chest.
			int diamonds = GlobalData.user.Diamond;
			// Selling the shown Epic chest c pays 5^(3-1) = 25, and the info screen moves on to b.
			Game.Click(info.sellBT);
			Assert.Equal(diamonds + 25, GlobalData.user.Diamond);
			Assert.Equal(new[] { a, b }, GlobalData.chestsList);
			Assert.True(info.gameObject.activeSelf);
			Assert.Equal("25", cost.text);
			Assert.False(info.openVideoBT.activeSelf);
			// This lets the video ad fill so that the video button appears after Run(11). The
			// finally block turns it off again, so no later test sees a filled ad.
			GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = true;
			try {
				Engine.Run(11);
				Assert.True(info.openVideoBT.activeSelf);
				Game.Click(info.openVideoBT);
				Engine.Run(2);
			} finally {
				GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = false;
			}
			// Watching the video opens b and closes the info screen; once the reveal is clicked
			// through, only a is left.
			Assert.True(GlobalData.user.Diamond >= diamonds + 25);
			Assert.False(info.gameObject.activeSelf);
			Game.Click(events.openedChestUI);
			Engine.Run(3);
			Assert.Equal(new[] { a }, GlobalData.chestsList);
			// The old key opens common chests for free.
			GlobalGame.collectCore(new CoreData { CoreType = (int)GlobalConfig.TrinketType.CoreKey, Quality = 1 });
			GlobalData.UserAddDiamond(-GlobalData.user.Diamond);
			info.Build(a);
			Assert.False(info.openDiamondImage.activeSelf);
			Game.Click(info.openBT);
			Assert.Equal(0, GlobalData.user.Diamond);
			Assert.False(info.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ChestRules()
		{
			Game.Start();
			// At user layer 7, each of 1000 chests must have the layer given by LayerAll() and a
			// quality from 1 to 4.
			GlobalData.user.Layer = 7;
			int common = 0;
			for (int i = 0; i < 1000; i++) {
				ChestData c = GlobalGame.randomChestData();
				Assert.Equal(GlobalData.user.LayerAll(), c.Layer);
				Assert.InRange(c.Quality, 1, 4);
				if (c.Quality == 1) common++;
			}
			// One roll: Common 27 in 40; the legendary treasure map adds four rolls, the best kept.
			Assert.InRange(common, 550, 800);
			// Expected commons are 1000 × 27/40 = 675 with one roll, and with five rolls 1000 ×
			// 0.675^5 ≈ 140.
			GlobalGame.collectCore(new CoreData { CoreType = (int)GlobalConfig.TrinketType.CoreTreasureMap, Quality = 4 });
			common = Enumerable.Range(0, 1000).Count(i => GlobalGame.randomChestData().Quality == 1);
			Assert.InRange(common, 50, 250);
			// A group sale pays 5^(Quality-1) for each chest still held.
			ChestData a = FindChest(GlobalConfig.QualityType.Epic), b = FindChest(GlobalConfig.QualityType.Common);
			int diamonds = GlobalData.user.Diamond;
			GlobalGame.sellChests(new List<ChestData> { a, b, new ChestData { Quality = 4 } });
			// Epic a pays 5^2 = 25 and Common b pays 5^0 = 1, 26 in all. The new Quality 4 chest
			// was never held and pays nothing, and a sold chest can no longer be opened.
			Assert.Equal(diamonds + 26, GlobalData.user.Diamond);
			Assert.Empty(GlobalData.chestsList);
			Assert.Null(GlobalGame.openChestNow(a));
			// Auto-sell of a quality sells a found chest at once.
			GlobalPrefs.AutoSellChest(GlobalConfig.QualityType.Rare, true);
			FindChest(GlobalConfig.QualityType.Rare);
			Assert.Empty(GlobalData.chestsList);
			// The auto-sold Rare chest adds 5^1 = 5, so 31 in all.
			Assert.Equal(diamonds + 31, GlobalData.user.Diamond);
		}

		[Fact]
		public void ItemRules()
		{
			Game.Start();
			var I = new Func<int[], GlobalConfig.ItemType[]>(n => n.Select(x => (GlobalConfig.ItemType)x).ToArray());
			// These are the items a layer allows, highest type first: four at layer 1, type 0
			// added at layer 14 with the flag set, six at layer 15, and type 26 heading the list
			// at layer 1000.
			Assert.Equal(I(new[] { 4, 3, 2, 1 }), GlobalGame.activeItemListWithLayer(1));
			Assert.Equal(I(new[] { 4, 3, 2, 1, 0 }), GlobalGame.activeItemListWithLayer(14, true));
			Assert.Equal(I(new[] { 6, 5, 4, 3, 2, 1 }), GlobalGame.activeItemListWithLayer(15));
			Assert.Equal(26, (int)GlobalGame.activeItemListWithLayer(1000)[0]);
			GlobalConfig.ItemStruct lamp = GlobalGame.itemStructWithItemType(GlobalConfig.ItemType.Lamp);
			GlobalConfig.ItemStruct dice = GlobalGame.itemStructWithItemType(GlobalConfig.ItemType.Dice);
			GlobalConfig.ItemStruct pickaxe = GlobalGame.itemStructWithItemType(GlobalConfig.ItemType.Pickaxe);
			Assert.Equal((GlobalConfig.ItemBuffType.AttackAll, 10, 0), (lamp.buff, lamp.value, lamp.layer));
			Assert.Equal((GlobalConfig.ItemBuffType.GoldOutput, 1, 1), (dice.buff, dice.value, dice.layer));
			Assert.Equal((GlobalConfig.ItemBuffType.GoldOutput, 4, 30), (pickaxe.buff, pickaxe.value, pickaxe.layer));
			// Buffs: items add their percent; Epic counts 10 times; the prospector core multiplies gold.
			GlobalGame.collectItem(new ItemInfo(GlobalConfig.ItemType.Pickaxe, 2, GlobalConfig.QualityType.Epic));
			// Two Epic pickaxes give 4 × 10 × 2 = 80 percent, which is a gold multiplier of 1.8.
			Assert.Equal(80, GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput));
			Assert.Equal(0, GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput, true));
			Assert.Equal(1.8f, GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput), 4);
			GlobalGame.collectCore(new CoreData { CoreType = (int)GlobalConfig.WeaponType.CoreGold, Quality = 2 });
			GlobalData.user.Weapon = (int)GlobalConfig.WeaponType.CoreGold;
			// The equipped CoreGold of quality 2 multiplies that 1.8 by a further 1.2.
			Assert.Equal(1.8f * 1.2f, GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput), 4);
			GlobalData.user.DoubleDiamond = 1;
			// With DoubleDiamond set, diamond output is 100 percent, a multiplier of 2.
			Assert.Equal(100, GlobalGame.valueIntWithBuffItem(GlobalConfig.ItemBuffType.DiamondOutput));
			Assert.Equal(2f, GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.DiamondOutput), 4);
			// The counts are saved and the buffs rebuilt from them on the next start.
			GlobalData.UpdateUser();
			// After restarting from the saved folder, the item count is read back and BuffGold is
			// again 80.
			Game.Start(Application.persistentDataPath);
			Assert.Equal(2, GlobalData.itemsDic[GlobalConfig.ItemType.Pickaxe].countDic[GlobalConfig.QualityType.Epic]);
			Assert.Equal(80, GlobalData.user.BuffGold);
		}

		[Fact]
		public void QualityRolls()
		{
			Game.Start();
			// Of 2000 default rolls, None must come up 1000 to 1300 times; with the second
			// argument false it never comes up.
			var none = Enumerable.Range(0, 2000).Select(i => GlobalEvent.RandomQuality()).ToList();
			Assert.InRange(none.Count(q => q == GlobalConfig.QualityType.None), 1000, 1300);
			Assert.DoesNotContain(GlobalConfig.QualityType.None, Enumerable.Range(0, 500).Select(i => GlobalEvent.RandomQuality(0, false)));
			// k = 2 gives three rolls, the best kept: Common only 0.675^3 of the time.
			Assert.InRange(Enumerable.Range(0, 2000).Count(i => GlobalEvent.RandomQuality(2, false) == GlobalConfig.QualityType.Common), 500, 730);
			Assert.Equal(GlobalMath.colorWithRGB(0, 129, 255), GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Rare));
		}

		[Fact]
		public void CoreRules()
		{
			Game.Start();
			// At the start of a new game, openCore gives null.
			Assert.Null(GlobalGame.openCore());
			var types = new HashSet<int>();
			for (int i = 0; i < 400; i++) {
				// CoreCount is set to 1 before each open and CoreOpened is reset after it, so the
				// eighth-core rule below never applies here. Over 400 opens, all twelve types (1
				// to 6 and 101 to 106) must turn up.
				GlobalData.user.CoreCount = 1;
				CoreData c = GlobalGame.openCore();
				types.Add(c.CoreType);
				// A core rolls at most one quality above the one owned.
				Assert.Equal(1, c.Quality);
				GlobalData.user.CoreOpened = 0;
			}
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 101, 102, 103, 104, 105, 106 }, types.OrderBy(t => t));
			// The eighth core opened is a Rare one of a type owned as Common, when none is Rare yet.
			GlobalGame.collectCore(new CoreData { CoreType = (int)GlobalConfig.TrinketType.CoreStone, Quality = 1 });
			GlobalData.user.CoreCount = 1;
			// With seven cores already opened, the next one is the eighth.
			GlobalData.user.CoreOpened = 7;
			CoreData guided = GlobalGame.openCore();
			Assert.Equal((101 + 5, 2), (guided.CoreType, guided.Quality));
			CoreData robot = GlobalData.weaponList[GlobalConfig.WeaponType.CoreRobot];
			// The first Rare robot core returns 0; a duplicate returns 2000 and leaves the quality
			// at 2.
			Assert.Equal(0, GlobalGame.collectCore(new CoreData { CoreType = robot.CoreType, Quality = 2 }));
			Assert.Equal(2000, GlobalGame.collectCore(new CoreData { CoreType = robot.CoreType, Quality = 2 }));
			Assert.Equal(2, robot.Quality);
			// Equipping: not while loading unless forced; an unowned weapon never.
			GlobalGame.loading = GlobalGame.LoadType.Normal;
			// While loading, an unforced change is refused; forced, CoreGold is still refused and
			// the robot is taken, giving weapon 2 and star 2.
			Assert.False(GlobalGame.exchangeWeapon(robot));
			Assert.False(GlobalGame.exchangeWeapon(GlobalData.weaponList[GlobalConfig.WeaponType.CoreGold], true));
			Assert.True(GlobalGame.exchangeWeapon(robot, true));
			Assert.Equal((2, 2), (GlobalData.user.Weapon, GlobalData.me.Star));
			// The giant's and the troll's cores raise attack by their own quality.
			foreach (GlobalConfig.WeaponType w in new[] { GlobalConfig.WeaponType.CoreGiant, GlobalConfig.WeaponType.CoreTroll }) {
				GlobalData.user.Weapon = (int)w;
				// Attack is read before each core's quality is raised to Legendary, and it must be
				// lower than the attack afterwards.
				ValuePower before = GlobalGame.minerAttackWithMinerData(GlobalData.me, true);
				GlobalData.weaponList[w].Quality = (int)GlobalConfig.QualityType.Legendary;
				Assert.False(before >= GlobalGame.minerAttackWithMinerData(GlobalData.me, true));
			}
		}
	}
}
