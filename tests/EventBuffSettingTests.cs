// Jobs 17 (events), 18 (buffs), 19 (purify), 20 (difficulty) and 21 (settings), from the Main scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Every test here begins from a fresh Main scene via Game.Start. It sets the user data or
	/// global flags it needs directly, drives the UI with button clicks and frame steps, and most
	/// tests end by checking that Engine.Exceptions stayed empty.
	/// </summary>
	public class EventBuffSettingTests
	{
		/// <summary>
		/// Reads the text of the Text component on the given object, so the object must carry one.
		/// </summary>
		static string TextOf(GameObject g) { return g.GetComponent<Text>().text; }

		[Fact]
		public void EventButtonsOpenTheirPanelsAndTheCaveIsEntered()
		{
			Game.Start();
			EventsUI ev = GlobalController.eventsUI;
			// A rolled common miner and a quality 2 chest are added as a reward with no coin
			// value, so only the miner and chest lists grow and their event buttons have something
			// to open.
			MinerData found = GlobalGame.randomMinerData(GlobalConfig.QualityType.Common);
			GlobalGame.rewardAdd(new GlobalConfig.RewardStruct(new ValuePower(0), 0,
				new List<ChestData> { new ChestData { Quality = 2 } }, new List<MinerData> { found }), false);
			// One frame lets the events UI pick up the new lists before its buttons are clicked.
			Engine.Step();
			Game.Click(ev.minerEvent);
			Assert.True(ev.minerInfoUI.activeSelf);
			Game.Click(ev.chestEvent);
			Assert.True(ev.chestInfoUI.activeSelf);
			// The core button reads CoreCount only when RefreshCore runs, so the count is set
			// first and the refresh is called by hand.
			GlobalData.user.CoreCount = 1;
			ev.RefreshCore();
			Game.Click(ev.coreEvent);
			Assert.True(ev.coreOpenUI.activeSelf);

			// FoundCave shows the cave button with a count of 1, and tapping it opens a tip rather
			// than entering the cave.
			GlobalGame.FoundCave();
			Assert.True(ev.caveEvent.activeSelf);
			Assert.Equal("1", TextOf(ev.caveEvent.GetComponent<EventUI>().countText));
			Game.Click(ev.caveEvent);
			// The tip is the TipUI under the first GlobalTips in Main, inactive children included.
			TipUI tip = GlobalController.main.GetComponentsInChildren<GlobalTips>(true)[0].tipParent.GetComponentInChildren<TipUI>();
			Assert.Equal(GlobalCSV.Translate("CaveTip"), TextOf(tip.contentText));
			// The tutorial's guide holds the game (loading Normal): the cave refuses and the tip stays.
			Game.Click(tip.button);
			// The refused tap shows the short cave tip and leaves user.Event at 1, so nothing was
			// spent.
			Assert.Equal(GlobalCSV.Translate("CaveTipLite"), TextOf(GlobalController.main.GetComponentsInChildren<GlobalTips>(true)[0].tipLiteText));
			Assert.Equal(1, GlobalData.user.Event);
			// Once loading is cleared to Not, the same tap spends the event (Event goes from 1 to
			// 0) and the room becomes an Event map within 10 seconds of game time.
			GlobalGame.loading = GlobalGame.LoadType.Not;
			Game.Click(tip.button);
			Assert.Equal(0, GlobalData.user.Event);
			Game.RunUntil(() => GlobalController.main.room.type == GlobalConfig.MapType.Event, 10);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheSecretRoomOpensWithABanner()
		{
			Game.Start();
			// A quality 3 chest is the secret room's target, and the door point gets an empty pass
			// list.
			PointInfo aim = new PointInfo(1, 1) { type = GlobalConfig.PointType.Chest, chestData = new ChestData { Quality = 3 } };
			GlobalGame.openSecretRoom(new PointInfo(0, 0) { doorPassList = new List<PointInfo>() }, aim);
			Assert.True(GlobalController.bannerUI.gameObject.activeSelf);
			// The banner reads Found, then a newline, then the quality name joined to Chest;
			// quality 3 is expected to translate as Epic.
			Assert.Equal(GlobalCSV.Translate("Found") + "\n" + GlobalCSV.Translate("Epic") + GlobalCSV.Translate("Chest"),
				TextOf(GlobalController.bannerUI.text));
		}

		[Fact]
		public void TheStatueAsksAndBreakingItFreesTheMiners()
		{
			Game.Start();
			// Past the tutorial, whose guide holds the player.
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.EndFindMiner;
			// Loading is set to Not so the exchange to the statue event is not held back.
			GlobalGame.loading = GlobalGame.LoadType.Not;
			GlobalController.main.Exchange(GlobalConfig.MapType.Event, GlobalConfig.EventType.Statue);
			DialogUI dialog = GlobalController.dialogUI;
			// This waits up to 120 seconds for the statue line, and the extra Step gives the
			// dialog a frame to build its choice rows.
			Game.RunUntil(() => dialog.gameObject.activeSelf && TextOf(dialog.dialogText) == GlobalCSV.Translate("StatueDialog"), 120);
			Engine.Step();
			// The break choice is picked by its translated label, not by its position among the
			// rows.
			ChooseUI smash = System.Array.Find(dialog.choosesImage.GetComponentsInChildren<ChooseUI>(), c => TextOf(c.nameText) == GlobalCSV.Translate("StatueBreak"));
			Game.Click(smash.gameObject);
			// Breaking closes the dialog and leaves no load running.
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Equal(GlobalGame.LoadType.Not, GlobalGame.loading);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void StrokingTheStatueGivesNothingOrAnAttackBuff()
		{
			Game.Start();
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.EndFindMiner;
			DialogUI dialog = GlobalController.dialogUI;
			string said = null;
			// The stroke outcome is random, so the statue is visited again until the buff line
			// appears; the assert fails the test after 8 visits.
			for (int visit = 0; said != GlobalCSV.Translate("StatueStrokeBuff"); visit++) {
				Assert.True(visit < 8, "the buff never came");
				// Each visit waits for any earlier load to end before exchanging maps again.
				Game.RunUntil(() => GlobalGame.loading == GlobalGame.LoadType.Not, 30);
				GlobalController.main.Exchange(GlobalConfig.MapType.Event, GlobalConfig.EventType.Statue);
				Game.RunUntil(() => dialog.gameObject.activeSelf && TextOf(dialog.dialogText) == GlobalCSV.Translate("StatueDialog"), 120);
				Engine.Step();
				Game.Click(System.Array.Find(dialog.choosesImage.GetComponentsInChildren<ChooseUI>(), c => TextOf(c.nameText) == GlobalCSV.Translate("StatueStroke")).gameObject);
				Game.RunUntil(() => dialog.gameObject.activeSelf, 5);
				Engine.Step();
				said = TextOf(dialog.dialogText);
				// A reply other than the buff line must leave buffsList empty, so only that reply
				// adds a buff.
				Assert.Equal(said == GlobalCSV.Translate("StatueStrokeBuff") ? 1 : 0, GlobalData.buffsList.Count);
				// nextBT closes the reply so the next visit starts from a closed dialog.
				Game.Click(dialog.nextBT);
			}
			// The one buff gained is AttackAll, and exactly one row of it is saved.
			Assert.Equal((int)GlobalConfig.BuffType.AttackAll, GlobalData.buffsList[0].Type);
			Assert.Single(GlobalData.GetBuffs());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ABuffIsSavedShownAndRemovedWhenItEnds()
		{
			Game.Start();
			// Date is the end time: the buff lasts 60 seconds and ends 60 seconds from now.
			BuffData buff = new BuffData { Type = (int)GlobalConfig.BuffType.Craze, Value = 30, Duration = 60, Date = GlobalConfig.TimeNow() + 60 };
			GlobalGame.BuffAdd(buff);
			Assert.Contains(buff, GlobalData.buffsList);
			// GetBuffs returns the saved rows, which must be decrypted before their Date is
			// compared.
			BuffData saved = new List<BuffData>(GlobalData.GetBuffs())[0];
			Assert.True(saved.Decrypt() && saved.Date == buff.Date);
			BuffIconUI icon = GlobalController.mainUI.buffContent.GetComponentInChildren<BuffIconUI>();
			// timeOffset moves the game clock 30 seconds ahead; with 30 of 60 seconds left, the
			// cooldown fill lies between 0.45 and 0.5.
			GlobalConfig.timeOffset += 30;
			Engine.Step();
			Assert.InRange(icon.iconCDImage.GetComponent<Image>().fillAmount, 0.45f, 0.5f);
			// Another 31 seconds puts the clock past Date, and 0.2 seconds of frames lets the buff
			// leave the list, the save and the icon bar.
			GlobalConfig.timeOffset += 31;
			Engine.Run(0.2f);
			Assert.Empty(GlobalData.buffsList);
			Assert.Empty(GlobalData.GetBuffs());
			Assert.Equal(0, GlobalController.mainUI.buffContent.transform.childCount);
			// The clock offset is set back to zero once the expiry has been checked.
			GlobalConfig.timeOffset = 0;
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void PurifyPricesFromBuffPointsAndRefusesWhenShort()
		{
			Game.Start();
			GlobalData.user.BuffGold = 20;
			GlobalData.user.BuffAttack = 5;
			GlobalData.user.Diamond = 4;
			PurifyUI purify = GlobalController.eventsUI.purifyUI.GetComponent<PurifyUI>();
			purify.Build();
			Engine.Step();
			// 25 points: 25 / (8 - 2) + 1 diamonds, 25 * 25 * 10 gold.
			Assert.Equal("5", TextOf(purify.buttonDiamondText));
			// The gold price for 25 points is 25 * 25 * 10 = 6250, shown in the game's own number
			// format.
			Assert.Equal(GlobalConfig.ValuePowerToString(new ValuePower(6250)), TextOf(purify.buttonGoldText));
			// Four diamonds are one short of the price of 5, so the diamond button is disabled
			// until a frame runs after the balance reaches 5.
			Assert.False(purify.buttonDiamond.GetComponent<Button>().interactable);
			GlobalData.user.Diamond = 5;
			Engine.Step();
			Assert.True(purify.buttonDiamond.GetComponent<Button>().interactable);
			Game.Click(purify.buttonDiamond);
			// Paying with diamonds closes the purify panel.
			Assert.False(purify.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void DifficultyShowsEachFloorAndThePlayersPlace()
		{
			Game.Start();
			GlobalData.user.Difficulty = 1;
			// SettingEntry opens the Setting page before the Difficulty entry is clicked.
			Game.Click(SettingEntry(SettingUI.SettingType.Difficulty).gameObject);
			Engine.Step();
			DifficultyUI diff = GlobalController.difficultyUI;
			Assert.True(diff.gameObject.activeSelf);
			FloorUI[] floors = diff.mask.GetComponentsInChildren<FloorUI>(true);
			// Six floor rows exist, counting inactive ones: row 0 shows Pass, row 1 shows the
			// player's layer, and row 2 is locked.
			Assert.Equal(6, floors.Length);
			Assert.Equal(GlobalCSV.Translate("Pass"), TextOf(floors[0].floorText));
			Assert.Equal(string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer), TextOf(floors[1].floorText));
			Assert.True(floors[2].lockImage.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		// Opens the Setting page of MinersUI, where the scene puts one SettingUI per type.
		static SettingUI SettingEntry(SettingUI.SettingType t)
		{
			// The panel and its sixth page are opened only when that page isn't already shown, so
			// repeated calls don't click the page button again.
			if (!GlobalController.minersUI.contents[5].activeInHierarchy) {
				GlobalController.minersUI.ShowMinersUI(true);
				Game.Click(GlobalController.minersUI.pageBTs[5]);
				Engine.Step();
			}
			// The search includes inactive entries and returns null when no SettingUI has the
			// given type.
			foreach (SettingUI s in GlobalController.minersUI.GetComponentsInChildren<SettingUI>(true)) {
				if (s.type == t) return s;
			}
			return null;
		}

		[Fact]
		public void SettingsToggleAndPersist()
		{
			Game.Start();
			// The link clicks are checked through log lines starting with "OpenURL ", so logging
			// is turned on and a handler collects those lines in order.
			Debug.unityLogger.logEnabled = true;
			var urls = new List<string>();
			Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("OpenURL ")) urls.Add(text); };
			// Each switch is clicked once from its starting state; afterwards the four on/off
			// preferences read false and Effect matches GlobalConfig.effect.
			Game.Click(SettingEntry(SettingUI.SettingType.Music).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.Sound).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.Shake).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.AD).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.Effect).gameObject);
			Assert.False(GlobalPrefs.VolumeBGM());
			Assert.False(GlobalPrefs.VolumeSound());
			Assert.False(GlobalPrefs.Vibrate());
			Assert.False(GlobalPrefs.WifiAD());
			Assert.Equal((int)GlobalConfig.effect, GlobalPrefs.Effect());
			// After the one click, the stored int for music is 1.
			Assert.Equal(1, PlayerPrefs.GetInt("kVolumeBGM"));
			// After the AD switch is clicked, its title shows the Wi-Fi wording.
			Assert.Equal(GlobalCSV.Translate("SettingADWifi"), TextOf(SettingEntry(SettingUI.SettingType.AD).titleText));
			Game.Click(SettingEntry(SettingUI.SettingType.Rate).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.Feedback).gameObject);
			Game.Click(SettingEntry(SettingUI.SettingType.Forum).gameObject);
			// The three links appear in click order: the review page, a mail link to the feedback
			// address, and the forum page.
			Assert.Equal(new[] { "OpenURL https://www.taptap.com/app/48172/review", "OpenURL mailto:" + GlobalConfig.feedbackEmail, "OpenURL https://www.taptap.com/app/48172/topic" }, urls);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void AutoSellPerQualityIsSavedAndUsedByRewards()
		{
			Game.Start();
			Game.Click(SettingEntry(SettingUI.SettingType.Auto).gameObject);
			// The panel starts hidden: its rows are built and started in the frames after it opens.
			Engine.Run(0.1f);
			SettingsUI settings = GlobalController.settingUI;
			Assert.True(settings.settingAuto.activeSelf);
			// The second auto row is the Rare one, and its selectBT2 turns on auto sell for Rare
			// chests.
			SettingAutoUI rare = settings.settingAutoMain.GetComponentsInChildren<SettingAutoUI>()[1];
			Game.Click(rare.selectBT2);
			Assert.True(GlobalPrefs.AutoSellChest(GlobalConfig.QualityType.Rare));
			Assert.True(rare.selectImage2.activeSelf);
			int diamonds = GlobalData.user.Diamond;
			// A quality 2 chest is sold the moment it arrives: it never reaches chestsList and
			// pays 5 diamonds.
			GlobalGame.rewardAdd(new GlobalConfig.RewardStruct(new ValuePower(0), 0,
				new List<ChestData> { new ChestData { Quality = 2 } }, new List<MinerData>()), false);
			Assert.Empty(GlobalData.chestsList);
			Assert.Equal(diamonds + 5, GlobalData.user.Diamond);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
