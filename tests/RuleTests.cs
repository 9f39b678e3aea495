// The rules jobs 3 to 5 rest on: GlobalGame's boss and mine HP and coin formulas, the reward for
// minutes of digging, ValuePower arithmetic and GlobalConfig.ValuePowerToString.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RuleTests
	{
		static ValuePower V(long v, int p = 0) { return new ValuePower(v, p); }

		[Fact]
		public void HpAndCoinsGrowWithLayerAndDifficulty()
		{
			// Mine HP: L = layer * (3 + difficulty), 4 * L * (L - 1).
			Assert.Equal("24^0", GlobalGame.mineHPWithLayer(1, 0).ToString());
			Assert.Equal("224^0", GlobalGame.mineHPWithLayer(2, 1).ToString());
			// Boss HP: layer^2 * mine HP of the next layer / 2.
			Assert.Equal("60^0", GlobalGame.bossHPWithLayer(1, 0).ToString());
			Assert.Equal("211200^0", GlobalGame.bossHPWithLayer(10, 0).ToString());
			Assert.Equal("33464340^2", GlobalGame.bossHPWithLayer(90, 2).ToString());
			// Coins per mine: layer * (layer - 1), the first layer 1.
			Assert.Equal("1^0", GlobalGame.mineCoinWithLayer(1, false).ToString());
			Assert.Equal("20^0", GlobalGame.mineCoinWithLayer(5, false).ToString());
			Assert.Equal("930^0", GlobalGame.mineCoinWithLayer(31, false).ToString());
		}

		[Fact]
		public void RewardForMinutesScalesWithTeamAndFindsMoreWithTime()
		{
			GlobalData.me = null;
			Game.Start();
			int team = GlobalData.minersTeamCount[GlobalConfig.teamList] + 1;
			ValuePower perMinute = team * 10 * GlobalGame.mineCoinWithLayer(GlobalData.user.LayerAll(), false);
			for (int i = 0; i < 20; i++) {
				GlobalConfig.RewardStruct r = GlobalGame.rewardForMin(60);
				Assert.InRange(r.gold / (60 * perMinute), 0.5f, 1.5f);
				Assert.InRange(r.diamond, 0, Mathf.CeilToInt(60 * team * 0.2f * 1.5f));
				// 60 minutes are 14 diggings (3 minutes each for the first 9, then 6 each).
				Assert.InRange(r.miners.Count + r.chests.Count, 1, 21);
				// Two minutes are less than one digging.
				GlobalConfig.RewardStruct two = GlobalGame.rewardForMin(2);
				Assert.Empty(two.miners);
				Assert.Empty(two.chests);
			}
		}

		[Fact]
		public void ADelayedRepeatingTimerKeepsItsIntervalAfterTheDelay()
		{
			Game.Boot();
			int fired = 0;
			GlobalTimers.AddTimer(() => fired++, 1000, 500, 3);
			Engine.Run(0.6f);
			Assert.Equal(1, fired);
			Engine.Run(0.6f);
			Assert.Equal(1, fired);
			Engine.Run(0.6f);
			Assert.Equal(2, fired);
		}

		[Fact]
		public void AFailedPathSearchLeavesNoTrailForTheNext()
		{
			Game.Boot();
			RandomRoom room = new RandomRoom(GlobalConfig.MapType.Boss);
			var cells = ((PointInfo[,])typeof(RandomRoom).GetField("roomData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(room)).Cast<PointInfo>().ToList();
			// Three open cells in a row, each the first neighbour (the left) of the one before, and a
			// solid cell in solid rock that no search gets next to.
			PointInfo Left(PointInfo p) => room.aroundPoints(p)[0];
			PointInfo start = cells.First(p => p.isReach && Left(p).isReach && Left(Left(p)).isReach);
			PointInfo from = Left(start), to = Left(from);
			PointInfo shut = cells.First(p => room.aroundPoints(p).Count == 4 && !p.isReach && room.aroundPoints(p).All(q => !q.isReach));
			Assert.Null(room.roadList(start, shut));
			Assert.Equal(new[] { to, from }, room.roadList(from, to));
		}

		[Fact]
		public void ValuePowerKeepsEightDigits()
		{
			Assert.Equal("50000000^2", new ValuePower(5000000000).ToString());
			Assert.Equal("123^0", new ValuePower(123).ToString());
			// A carry past eight digits raises the power.
			Assert.Equal("10000000^1", (V(99999999) + V(1)).ToString());
			// A plain number is scaled to the other side's power; below it, it is dropped.
			Assert.Equal("12345690^2", (V(12345678, 2) + V(1234)).ToString());
			Assert.Equal("10000000^1", (V(10000000, 1) - V(1)).ToString());
			Assert.Equal("12345678^10", (V(12345678, 10) + V(12345678, 1)).ToString());
			Assert.Equal("-300^0", (V(200) - V(500)).ToString());
			Assert.Equal("12345678^2", (V(12345678) * V(100)).ToString());
			Assert.Equal("24691356^2", (2f * V(12345678, 2)).ToString());
			Assert.Equal("1500^0", (V(1000) * 1.5f).ToString());
			Assert.Equal(2f, V(30000000, 1) / V(15000000, 1));
			Assert.Equal(0.001f, V(1) / V(1000), 6);
		}

		[Fact]
		public void ValuePowerOrdersByPowerThenValue()
		{
			Assert.True(V(10000000, 1) >= V(99999999));
			Assert.False(V(10000000, 1) <= V(99999999));
			Assert.True(V(500) <= V(12345678, 1));
			Assert.True(V(7, 0) >= V(7, 0));
			Assert.False(V(-5) >= V(3));
			Assert.True(V(-5) <= V(-3));
			Assert.False(V(-5) >= V(-3));
			Assert.True(V(-12345678, 1) <= V(-99999999));
		}

		[Fact]
		public void ValuePowerTextUsesThousandsSuffixes()
		{
			Assert.Equal("999", GlobalConfig.ValuePowerToString(V(999)));
			Assert.Equal("-5", GlobalConfig.ValuePowerToString(V(-5)));
			Assert.Equal("1.00K", GlobalConfig.ValuePowerToString(V(1000)));
			Assert.Equal("12.3K", GlobalConfig.ValuePowerToString(V(12345)));
			Assert.Equal("123K", GlobalConfig.ValuePowerToString(V(123456)));
			Assert.Equal("12.3M", GlobalConfig.ValuePowerToString(V(12345678)));
			Assert.Equal("1.23B", GlobalConfig.ValuePowerToString(V(12345678, 2)));
			Assert.Equal("1.23h", GlobalConfig.ValuePowerToString(V(12345678, 29)));
		}
	}
}
