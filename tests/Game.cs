// Starts the game for a test as the player does (its scene setup, its first scene, its taps), in
// a data folder of its own, with the game's static state set back to a first start.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Game
	{
		/// <summary>Loads the init scene in the folder (a new one by default) and plays until Main runs.</summary>
		public static string Start(string folder = null)
		{
			folder = Boot(folder);
			RunUntil(() => Engine.ActiveScene == "Main" && GlobalController.main != null && GlobalController.main.room != null, 60);
			Initialize(typeof(GlobalIAP));
			return folder;
		}

		// Sets a type's statics back to a first start: defaults, then its static initializer again
		// (reflection's Invoke would run that only once a process).
		static void Initialize(Type t)
		{
			if (t.IsGenericTypeDefinition) return;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (t.TypeInitializer == null) return;
			var method = new DynamicMethod("initialize", null, Type.EmptyTypes, typeof(Game).Module, true);
			ILGenerator il = method.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)method.CreateDelegate(typeof(Action)))();
		}

		/// <summary>Loads the init scene in the folder, as the player starts.</summary>
		public static string Boot(string folder = null)
		{
			Engine.Reset();
			Debug.output = TextWriter.Null;
			folder = folder ?? Path.Combine(Path.GetTempPath(), "miner-test-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = folder;
			Application.platform = RuntimePlatform.Android;
			UnityEngine.Random.InitState(7);
			// The product list translates its names and the pool loads its prefabs when first
			// used, so those two start again only once the game has loaded its data.
			foreach (Type t in typeof(GlobalData).Assembly.GetTypes()) {
				if (t != typeof(GlobalIAP) && t != typeof(GlobalPool)) Initialize(t);
			}
			Scenes.Register();
			Engine.OpenScene("init");
			return folder;
		}

		/// <summary>Plays past the tutorial, tapping as the player does, until the given progress.</summary>
		public static void PlayTo(GlobalConfig.ProgressType progress, float seconds = 900)
		{
			Play(() => GlobalData.user.Progress >= (int)progress && GlobalGame.loading == GlobalGame.LoadType.Not, seconds);
		}

		/// <summary>Plays, tapping once a second as the player does, until the condition holds.</summary>
		public static void Play(Func<bool> condition, float seconds)
		{
			float tap = Time.time;
			RunUntil(() => {
				if (Time.time >= tap) { tap += 1; Taps.Tap(); }
				return condition();
			}, seconds);
		}

		/// <summary>Runs frames until the condition holds; fails past the given game time.</summary>
		public static void RunUntil(Func<bool> condition, float seconds)
		{
			float end = Time.time + seconds;
			while (!condition()) {
				Assert.True(Time.time < end, "timed out; " + string.Join("\n", Engine.Exceptions));
				Engine.Step();
			}
		}

		public static void Click(GameObject g)
		{
			g.GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>The last tip GlobalTips opened, if one is open.</summary>
		public static TipUI OpenTip()
		{
			var open = (System.Collections.Generic.List<GameObject>)typeof(GlobalTips).GetField("tipsList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return open.Count > 0 ? open[open.Count - 1].GetComponent<TipUI>() : null;
		}

		/// <summary>Presses OK on the newest tip.</summary>
		public static void Confirm()
		{
			Click(OpenTip().button);
		}
	}
}
