// Jobs 15 (shop), 16 (key screens), 22 (share) and 24 (videos for rewards), through the ad, share
// and store stand-ins, which answer "no" unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StoreShareAdTests
	{
		// Game.Boot runs static initializers again, but GlobalData.me has none, so a stale leader
		// from an earlier test would keep the new one out of GlobalData.miners.
		static void Start()
		{
			GlobalData.me = null;
			Game.Start();
		}

		static MinersUI OpenPage(int page)
		{
			Start();
			MinersUI ui = GlobalController.minersUI;
			// Opens the miners screen and clicks the tab at the given index; 3 is the shop and 4
			// the share page. The extra frame lets the page build its rows.
			ui.ShowMinersUI(true);
			Game.Click(ui.pageBTs[page]);
			Engine.Step();
			return ui;
		}

		static ShopUI Row(GameObject content, int index)
		{
			return content.transform.GetChild(index).GetComponent<ShopUI>();
		}

		static string LastTip()
		{
			Transform parent = Tips().tipParent.transform;
			// Returns the text of the newest TipUI under tipParent, or null when no tip has been
			// shown.
			return parent.childCount == 0 ? null : parent.GetChild(parent.childCount - 1).GetComponent<TipUI>().contentText.GetComponent<Text>().text;
		}

		// The scene's tips panel (FindObjectOfType may meet another GlobalTips first).
		static GlobalTips Tips()
		{
			// Reads GlobalTips' private static "tips" GameObject through reflection.
			return ((GameObject)typeof(GlobalTips).GetField("tips", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).GetComponent<GlobalTips>();
		}

		static string TipLite()
		{
			GlobalTips tips = Tips();
			// Returns null while the lite tip is hidden, so a stale text is not mistaken for a new
			// one.
			return tips.tipLiteObject.activeInHierarchy ? tips.tipLiteText.GetComponent<Text>().text : null;
		}

		// The text a button puts on the clipboard: the phone's stand-in logs the Java call.
		static string Copied(GameObject button)
		{
			var logged = new List<string>();
			Application.LogCallback log = (text, stack, type) => logged.Add(text);
			Application.logMessageReceived += log;
			// Logging is turned on only for the click and turned off again in the finally block,
			// along with removing the handler.
			Debug.logger.logEnabled = true;
			try {
				Game.Click(button);
			} finally {
				Application.logMessageReceived -= log;
				Debug.logger.logEnabled = false;
			}
			string call = logged.Find(l => l.Contains("copyTextToClipboard"));
			// Takes the text after the first ", " and drops the last character; for a logged line
			// ending in ", abc)" it returns "abc".
			return call.Substring(call.IndexOf(", ") + 2, call.Length - call.IndexOf(", ") - 3);
		}

		[Fact]
		public void ShopRowsBuyGoldWithDiamondsAndFreeDiamondsNeedAVideo()
		{
			MinersUI ui = OpenPage(3);
			Assert.True(ui.shopDiamondContent.activeSelf);
			Assert.Equal(3, ui.shopDiamondContent.transform.childCount);
			Assert.Equal(3, ui.shopCoreContent.transform.childCount);
			Assert.Equal(3, ui.shopGoldContent.transform.childCount);

			ShopUI free = Row(ui.shopDiamondContent, 0);
			Game.Click(free.gameObject);
			// The free-diamond row needs a loaded video; without one, it shows the ADNO tip.
			Assert.Equal(GlobalCSV.Translate("ADNO"), TipLite());

			Game.Click(ui.shopGoldBT);
			GlobalData.user.Diamond = 150;
			ValuePower coins = GlobalData.user.CoinValue;
			ShopUI gold = Row(ui.shopGoldContent, 0);
			Engine.Step();
			// Price is the coins per mine at the total layer count, times 500, times the
			// gold-output buff factor.
			ValuePower price = GlobalGame.mineCoinWithLayer(GlobalData.user.LayerAll()) * new ValuePower(500) * GlobalGame.valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput);
			Assert.Equal(GlobalConfig.ValuePowerToString(price), gold.countText.GetComponent<Text>().text);
			Game.Click(gold.gameObject);
			// The buy takes 100 of the 150 diamonds and adds exactly the shown price to the coins.
			Assert.Equal(50, GlobalData.user.Diamond);
			Assert.Equal(GlobalConfig.ValuePowerToString(coins + price), GlobalConfig.ValuePowerToString(GlobalData.user.CoinValue));
			Engine.Step();
			// With 50 diamonds left, the row is disabled, and a second click charges nothing.
			Assert.False(gold.GetComponent<Button>().interactable);
			Game.Click(gold.gameObject);
			Assert.Equal(50, GlobalData.user.Diamond);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void RealMoneyRowsOpenTheKeyScreenOnAndroidAndTheStoreAnswersUnpaid()
		{
			MinersUI ui = OpenPage(3);
			GlobalConfig.language = GlobalConfig.LanguageType.Zh_Hans;
			// A real-money row first shows the IAPAndroidTip tip, and that tip's button opens the
			// Android key screen.
			Game.Click(Row(ui.shopDiamondContent, 1).gameObject);
			Assert.Equal(GlobalCSV.Translate("IAPAndroidTip"), LastTip());
			Transform parent = Tips().tipParent.transform;
			Game.Click(parent.GetChild(parent.childCount - 1).GetComponent<TipUI>().button);
			Assert.True(GlobalController.eventsUI.androidIAPUI.activeSelf);

			Application.platform = RuntimePlatform.IPhonePlayer;
			int diamonds = GlobalData.user.Diamond, cores = GlobalData.user.CoreCount;
			Exception e = Record.Exception(() => Game.Click(Row(ui.shopCoreContent, 0).gameObject));
			// On iPhone, the core row calls a native store that is absent here, so the click
			// throws DllNotFoundException.
			Assert.IsType<DllNotFoundException>(e);
			// The native store would answer through the message it sends to the IAP object.
			GameObject.Find("IAP").SendMessage("BuyProductFailed");
			// The failure answer hides the waiting mask and leaves diamonds and cores unchanged.
			Assert.False(Tips().maskObject.activeSelf);
			Assert.Equal(diamonds, GlobalData.user.Diamond);
			Assert.Equal(cores, GlobalData.user.CoreCount);
		}

		[Fact]
		public void KeyScreensRefuseWrongKeysCopyTheDeviceKeyAndClose()
		{
			Start();
			EventsUI events = GlobalController.eventsUI;
			events.androidIAPUI.SetActive(true);
			events.iosIAPUI.SetActive(true);
			Engine.Step();
			IAPAndroidUI android = events.androidIAPUI.GetComponent<IAPAndroidUI>();
			IAPIosUI ios = events.iosIAPUI.GetComponent<IAPIosUI>();
			int diamonds = GlobalData.user.Diamond;
			foreach (var screen in new[] { Tuple.Create(android.shareKeyEnter, android.checkBT), Tuple.Create(ios.shareKeyEnter, ios.checkBT) }) {
				// Empty, garbage and the device's own share key are all refused on both screens.
				// Each refusal shows the same fixed tip and clears the field.
				foreach (string key in new[] { "", "garbage", GlobalConfig.shareKey }) {
					screen.Item1.GetComponent<InputField>().text = key;
					Game.Click(screen.Item2);
					Assert.Equal("密码无效", LastTip());
					Assert.Equal("", screen.Item1.GetComponent<InputField>().text);
				}
			}
			Assert.Equal(diamonds, GlobalData.user.Diamond);

			// The copied key is three lines: udid, DoubleDiamond, and the sum of CoreCount and
			// CoreOpened.
			Assert.Equal(GlobalConfig.udid + "\n" + GlobalData.user.DoubleDiamond + "\n" + (GlobalData.user.CoreCount + GlobalData.user.CoreOpened), Copied(android.copyBT));
			Assert.Equal(GlobalCSV.Translate("CopyEnd"), TipLite());

			Game.Click(android.cancelBT);
			Game.Click(ios.maskcancelBT);
			Assert.False(events.androidIAPUI.activeSelf);
			Assert.False(events.iosIAPUI.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ShareScreenShowsAndCopiesTheOwnKeyChecksAFriendsKeyOnceAndASharePaysOnResume()
		{
			MinersUI ui = OpenPage(4);
			ShareUI share = ui.contents[4].GetComponent<ShareUI>();
			Assert.NotEqual("", GlobalConfig.shareKey);
			Assert.Equal(GlobalConfig.shareKey, share.shareKeyMe.GetComponent<Text>().text);
			Assert.Equal(GlobalConfig.shareKey, Copied(share.copyBT));

			InputField field = share.shareKeyEnter.GetComponent<InputField>();
			// A valid friend's key is an id encrypted with aesShareKey, as the share screen's
			// check expects.
			string friend = GlobalAES.AESEncrypt("a-friends-device-id-000000000000", GlobalConfig.aesShareKey);
			int miners = GlobalData.miners.Count;
			field.text = friend;
			Game.Click(share.checkBT);
			Assert.Equal(GlobalCSV.Translate("ShareKeySuccess"), LastTip());
			Assert.Equal(miners + 1, GlobalData.miners.Count);
			// An accepted friend's key adds one miner, and the miner at index 1 is Legendary.
			Assert.Equal((int)GlobalConfig.QualityType.Legendary, GlobalData.miners[1].Quality);
			// Once one friend's key is used, reusing it, entering the own key, garbage or an empty
			// field all give ShareKeyError and add no miner.
			foreach (string key in new[] { friend, GlobalConfig.shareKey, "garbage", "" }) {
				field.text = key;
				Game.Click(share.checkBT);
				Assert.Equal(GlobalCSV.Translate("ShareKeyError"), LastTip());
			}
			Assert.Equal(miners + 1, GlobalData.miners.Count);

			// No share app here: the share screen lists no platform, and a share fails.
			GlobalShare panel = (GlobalShare)typeof(GlobalShare).GetField("share", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Game.Click(share.shareBT);
			Assert.True(panel.gameObject.activeSelf);
			Assert.DoesNotContain(panel.plantforms, p => p.activeSelf);
			// The platform is clicked even though it is hidden, to reach the failing share.
			Game.Click(panel.plantforms[(int)Platform.SINA]);
			Engine.Step();
			Assert.Equal(GlobalCSV.Translate("ShareError"), TipLite());

			Social.TestShareSucceeds = true;
			try {
				Game.Click(share.shareBT);
				Game.Click(panel.plantforms[(int)Platform.WEIXIN]);
				Engine.Step();
			} finally {
				Social.TestShareSucceeds = false;
			}
			Assert.Equal(GlobalCSV.Translate("ShareSuccess"), TipLite());
			int diamonds = GlobalData.user.Diamond;
			Engine.Pause(true);
			Engine.Pause(false);
			// The share reward is paid on the first resume after a successful share; the second
			// pause and resume pay nothing more.
			Assert.Equal(diamonds + GlobalConfig.diamondRewardShare, GlobalData.user.Diamond);
			Engine.Pause(true);
			Engine.Pause(false);
			Assert.Equal(diamonds + GlobalConfig.diamondRewardShare, GlobalData.user.Diamond);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void AFilledVideoPaysTheFreeDiamondsOnceThenCoolsDownForAMinute()
		{
			MinersUI ui = OpenPage(3);
			ShopUI free = Row(ui.shopDiamondContent, 0);
			Engine.Step();
			// The free row is tinted until an ad is loaded, then turns white.
			Assert.NotEqual(Color.white, free.GetComponent<Image>().color);
			RewardBasedVideoAd.TestFill = true;
			try {
				Game.RunUntil(GlobalAD.IsLoaded, 11);
				Engine.Step();
				Assert.Equal(Color.white, free.GetComponent<Image>().color);
				int diamonds = GlobalData.user.Diamond;
				Game.Click(free.gameObject);
				Game.RunUntil(() => GlobalData.user.Diamond != diamonds, 1);
				Engine.Run(1);
				// The video pays 100 diamonds and shows the BuyTip tip with that amount.
				Assert.Equal(diamonds + 100, GlobalData.user.Diamond);
				Assert.Equal(string.Format(GlobalCSV.Translate("BuyTip"), 100), LastTip());

				// The next ad loads, but none is offered until a minute after the last one.
				Engine.Run(55);
				Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
				Assert.False(GlobalAD.IsLoaded());
				Game.Click(free.gameObject);
				Assert.Equal(GlobalCSV.Translate("ADNO"), TipLite());
				Engine.Run(6);
				Assert.True(GlobalAD.IsLoaded());
				RewardBasedVideoAd.TestFill = false;
				// An ad that is already loaded still plays after TestFill is turned off, bringing
				// the total to 200 extra diamonds.
				Game.Click(free.gameObject);
				Engine.Run(1);
				Assert.Equal(diamonds + 200, GlobalData.user.Diamond);

				// With the prompt before videos on, an ad gone while it is open leaves the game free.
				GlobalConfig.IsShowADTip = true;
				RewardBasedVideoAd.TestFill = true;
				// Running 61 passes the one-minute wait so the prompt can open.
				Engine.Run(61);
				Assert.True(GlobalAD.IsLoaded());
				Game.Click(free.gameObject);
				Assert.Equal(GlobalGame.LoadType.Normal, GlobalGame.loading);
				RewardBasedVideoAd.TestFill = false;
				RewardBasedVideoAd.Instance.Show();
				Engine.Run(1);
				Game.Confirm();
				Assert.Equal(GlobalGame.LoadType.Not, GlobalGame.loading);
				// Confirming the prompt without an ad frees the game and pays nothing.
				Assert.Equal(diamonds + 200, GlobalData.user.Diamond);
			} finally {
				RewardBasedVideoAd.TestFill = false;
			}
			Assert.Empty(Engine.Exceptions);
		}
	}
}
