// Jobs 7 to 11 (miner list and team, upgrade, hire/reroll/rename/sell, stars, journal) from the
// miners panel and the miner event, and the miner rules of GlobalGame they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Panel tests start from Ready, a game past the guide; the rule tests only need Game.Start and
	/// call GlobalGame directly. The helpers read the private "data" field of UI components by
	/// reflection.
	/// </summary>
	public class MinerTests
	{
		static MinersUI Panel => GlobalController.minersUI;
		static MinerInfoUI Info => GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>();

		// Past the tutorial's guides, with diamonds, the miners panel open on its Miner page.
		static void Ready(int leaderLevel = 2)
		{
			// PlayTo taps through the guide until EndFindMiner, and then Progress jumps to End so
			// no further guide steps take over the screen.
			Game.Start();
			Game.PlayTo(GlobalConfig.ProgressType.EndFindMiner);
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			GlobalData.user.Diamond = 10000;
			// The leader's level sets the team size through UpdateTeamCount: level 2 gives one
			// place (the title shows x/1) and level 5 gives two.
			GlobalData.me.Level = leaderLevel;
			GlobalGame.UpdateTeamCount();
			// The list's scroll view as tall as the screen (a placeholder's is 100 high: one row).
			Panel.scrollViewMiner.GetComponent<HDTableView>().viewport.sizeDelta = new Vector2(750, 1334);
			// The panel opens first, and then its page 1 button is clicked.
			Game.Click(GlobalController.mainUI.minersBT);
			Game.Click(Panel.pageBTs[1]);
		}

		// A miner found as the game finds one: rolled, added to the unhired list, event refreshed.
		static MinerData Found(GlobalConfig.QualityType q = GlobalConfig.QualityType.Rare)
		{
			// The miner is rolled at the given quality, added to the unhired list, and then the
			// miner event is refreshed to show it.
			MinerData m = GlobalGame.randomMinerData(q);
			GlobalData.AddMiner(m);
			GlobalController.eventsUI.RefreshMiners();
			return m;
		}

		// Opens the miner event on the miner (found now by default) and hires it with the panel's
		// button. The event shows the last unhired miner; digging goes on and may find others.
		static MinerData Hire(MinerData found = null, GlobalConfig.QualityType q = GlobalConfig.QualityType.Rare)
		{
			// The miner is moved to the end of minersNone because the event shows the last unhired
			// miner; removing it first keeps a single copy.
			found = found ?? Found(q);
			GlobalData.minersNone.Remove(found);
			GlobalData.minersNone.Add(found);
			Game.Click(GlobalController.eventsUI.minerEvent);
			Engine.Step();
			// The miner the info panel actually shows is captured before hiring and returned,
			// since digging may have put another miner in last place.
			MinerData m = Shown(Info);
			Game.Click(Info.hireBT);
			// Half a second of frames lets the hire finish before the caller checks statuses.
			Engine.Run(0.5f);
			return m;
		}

		static MinerData Shown(object ui) => Data<MinerData>(ui);
		/// <summary>
		/// Reads the private instance field "data" of any UI component, which is how tests learn
		/// what a cell or panel shows.
		/// </summary>
		static T Data<T>(object ui) => (T)ui.GetType().GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
		/// <summary>
		/// First throws when no built cell shows the miner, which is why Ready makes the list
		/// viewport as tall as the screen.
		/// </summary>
		static MinerUI Cell(MinerData m) => Panel.scrollViewMiner.GetComponentsInChildren<MinerUI>().First(c => Shown(c) == m);
		static string Title => Panel.titleText.GetComponent<Text>().text;

		static MinerData SavedRow(MinerData m)
		{
			// Finds the saved row with the miner's Id and decrypts it before its fields are read;
			// it returns null when nothing is saved.
			MinerData row = GlobalData.GetMiners().FirstOrDefault(r => r.Id == m.Id);
			if (row != null) Assert.True(row.Decrypt());
			return row;
		}

		[Fact]
		public void TheTeamChangesFromTheMinerList()
		{
			Ready();
			// The first hire fills the one team place, so the second is only Hired, the title
			// reads 1/1, and b's select button is disabled.
			MinerData a = Hire(), b = Hire();
			Assert.Equal(GlobalConfig.MinerStatusType.Team, a.statusList[0]);
			Assert.Equal(GlobalConfig.MinerStatusType.Hired, b.statusList[0]);
			Assert.EndsWith("1/1", Title);
			Assert.False(GlobalGame.canAddMinerTeam());
			Assert.False(Cell(b).selectBT.GetComponent<Button>().interactable);

			// Clicking a's select button takes a out of the team (its saved row reads Hired and
			// the title reads 0/1), which frees the place for b.
			Game.Click(Cell(a).selectBT);
			Assert.Equal(GlobalConfig.MinerStatusType.Hired, SavedRow(a).statusList[0]);
			Assert.EndsWith("0/1", Title);
			Game.Click(Cell(b).selectBT);
			Assert.Equal(GlobalConfig.MinerStatusType.Team, b.statusList[0]);

			// The leader's level 5 opens a second place in the team.
			GlobalData.me.Level = 5;
			// Level 5 gives a second place, so the title reads 1/2, and after a frame a can be
			// selected again.
			GlobalGame.UpdateTeamCount();
			Assert.EndsWith("1/2", Title);
			Engine.Step();
			Assert.True(Cell(a).selectBT.GetComponent<Button>().interactable);

			// Grouped by type, the list has no group for a saved miner's type; selling it leaves the list be.
			Game.Click(Panel.minerRerollBT);
			// A Robot miner with status string "1" is saved and then sold; it must leave
			// GlobalData.miners without raising an exception from the grouped list.
			MinerData saved = Miner(GlobalConfig.MinerType.Robot, 1, 0, 1);
			saved.DecryptStatus("1");
			GlobalData.AddMiner(saved);
			GlobalGame.sellMiner(saved);
			Assert.DoesNotContain(saved, GlobalData.miners);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void UpgradeByOneAndTenAtTheCoinPrice()
		{
			// A leader level of 40 lets the miner go from 10 to 21 without reaching the leader's
			// cap.
			Ready(40);
			MinerData a = Hire();
			a.Level = 10;
			MinerUI cell = Cell(a);
			GlobalData.user.CoinValue = new ValuePower(1000000000);
			// The price of one level is computed before the click and must equal the exact coins
			// taken.
			ValuePower coins = GlobalData.user.CoinValue, price = GlobalGame.cardCoinWithData(a, 1);
			cell.upgradeBT.GetComponent<HDButton>().onClick.Invoke();
			Assert.Equal(11, a.Level);
			Assert.Equal((coins - price).ToString(), GlobalData.user.CoinValue.ToString());
			// The ten-level button is shown when ten levels are affordable; a single click takes
			// the level from 11 to 21 in the saved row.
			Assert.True(cell.upgradeBT10.activeSelf);
			coins = GlobalData.user.CoinValue; price = GlobalGame.cardCoinWithData(a, 10);
			cell.upgradeBT10.GetComponent<HDButton>().onClick.Invoke();
			Assert.Equal(21, SavedRow(a).Level);
			Assert.Equal((coins - price).ToString(), GlobalData.user.CoinValue.ToString());
			Assert.Equal(GlobalConfig.ValuePowerToString(GlobalGame.minerAttackWithMinerData(a)), cell.attackText.GetComponent<Text>().text);

			// With 1 coin the single upgrade can't be paid.
			GlobalData.user.CoinValue = new ValuePower(1);
			cell.upgradeBT.GetComponent<HDButton>().onClick.Invoke();
			a.Level = 35;
			GlobalData.user.CoinValue = new ValuePower(1000000000);
			cell.upgradeBT10.GetComponent<HDButton>().onClick.Invoke(); // past the leader's level
			// The level stays at the 35 set by hand, and the saved row still says 21, so neither
			// refused click saved a level.
			Assert.Equal(35, a.Level);
			Assert.Equal(21, SavedRow(a).Level);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void HireCostsDiamondsUnlessTheContractCoversItAndIsRefusedWithoutDiamondsOrRoom()
		{
			Ready();
			// 124 diamonds is one short of the 125 an Epic hire costs here, so the miner stays
			// None.
			GlobalData.user.Diamond = 124;
			MinerData a = Hire(null, GlobalConfig.QualityType.Epic);
			Assert.Equal(GlobalConfig.MinerStatusType.None, a.statusList[0]);
			// 125 diamonds pays exactly, leaving 0, and with the team empty the hired miner joins
			// it.
			GlobalData.user.Diamond = 125;
			Hire(a);
			Assert.Equal(GlobalConfig.MinerStatusType.Team, SavedRow(a).statusList[0]);
			Assert.Equal(0, GlobalData.user.Diamond);

			// An Epic CoreContract trinket makes an Epic hire free; this miner joins as Hired
			// because the team place is taken.
			GlobalData.trinketList[GlobalConfig.TrinketType.CoreContract].Quality = (int)GlobalConfig.QualityType.Epic;
			Assert.Equal(GlobalConfig.MinerStatusType.Hired, Hire(null, GlobalConfig.QualityType.Epic).statusList[0]);
			Assert.Equal(0, GlobalData.user.Diamond);

			// The hired cap is set to the current count, so a further hire is refused for lack of
			// room.
			GlobalConfig.minerHiredCountMax = GlobalData.miners.Count;
			MinerData refused = Hire(null, GlobalConfig.QualityType.Common);
			Assert.Equal(GlobalConfig.MinerStatusType.None, refused.statusList[0]);
			// Nor by video, with the prompt before it on.
			GlobalConfig.IsShowADTip = true;
			// TestFill lets a rewarded video load; the finally block turns it off again even if a
			// step throws.
			GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = true;
			try {
				// The wait lasts up to 11 seconds for the ad to load, and Confirm then presses OK
				// on the prompt shown before the video.
				Game.RunUntil(GlobalAD.IsLoaded, 11);
				Game.Click(Info.hireVideoBT);
				Game.Confirm();
				Engine.Run(1);
			} finally {
				GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = false;
			}
			Assert.Equal(GlobalConfig.MinerStatusType.None, refused.statusList[0]);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void RerollRenameSellAndPageTheInfoPanel()
		{
			Ready();
			// Two extra finds leave more than one unhired miner, so the left and right paging
			// buttons have something to move through.
			Found(); Found();
			MinerData a = Hire();
			// Clicking the cell's mask opens the info panel on that miner.
			Game.Click(Cell(a).mask);
			Engine.Step();
			int value = a.Value = 26, diamonds = GlobalData.user.Diamond; // below the top value, which refuses
			Assert.Equal("5", Info.rerollCostText.GetComponent<Text>().text); // 5^(2-1) * 2^0
			Game.Click(Info.rerollBT);
			Assert.Equal(diamonds - 5, GlobalData.user.Diamond);
			// A reroll from 26 never lowers the value.
			Assert.True(a.Value >= value);

			// onEndEdit commits the typed name: the save keeps it with an "@" prefix, and the cell
			// shows it after a dash.
			Info.minerNameInput.GetComponent<InputField>().onEndEdit.Invoke("Bob");
			Assert.Equal("@Bob", SavedRow(a).Name);
			Assert.EndsWith("-Bob", Cell(a).nameText.GetComponent<Text>().text);

			diamonds = GlobalData.user.Diamond;
			// Selling asks for confirmation, removes the saved row, and pays 5 diamonds, which is
			// 5^(2-1) * 2^0 for a Rare miner with no star.
			Game.Click(Info.sellBT);
			Game.Confirm();
			Assert.Null(SavedRow(a));
			Assert.Equal(diamonds + 5, GlobalData.user.Diamond);

			// Left shows the first unhired miner and moves it last; right undoes it.
			Game.Click(GlobalController.eventsUI.minerEvent);
			Assert.True(Info.leftBT.activeSelf);
			// The first and second unhired miners are captured before paging, so their positions
			// can be checked after each move.
			MinerData first = GlobalData.minersNone[0], last = GlobalData.minersNone[1];
			Game.Click(Info.leftBT);
			Assert.Same(first, Shown(Info));
			Assert.Same(first, GlobalData.minersNone[1]);
			Game.Click(Info.rightBT);
			Assert.Same(last, Shown(Info));
			Assert.Same(first, GlobalData.minersNone[0]);
			Assert.Empty(Engine.Exceptions);
		}

		static void Pick(MinerData m)
		{
			// Clicks the select button of the merge cell that shows the miner, then steps a frame
			// so the selection is applied.
			Game.Click(GlobalController.eventsUI.minerStarUI.GetComponentsInChildren<MinerStarTableViewCell>().First(c => Shown(c) == m).selectBT);
			Engine.Step();
		}

		[Fact]
		public void MergingRaisesTheStarOrRerollsTheValue()
		{
			Ready();
			MinerStarUI star = GlobalController.eventsUI.minerStarUI.GetComponent<MinerStarUI>();
			// A tall viewport makes every hired miner get a merge cell.
			star.starTableView.GetComponent<HDTableView>().viewport.sizeDelta = new Vector2(750, 1334);
			// Four hires are made; b takes a's type, so a and b share type, quality and star and
			// can merge.
			MinerData a = Hire(), b = Hire(), c = Hire(), d = Hire();
			b.Type = a.Type; // deeper floors open more types
			Game.Click(Cell(a).mask);
			Engine.Step();
			Game.Click(Info.starBT);
			Engine.Step();
			Pick(a); // the miner the panel opened for stays picked
			Assert.Same(a, star.starTableView.GetComponent<MinerStarTableView>().data);
			Pick(b);
			// A confirmed merge raises a to star 1, removes b's saved row, and closes the panel.
			Game.Click(star.starBT);
			Game.Confirm();
			Assert.Equal(1, SavedRow(a).Star);
			Assert.Null(SavedRow(b));
			Assert.False(star.gameObject.activeSelf);

			// No button opens the panel in reroll mode (MinersUI.minerRerollBT switches the list
			// view); its own Build does.
			int value = c.Value = 26;
			// Build(false, c) opens the panel in reroll mode on c: d is consumed, c's value
			// doesn't drop below 26, and its star stays 0.
			star.Build(false, c);
			Engine.Step();
			Pick(d);
			Game.Click(star.starBT);
			Game.Confirm();
			Assert.Null(SavedRow(d));
			Assert.True(SavedRow(c).Value >= value);
			Assert.Equal(0, c.Star);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheJournalListsEachTypeWithItsMiners()
		{
			Ready();
			MinerData a = Hire();
			MinerTypeUIs journal = GlobalController.eventsUI.minerTypeUI.GetComponent<MinerTypeUIs>();
			// A tall viewport lets every journal group build a cell.
			journal.starTableView.GetComponent<HDTableView>().viewport.sizeDelta = new Vector2(750, 1334);
			Game.Click(Panel.minerTypeBT);
			Engine.Step();
			var groups = journal.starTableView.GetComponent<MinerTypeTableView>().dataList;
			// Six type groups are listed; the first is the hired miner's type and holds that
			// miner.
			Assert.Equal(6, groups.Count);
			Assert.Equal((GlobalConfig.MinerType)a.Type, groups[0].type);
			Assert.Contains(a, groups[0].list);
			// Finds the journal cell whose private data has the given type.
			MinerTypeUI cell(GlobalConfig.MinerType t) => journal.GetComponentsInChildren<MinerTypeUI>().First(c => Data<MinerGroupInfo>(c).type == t);
			Assert.Equal(GlobalCSV.Translate(groups[0].type.ToString()), cell(groups[0].type).nameText.GetComponent<Text>().text);
			// The hired miner's type shows as unlocked, while Troll still shows its lock.
			Assert.False(cell(groups[0].type).lockImage.activeSelf);
			Assert.True(cell(GlobalConfig.MinerType.Troll).lockImage.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}
	
		// Rows of given heights for a bare table view.
		class Rows : HDTableViewDelegate
		{
			/// <summary>
			/// Three rows of 40, 60 and 50 give a content height of 150.
			/// </summary>
			public List<float> heights = new List<float> { 40, 60, 50 };
			public HDTableView table;
			public int numberOfCellsInTableView() => heights.Count;
			public float cellHeightForIndex(int index) => heights[index];
			public HDTableViewCell cellForIndex(int index)
			{
				// Reuses a cell the table holds under the HDTableViewCell identifier, or else
				// builds a bare row with a RectTransform.
				HDTableViewCell cell = table.cellForIdentify(nameof(HDTableViewCell));
				if (cell != null) return cell;
				var g = new GameObject("row");
				g.AddComponent<RectTransform>();
				return g.AddComponent<HDTableViewCell>();
			}
		}

		[Fact]
		public void TableRowsMoveAtOnceWhenChangedWithoutAnimation()
		{
			// Only Boot runs, since the table is built by hand without the Main scene.
			Game.Boot();
			var g = new GameObject("table");
			g.AddComponent<RectTransform>();
			var rows = new Rows { table = g.AddComponent<HDTableView>() };
			HDTableView table = rows.table;
			table.viewport = new GameObject("viewport").AddComponent<RectTransform>();
			table.viewport.sizeDelta = new Vector2(750, 1334);
			table.content = new GameObject("content").AddComponent<RectTransform>();
			table.initWithDelegate(rows);
			float Height() => table.content.sizeDelta.y;
			// Top negates anchoredPosition.y because rows are placed downward from the content's
			// top.
			float Top(int row) => -table.CellWithIndex(row).GetComponent<RectTransform>().anchoredPosition.y;
			Assert.Equal(150, Height());

			// Inserting 30 at index 1 gives 40, 30, 60, 50: the height is 180, row 2 starts at 40
			// + 30 = 70 and row 3 at 130; false turns off the animation, so positions are final at
			// once.
			rows.heights.Insert(1, 30);
			table.AddCellWithIndex(1, false);
			Assert.Equal((180f, 70f, 130f), (Height(), Top(2), Top(3)));
			// The callback drops the height during the delete, which brings back 150 with row 1 at
			// 40; removing two rows from 0 then leaves the 50 row at top 0.
			table.DeleteCellWithIndex(1, () => rows.heights.RemoveAt(1), false);
			Assert.Equal((150f, 40f), (Height(), Top(1)));
			table.DeleteCellsWithIndexAndRange(0, 2, () => rows.heights.RemoveRange(0, 2), false);
			Assert.Equal((50f, 0f), (Height(), Top(0)));
		}

		static MinerData Miner(GlobalConfig.MinerType type, int quality, int star, int level, int value = 30)
		{
			// Builds an unsaved miner named "@x" with status string "0", for the GlobalGame
			// formula checks.
			var m = new MinerData { Type = (int)type, Quality = quality, Star = star, Level = level, Value = value, Name = "@x" };
			m.DecryptStatus("0");
			return m;
		}
		static string Attack(MinerData m) => GlobalConfig.ValuePowerToString(GlobalGame.minerAttackWithMinerData(m));
		const GlobalConfig.MinerType Gold = GlobalConfig.MinerType.Gold;

		[Fact]
		public void AttackSpeedRangeAndStarValues()
		{
			Game.Start();
			// Level * (Level - 1) * (Quality + 1 + Quality * Star); the leader without a weapon counts 6.
			Assert.Equal("100", Attack(Miner(Gold, 2, 1, 5)));
			Assert.Equal("120", Attack(Miner(GlobalConfig.MinerType.Me, 1, 0, 5)));
			Assert.Equal(9.5f, GlobalGame.minerWalkSpeedWithMinerData(Miner(Gold, 1, 0, 1)));
			// A Robot at star 2 walks at 10.5 * 1.4, compared to 3 decimal places.
			Assert.Equal(10.5f * 1.4f, GlobalGame.minerWalkSpeedWithMinerData(Miner(GlobalConfig.MinerType.Robot, 1, 2, 1)), 3);
			Assert.Equal(15f, GlobalGame.minerAttackSpeedWithMinerData(Miner(GlobalConfig.MinerType.Robot, 1, 0, 1, 50)), 3);
			// A Goblin's range is 2.5 hundredths of the room width, and a Gold miner's range is 0.
			Assert.Equal(GlobalConfig.roomWidth / 100f * 2.5f, GlobalGame.minerAttackRangeWithMinerData(Miner(GlobalConfig.MinerType.Goblin, 1, 0, 1)));
			Assert.Equal(0f, GlobalGame.minerAttackRangeWithMinerData(Miner(Gold, 1, 0, 1)));
			Assert.Equal(2f, GlobalGame.minerValueStarWithMinerData(Miner(Gold, 1, 0, 1)));
			Assert.Equal(5f, GlobalGame.minerValueStarWithMinerData(Miner(GlobalConfig.MinerType.Troll, 1, 3, 1)));
			// An explicit star argument of 4 gives a star value of 4 for a Giant.
			Assert.Equal(4f, GlobalGame.minerValueStarWithMinerData(Miner(GlobalConfig.MinerType.Giant, 1, 0, 1), 4));

			// A found miner: its quality's value range, the player's depth as level, unhired in every team.
			for (int i = 0; i < 20; i++) {
				MinerData m = GlobalGame.randomMinerData(GlobalConfig.QualityType.Legendary);
				Assert.InRange(m.Value, GlobalGame.MinerValueMin(GlobalConfig.QualityType.Legendary), 100);
				Assert.Equal(GlobalData.user.LayerAll(), m.Level);
				Assert.Equal((int)GlobalConfig.MinerType.Gold, m.Type); // the only type open on the first floors
				Assert.All(m.statusList, s => Assert.Equal(GlobalConfig.MinerStatusType.None, s));
			}
		}

		[Fact]
		public void PricesTeamSizeAndTheMergeAndSellRules()
		{
			Game.Start();
			MinerData m = Miner(Gold, 3, 2, 12);
			// Quality * 2^Star * Level^2 * 10^(digits - 2 + Level / 10^digits), summed over the levels passed.
			Assert.Equal("189^0", GlobalGame.cardCoinWithLevel(12).ToString()); // 144 * 10^0.12
			// The data price multiplies the level price by Quality * 2^Star: 3 * 4 * 189 = 2268.
			Assert.Equal("2268^0", GlobalGame.cardCoinWithData(m).ToString());
			ValuePower ten = new ValuePower(0, 0);
			for (int l = 12; l < 22; l++) ten += GlobalGame.cardCoinWithLevel(l);
			// The ten-level price is 12 times the sum of the level prices for levels 12 through
			// 21.
			Assert.Equal((12 * ten).ToString(), GlobalGame.cardCoinWithData(m, 10).ToString());
			Assert.Equal(115, GlobalGame.cardDiamondWithLevel(7, 10));

			// Merging needs the same type, quality and star, and stops at the top star.
			MinerData a = Miner(Gold, 2, 0, 4, 30), b = Miner(Gold, 2, 0, 7, 40);
			GlobalData.AddMiner(a); GlobalData.AddMiner(b);
			// A differing type refuses the merge, and so does a differing star in the reroll.
			Assert.False(GlobalGame.minerUpgradeStar(a, Miner(GlobalConfig.MinerType.Robot, 2, 0, 1)));
			Assert.False(GlobalGame.minerRerollValue(a, Miner(Gold, 2, 1, 1)));
			// A successful merge raises a to star 1, sets its value between the two values 30 and
			// 40, and removes b from the unhired list.
			Assert.True(GlobalGame.minerUpgradeStar(a, b));
			Assert.Equal(1, a.Star);
			Assert.Equal(6, a.Level); // ceil((4 + 7) / 2)
			Assert.InRange(a.Value, 30, 40);
			Assert.DoesNotContain(b, GlobalData.minersNone);
			// At minerStarMax - 1 a further merge is refused.
			a.Star = GlobalConfig.minerStarMax - 1;
			Assert.False(GlobalGame.minerUpgradeStar(a, Miner(Gold, 2, a.Star, 1)));

			// Selling many sells only unhired miners; a hired one is kept. Each pays 5^(Quality-1) * 2^Star.
			MinerData hired = Miner(Gold, 4, 0, 1);
			hired.DecryptStatus("3");
			GlobalData.AddMiner(hired);
			// Only a is sold: 5^(2-1) * 2^Star comes to 5 * 16, which matches a Star of 4, the
			// value a holds at minerStarMax - 1.
			int diamonds = GlobalData.user.Diamond;
			GlobalGame.sellMiners(new System.Collections.Generic.List<MinerData> { a, hired });
			Assert.Equal(diamonds + 5 * 16, GlobalData.user.Diamond);
			Assert.DoesNotContain(a, GlobalData.minersNone);
			Assert.Contains(hired, GlobalData.miners);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
