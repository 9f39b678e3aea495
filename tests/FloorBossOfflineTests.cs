// Jobs 3 (next floor), 4 (boss fight) and 5 (offline reward), from a running Main scene.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class FloorBossOfflineTests
	{
		static Main main { get { return GlobalController.main; } }
		static MainUI ui { get { return GlobalController.mainUI; } }

		// A new game. GlobalData.me has no initializer, so Game.Boot leaves the last test's leader
		// in it, and loading the new save would keep that leader (and its level).
		static void Start()
		{
			GlobalData.me = null;
			Game.Start();
		}

		// A started game past the guide, with `pieces` boss pieces found and the screen free.
		static void StartPastGuide(int pieces = 0)
		{
			Start();
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			GlobalData.user.ChestOpened = pieces;
			Game.RunUntil(() => GlobalGame.loading == GlobalGame.LoadType.Not, 10);
		}

		static void StartBoss()
		{
			GlobalData.user.ChestOpened = GlobalGame.pieceDiamondCount;
			Game.Click(ui.battleBT);
			Game.RunUntil(() => main.bossBattle && GlobalGame.loading == GlobalGame.LoadType.Not, 10);
		}

		static void RunUntilNormalFloor(float seconds)
		{
			Game.RunUntil(() => main.room.type == GlobalConfig.MapType.Normal && !main.bossBattle && GlobalGame.loading == GlobalGame.LoadType.Not, seconds);
		}

		// On resume GlobalData.UserCheckTime sets timeOffset from the phone's uptime (none here, so
		// 0), so time away is the last save moved back.
		static void Away(int seconds)
		{
			Engine.Pause(true);
			GlobalData.user.LastDate -= seconds;
			Engine.Pause(false);
		}

		static string FloorText()
		{
			return ui.floorText.GetComponent<Text>().text;
		}

		[Fact]
		public void GuideFloorsAdvanceAndTheStairBuildsTheNextFloor()
		{
			Start();
			// The miner saved from the secret room moves the guide on; its talk ends in the next
			// floor, whose rooms hold the boss pieces.
			Game.PlayTo(GlobalConfig.ProgressType.EndCollectPiece);
			Assert.True(GlobalData.user.ChestOpened > 0);

			RandomRoom before = main.room;
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.EndBattleBoss;
			Game.Click(ui.stairBT);
			Assert.Same(before, main.room);
			main.hideMiners(true);
			Game.Click(ui.stairBT);
			Game.RunUntil(() => main.room != before && !main.isHideMiners(), 10);
			Assert.Equal((int)GlobalConfig.ProgressType.DeepFloor, GlobalData.user.Progress);
			Assert.Equal(string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer), FloorText());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void BossWinsAdvanceTheLayerEachTime()
		{
			Start();
			// The guide's tap on the battle button starts the first fight.
			try { Game.PlayTo(GlobalConfig.ProgressType.EndBattleBoss); } catch (System.Exception) { Assert.Fail($"prog {GlobalData.user.Progress} load {GlobalGame.loading} L{GlobalData.user.Layer} pieces {GlobalData.user.ChestOpened} boss {main.bossBattle} t {Time.time} {main.room.type}"); }
			Assert.Equal(GlobalConfig.MapType.Boss, main.room.type);
			Assert.True(ui.battleHP.activeInHierarchy);
			Engine.Run(0.2f);
			Assert.InRange(ui.battleHPCurrent.transform.localScale.x, 0f, 1f);
			RunUntilNormalFloor(60);
			Assert.Equal(2, GlobalData.user.Layer);
			Assert.Equal(string.Format(GlobalCSV.Translate("Layer"), 2), FloorText());
			Assert.False(ui.battleHP.activeInHierarchy);

			// The boss chest is put up again for the next fight.
			StartBoss();
			Assert.NotNull(GlobalController.loadUI.topRectDuang.transform.FindChild("ChestNormal"));
			GlobalGame.BossOver(true);
			RunUntilNormalFloor(30);
			Assert.Equal(3, GlobalData.user.Layer);
			Assert.Null(GlobalController.loadUI.topRectDuang.transform.FindChild("ChestNormal"));

			// A style boss pays a core.
			GlobalData.user.Layer = GlobalConfig.styleLayerOffset;
			int cores = GlobalData.user.CoreCount;
			StartBoss();
			GlobalGame.BossOver(true);
			RunUntilNormalFloor(30);
			Assert.Equal(cores + 1, GlobalData.user.CoreCount);
			// The core button shows the new core without a restart.
			EventUI coreButton = GlobalController.eventsUI.coreEvent.GetComponent<EventUI>();
			Assert.True(coreButton.gameObject.activeSelf);
			Assert.Equal((cores + 1).ToString(), coreButton.countText.GetComponent<Text>().text);
			Assert.Equal(GlobalConfig.styleLayerOffset + 1, GlobalData.user.Layer);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ALostFightOffersARebornForDiamondsThenReturns()
		{
			StartPastGuide();
			// A boss far too strong for a new team.
			GlobalData.user.Layer = GlobalConfig.styleLayerOffset - 1;
			GlobalData.user.Diamond = 1000;
			StartBoss();
			Engine.Run(2);
			Assert.StartsWith(GlobalCSV.Translate("RemainTime"), GlobalController.bannerUI.text.GetComponent<Text>().text);
			TipUI tip = null;
			Game.RunUntil(() => (tip = Game.OpenTip()) != null, 30);
			int price = 10 * GlobalData.user.LayerAll();
			Assert.Equal(GlobalCSV.Translate("ReviveTip"), tip.contentText.GetComponent<Text>().text);
			Assert.Equal(price.ToString(), tip.buttonText.GetComponent<Text>().text);
			Assert.False(tip.videoBT.activeSelf);

			Game.Click(tip.button);
			Assert.Equal(1000 - price, GlobalData.user.Diamond);
			Assert.True(main.bossBattle);
			// The second loss offers nothing and goes back to a normal floor of the same layer.
			RunUntilNormalFloor(40);
			Assert.Equal(GlobalConfig.styleLayerOffset - 1, GlobalData.user.Layer);
			Assert.Equal(1000 - price, GlobalData.user.Diamond);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TimeAwayPaysCappedMinutesOnlyPastTwoMinutes()
		{
			Start();
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.EndFindMiner;
			Game.RunUntil(() => GlobalGame.loading == GlobalGame.LoadType.Not, 10);
			DialogUI dialog = GlobalController.dialogUI;
			string tip = GlobalCSV.Translate("OfflineTip");
			System.Func<bool> shown = () => dialog.gameObject.activeInHierarchy && dialog.dialogText.GetComponent<Text>().text.StartsWith(tip.Substring(0, tip.IndexOf('{')));
			Away(600);
			Engine.Run(1);
			Assert.False(shown());

			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			Away(110);
			Engine.Run(1);
			Assert.False(shown());

			Away(1000 * 60);
			Game.RunUntil(shown, 5);
			Engine.Step();
			string text = dialog.dialogText.GetComponent<Text>().text;
			ValuePower coins = GlobalData.user.CoinValue;
			ValuePower full = (GlobalData.minersTeamCount[GlobalConfig.teamList] + 1) * 10 * GlobalConfig.offlineMinuteMax * GlobalGame.mineCoinWithLayer(GlobalData.user.LayerAll(), false);
			Game.Click(dialog.nextBT);
			ValuePower paid = GlobalData.user.CoinValue - coins;
			Assert.Contains(GlobalConfig.ValuePowerToString(paid), text);
			Assert.InRange(paid / full, 0.5f, 1.5f);

			// Nothing is counted while a boss fight runs.
			StartBoss();
			Away(600);
			RunUntilNormalFloor(30);
			Engine.Run(1);
			Assert.False(shown());
			Assert.Empty(Engine.Exceptions);
		}
	}
}
