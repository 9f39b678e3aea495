// Jobs 1 (start and load) and 2 (mining), from the player's first scene.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartCreatesTheSaveAndASecondStartLoadsIt()
		{
			// Start returns the save folder, which the second start reuses to load the same data.
			string folder = Game.Start();
			Assert.Equal("Main", Engine.ActiveScene);
			Assert.True(System.IO.File.Exists(folder + "/data"));
			Assert.NotNull(GlobalData.me);
			GlobalData.user.Diamond = 77;
			GlobalData.user.Progress = (int)GlobalConfig.ProgressType.End;
			// Writes the changed diamonds and progress to the save so the second start can read
			// them back.
			GlobalData.UpdateUser();

			Game.Start(folder);
			Assert.Equal(77, GlobalData.user.Diamond);
			// Past the tutorial, a second start opens no dialog.
			Engine.Run(1);
			Assert.False(GlobalController.dialogUI.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LoadingShowsItsTextAndATip()
		{
			Game.Boot();
			Engine.Run(0.5f);
			// Boot alone shows the loading screen. Assert.Contains checks that the shown tip is a
			// substring of the translated "Tips" text.
			Init init = Object.FindObjectOfType<Init>();
			Assert.Equal(GlobalCSV.Translate("Load"), init.loadText.GetComponent<Text>().text);
			Assert.Contains(init.tipText.GetComponent<Text>().text, GlobalCSV.Translate("Tips"));
		}

		[Fact]
		public void MinersDigAndCoinsGrow()
		{
			Game.Start();
			ValuePower before = GlobalData.user.CoinValue;
			// Plays until the coins reach 50, with a limit of 300.
			Game.Play(() => GlobalData.user.CoinValue >= new ValuePower(50), 300);
			Engine.Step();
			Assert.Equal(GlobalConfig.ValuePowerToString(GlobalData.user.CoinValue), GlobalController.goldUI.goldText.GetComponent<Text>().text);
			UserData saved = new System.Collections.Generic.List<UserData>(GlobalData.GetUser())[0];
			Assert.True(saved.Decrypt());
			// The saved coins must be greater than the coins before play, so mined coins are
			// persisted.
			Assert.False(before >= saved.CoinValue);

			// A mined icon that flies in the UI is drawn by its Image alone.
			GameObject icon = Object.Instantiate(GlobalResources.resourceForKey("Prefabs/diamond") as GameObject);
			// exchangeSpriteToUI turns off the SpriteRenderer, leaving only the UI image.
			GlobalController.exchangeSpriteToUI(icon);
			Assert.False(icon.GetComponent<SpriteRenderer>().enabled);
		}

		[Fact]
		public void ClearingProgressDropsTheLoadedRowsWithTheSavedOnes()
		{
			Game.Start();
			GlobalData.AddChest(new ChestData { Quality = 2 });
			// Clear must empty both the saved rows and the lists already loaded in memory,
			// including the chest just added and the leader in GlobalData.me.
			GlobalData.Clear();
			Assert.Empty(GlobalData.GetMiners());
			Assert.Empty(GlobalData.miners);
			Assert.Null(GlobalData.me);
			Assert.Empty(GlobalData.chestsList);
			Assert.Empty(GlobalData.itemsDic);
			Assert.Empty(GlobalData.sharesList);
		}
	}
}
