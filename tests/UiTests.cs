// Jobs 23 (dialogs, tips, choices), 25 (touch and arrows), 26 (sound) and 27 (reminders), from the Main scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test calls Game.Start first and finally asserts that Engine.Exceptions is empty, so an
	/// exception the engine collected during the test fails it even when the visible checks pass.
	/// </summary>
	public class UiTests
	{
		/// <summary>
		/// Unity's GetComponent returns null when g has no Text, so reading text would then throw.
		/// </summary>
		static string TextOf(GameObject g) { return g.GetComponent<Text>().text; }

		[Fact]
		public void TipsOpenTranslatedRunTheirCallbackAndClose()
		{
			Game.Start();
			GlobalTips tips = GlobalController.main.GetComponentsInChildren<GlobalTips>(true)[0];
			// The assertions further down show that the mask alone keeps the tips panel active, so
			// the mask is switched off here to let the panel's state reflect only the open tips.
			GlobalTips.maskActive(false);
			bool called = false;
			// The callback gets the tip object and a video flag, sets called only when the flag is
			// false, and removes its own tip, which helps leave tipParent empty later.
			TipUI tip = GlobalTips.addTip(GlobalCSV.Translate("CaveTip"), GlobalCSV.Translate("OK"), (g, video) => { called = !video; GlobalTips.removeTip(g); }).GetComponent<TipUI>();
			TipUI plain = GlobalTips.addTip("plain", GlobalCSV.Translate("OK")).GetComponent<TipUI>();
			Engine.Step();
			Assert.True(tips.gameObject.activeSelf);
			Assert.Equal(GlobalCSV.Translate("CaveTip"), TextOf(tip.contentText));
			Game.Click(tip.button);
			Assert.True(called);
			// The plain tip has no callback, so its return button closes it; after the next step
			// no tips remain and the panel is inactive.
			Game.Click(plain.returnButton);
			Engine.Step();
			Assert.False(tips.gameObject.activeSelf);
			Assert.Equal(0, tips.tipParent.transform.childCount);

			GlobalTips.addTipLite(GlobalCSV.Translate("CaveTipLite"));
			Assert.Equal(GlobalCSV.Translate("CaveTipLite"), TextOf(tips.tipLiteText));
			Assert.True(tips.tipLiteObject.activeSelf);
			// 1.2 seconds of engine time is enough for the lite notice, and with it the panel, to
			// turn inactive.
			Engine.Run(1.2f);
			Assert.False(tips.tipLiteObject.activeSelf);
			Assert.False(tips.gameObject.activeSelf);
			GlobalTips.maskActive(true);
			Assert.True(tips.gameObject.activeSelf);
			GlobalTips.maskActive(false);
			Assert.False(tips.gameObject.activeSelf);

			// A notice that comes while the last one fades is shown whole.
			GlobalTips.addTipLite("a");
			// After 0.75 seconds on a and 0.3 seconds on b, the text must still be opaque white,
			// meaning that adding b reset the fade left from a.
			Engine.Run(0.75f);
			GlobalTips.addTipLite("b");
			Engine.Run(0.3f);
			Assert.Equal(Color.white, tips.tipLiteText.GetComponent<Text>().color);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void DialogChoicesRunTheirCallbacksAndNextCloses()
		{
			Game.Start();
			DialogUI dialog = GlobalController.dialogUI;
			string picked = null;
			dialog.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("StatueDialog"));
			// Choice a only records itself, while choice b also hides the dialog, and that is what
			// closes it below.
			dialog.BuildChoose(new ChooseInfo("a", () => picked = "a"), new ChooseInfo("b", () => { picked = "b"; dialog.gameObject.SetActive(false); }));
			Engine.Step();
			Assert.Equal(GlobalCSV.Translate("StatueDialog"), TextOf(dialog.dialogText));
			// While choices are showing, the next button leaves the dialog open.
			Game.Click(dialog.nextBT);
			Assert.True(dialog.gameObject.activeSelf);
			// Choices are matched by label text, so the labels must differ among the ChooseUI
			// children.
			ChooseUI b = System.Array.Find(dialog.choosesImage.GetComponentsInChildren<ChooseUI>(), c => TextOf(c.nameText) == "b");
			Game.Click(b.gameObject);
			Assert.Equal("b", picked);
			Assert.False(dialog.gameObject.activeSelf);
			// With a callback given, next runs it; the plain Build after it has none, and next
			// then closes the dialog.
			dialog.Build(GlobalCSV.Translate("Me"), "next", GlobalConfig.MinerType.Me, () => picked = "next");
			Game.Click(dialog.nextBT);
			Assert.Equal("next", picked);
			dialog.Build(GlobalCSV.Translate("Me"), "plain");
			Game.Click(dialog.nextBT);
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void InfoAndBannerShowTheirTextThenHide()
		{
			Game.Start();
			InfoUI info = GlobalController.infoUI.GetComponent<InfoUI>();
			info.Build(GlobalCSV.Translate("Dig"), new Vector2(300, 0));
			info.show();
			Assert.Equal(GlobalCSV.Translate("Dig"), TextOf(info.strText));
			Assert.True(info.gameObject.activeSelf);
			// The info popup hides within 1.7 seconds of engine time, and the banner within 2
			// seconds.
			Engine.Run(1.7f);
			Assert.False(info.gameObject.activeSelf);
			BannerUI banner = GlobalController.bannerUI;
			banner.Build(GlobalCSV.Translate("Found"));
			Assert.Equal(GlobalCSV.Translate("Found"), TextOf(banner.text));
			Engine.Run(2f);
			Assert.False(banner.gameObject.activeSelf);
			Assert.Empty(Engine.Exceptions);
		}

		/// <summary>
		/// Places two simulated fingers on one horizontal line, apart pixels from each other; 200
		/// puts them at x 100 and x 300.
		/// </summary>
		static void Fingers(float apart)
		{
			Input.touchList.Clear();
			Input.touchList.Add(new Touch { fingerId = 0, position = new Vector2(100, 500) });
			Input.touchList.Add(new Touch { fingerId = 1, position = new Vector2(100 + apart, 500) });
		}

		[Fact]
		public void PinchZoomKeepsBothCamerasWithinTheLimits()
		{
			Game.Start();
			EventTriggerListener touch = EventTriggerListener.Get(GlobalController.main.GetComponentInChildren<TouchUI>().gameObject);
			var data = new PointerEventData(null);
			// The finally block clears the simulated touches so later tests do not start with two
			// fingers down.
			try {
				GlobalController.mainCamera.orthographicSize = 15;
				Fingers(200);
				touch.OnPointerDown(data);
				Fingers(240);
				touch.OnDrag(data);
				// The size scales by the start distance over the current distance, so 15 × 200 /
				// 240 = 12.5, and spreading the fingers zooms in.
				Assert.Equal(12.5f, GlobalController.mainCamera.orthographicSize, 3);
				// Very wide and very narrow spreads must clamp to viewportMin and viewportMax, and
				// the UI camera must keep the main camera's size.
				Fingers(1000);
				touch.OnDrag(data);
				Assert.Equal(GlobalConfig.viewportMin, GlobalController.mainCamera.orthographicSize);
				Fingers(20);
				touch.OnDrag(data);
				Assert.Equal(GlobalConfig.viewportMax, GlobalController.mainCamera.orthographicSize);
				Assert.Equal(GlobalController.mainCamera.orthographicSize, GlobalController.uiCamera.orthographicSize);
			} finally {
				Input.touchList.Clear();
			}
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ABombFliesToItsMine()
		{
			Game.Start();
			PointInfo aim = GlobalGame.activeMinesList.Find(p => p.type == GlobalConfig.PointType.Mine);
			// Existing bombs are renamed, so the Find after AddArrow can only return the newly
			// spawned bomb.
			for (GameObject g; (g = GameObject.Find("bomb(Clone)")) != null;) g.name = "earlier bomb";
			GlobalController.main.AddArrow(aim, GlobalController.main.player);
			GameObject bomb = GameObject.Find("bomb(Clone)");
			Vector3 last = bomb.transform.localPosition;
			// Steps until the bomb is destroyed, keeping the last position it had before that.
			while (bomb != null) {
				last = bomb.transform.localPosition;
				Engine.Step();
			}
			// Comparing as Vector2 ignores z; the bomb must end within 0.5 units of the mine.
			Assert.True(Vector2.Distance(last, aim.position3D()) < 0.5f);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void MusicAndEffectsFollowTheVolumeSettings()
		{
			Game.Start();
			AudioSource[] sources = GameObject.Find("GlobalAudio").GetComponents<AudioSource>();
			// Passing false mutes both sources and passing true restores them to 1; the float
			// overload then moves the first source toward 0.3 over time.
			GlobalAudio.BGMVolume(false);
			GlobalAudio.SoundVolume(false);
			Engine.Run(1);
			Assert.All(sources, s => Assert.Equal(0f, s.volume));
			GlobalAudio.BGMVolume(true);
			GlobalAudio.SoundVolume(true);
			Assert.All(sources, s => Assert.Equal(1f, s.volume));
			GlobalAudio.BGMVolume(0.3f);
			Engine.Run(0.35f);
			// After 0.35 seconds the volume lies between 0.6 and 0.7, on its way from 1 down to
			// 0.3, and after one more second it equals 0.3 to three decimals.
			Assert.InRange(sources[0].volume, 0.6f, 0.7f);
			Engine.Run(1);
			Assert.Equal(0.3f, sources[0].volume, 3);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void LeavingPastProgress18SchedulesTheReminderAndComingBackClearsIt()
		{
			Game.Start();
			// Logging is enabled so that the AndroidJava calls, which show up here as log messages
			// starting with AndroidJava, can be captured.
			Debug.unityLogger.logEnabled = true;
			var calls = new List<string>();
			Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("AndroidJava")) calls.Add(text); };
			// Pausing at the starting progress schedules nothing. With Progress set to 19, a pause
			// must add a local notification carrying the offline text, with offlineMinuteMax × 60
			// as its last argument.
			Engine.Pause(true);
			Assert.Empty(calls);
			GlobalData.user.Progress = 19;
			Engine.Pause(true);
			Assert.Contains(calls, c => c.Contains("addLocalNotication") && c.Contains(GlobalCSV.Translate("OfflineNotification")) && c.EndsWith(", " + GlobalConfig.offlineMinuteMax * 60 + ")"));
			calls.Clear();
			// Resuming must clear the scheduled notification.
			Engine.Pause(false);
			Assert.Contains(calls, c => c.Contains("clearLocalNotication"));
			Assert.Empty(Engine.Exceptions);
		}
	}
}
