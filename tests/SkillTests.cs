// Job 6 (skills), from the skill buttons that MainUI builds, and the cooldown rule they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SkillTests
	{
		/// <summary>
		/// Finds the skill's button by using the enum's integer value as the child index under
		/// skillContent, so the order of the children there must match the order of
		/// GlobalConfig.SkillType.
		/// </summary>
		static SkillUI Skill(GlobalConfig.SkillType type)
		{
			return GlobalController.mainUI.skillContent.transform.GetChild((int)type).GetComponent<SkillUI>();
		}

		// Past the tutorial's guides (its later dialogs would hold the skills), the player free.
		static void Ready(int level)
		{
			Game.Start();
			Game.PlayTo(GlobalConfig.ProgressType.EndFindMiner);
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			// The level decides which skills are unlocked: at 30, FastTime still shows its lock,
			// and raising it to 80 later removes the lock.
			GlobalData.me.Level = level;
			Free();
		}

		static void Free()
		{
			// Waits, with a limit of 60, until nothing is loading, no skill is running (skill back
			// to All), and the player is neither digging nor winning.
			Game.RunUntil(() => GlobalGame.loading == GlobalGame.LoadType.Not && GlobalController.main.player.skill == GlobalConfig.SkillType.All
				&& GlobalController.main.player.status != MinerInfo.MinerStatus.Dig && GlobalController.main.player.status != MinerInfo.MinerStatus.Win, 60);
			// One extra frame after the condition holds, so UI state such as the lock button has
			// been updated before a test reads it.
			Engine.Step();
		}

		/// <summary>
		/// Waits until the icon's Button is interactable, then invokes the HDButton's onClick
		/// directly.
		/// </summary>
		static void Use(GlobalConfig.SkillType type)
		{
			SkillUI s = Skill(type);
			Game.RunUntil(() => s.iconImage.GetComponent<Button>().interactable, 30);
			s.iconImage.GetComponent<HDButton>().onClick.Invoke();
		}

		static UserData Saved()
		{
			// Reads the first stored user row and asserts it decrypts, so callers check what was
			// written to the save, not the in-memory GlobalData.user.
			UserData u = GlobalData.GetUser().First();
			Assert.True(u.Decrypt());
			return u;
		}

		[Fact]
		public void SkillsActAndSaveTheirCooldownsAndLockedOnesRefuse()
		{
			Ready(30);
			SkillUI dig = Skill(GlobalConfig.SkillType.Dig), craze = Skill(GlobalConfig.SkillType.Craze), fast = Skill(GlobalConfig.SkillType.FastTime);
			Assert.True(fast.lockBT.activeSelf);
			Assert.False(fast.iconImage.GetComponent<Button>().interactable);

			Use(GlobalConfig.SkillType.Dig);
			Assert.Equal(GlobalConfig.SkillType.Dig, GlobalController.main.player.skill);
			Assert.Equal(GlobalConfig.TimeNow(), dig.digDate);
			Engine.Step();
			Assert.True(dig.CDImage.activeSelf);
			Engine.Run(GlobalConfig.skillCoolDownDic[GlobalConfig.SkillType.Dig] + 0.5f);
			Assert.False(dig.CDImage.activeSelf);

			// The Dig skill leaves the player in a skill state, so Craze can only be used after
			// waiting for the player to be free again.
			Free();
			Use(GlobalConfig.SkillType.Craze);
			Assert.Equal(GlobalConfig.TimeNow(), Saved().SkillCrazeDate);
			Assert.Contains(GlobalData.buffsList, b => b.Type == 0);
			Engine.Step();
			// A ten-minute cooldown shown as minutes and seconds counts down to 9:59 after one
			// frame. Adding 300 to timeOffset leaves 600 - 300 = 300 seconds, shown as "5:00" with
			// a fill of 300/600 = 0.5.
			Assert.Equal("9:59", craze.CDText.GetComponent<Text>().text);
			// UpdateCD counts the time away off the cooldown.
			GlobalConfig.timeOffset += 300;
			GlobalController.mainUI.UpdateSkillCD();
			Engine.Step();
			Assert.Equal("5:00", craze.CDText.GetComponent<Text>().text);
			Assert.InRange(craze.CDImage.GetComponent<Image>().fillAmount, 0.49f, 0.51f);
			Assert.False(craze.iconImage.GetComponent<Button>().interactable);

			GlobalData.me.Level = 80;
			Free();
			Assert.False(fast.lockBT.activeSelf);
			Use(GlobalConfig.SkillType.FastTime);
			// FastTime stamps SkillDiamondDate and ends in the Win loading state.
			Assert.Equal(GlobalConfig.TimeNow(), Saved().SkillDiamondDate);
			Assert.Equal(GlobalGame.LoadType.Win, GlobalGame.loading);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void RefreshByVideoOnlyWhenAnAdFills()
		{
			Ready(30);
			SkillUI craze = Skill(GlobalConfig.SkillType.Craze);
			Use(GlobalConfig.SkillType.Craze);
			int date = GlobalData.user.SkillCrazeDate;
			Engine.Run(12);
			// With no ad filled, the refresh button changes nothing: the date stays and the
			// cooldown overlay stays on.
			Game.Click(craze.refreshBT);
			Engine.Run(1);
			Assert.Equal(date, GlobalData.user.SkillCrazeDate);
			Assert.True(craze.CDImage.activeSelf);
			try {
				// TestFill is static, so the finally block turns it off again for later tests even
				// if the wait fails.
				GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = true;
				Game.RunUntil(GlobalAD.IsLoaded, 30);
				Game.Click(craze.refreshBT);
				Engine.Run(1);
			} finally {
				GoogleMobileAds.Api.RewardBasedVideoAd.TestFill = false;
			}
			// A successful video refresh writes 0 as the saved Craze date, which clears the
			// cooldown.
			Assert.Equal(0, Saved().SkillCrazeDate);
			Assert.False(craze.CDImage.activeSelf);

			// With the prompt before videos on, accepting it while no ad is ready (the last one
			// cools down) leaves the game free.
			GlobalConfig.IsShowADTip = true;
			Game.Click(craze.refreshBT);
			// The click only opens the prompt, and loading stays Normal until it is confirmed.
			Assert.Equal(GlobalGame.LoadType.Normal, GlobalGame.loading);
			Game.Confirm();
			Assert.Equal(GlobalGame.LoadType.Not, GlobalGame.loading);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
