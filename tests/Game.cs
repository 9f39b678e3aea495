// Starts the game for a test class as the player does (its scene setup, its first scene), in a
// fresh data folder with the game's static state set back to a first start.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Game
	{
		/// <summary>A new data folder and a bare engine; the game's statics start again.</summary>
		public static string NewFolder()
		{
			Engine.Reset();
			Debug.output = TextWriter.Null;
			string folder = Path.Combine(Path.GetTempPath(), "miner-test-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = folder;
			Application.platform = RuntimePlatform.Android;
			foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition) t.TypeInitializer?.Invoke(null, null);
			return folder;
		}

		/// <summary>Loads the init scene and plays until the Main scene runs.</summary>
		public static void Start(string folder = null)
		{
			if (folder == null) NewFolder();
			else { Engine.Reset(); Application.persistentDataPath = folder; ResetStatics(); }
			Scenes.Register();
			Engine.OpenScene("init");
			RunUntil(() => Engine.ActiveScene == "Main" && GlobalController.main != null && GlobalController.main.room != null, 60);
			Engine.Run(1);
		}

		static void ResetStatics()
		{
			foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition) t.TypeInitializer?.Invoke(null, null);
		}

		/// <summary>Runs frames until the condition holds; fails past the given game time.</summary>
		public static void RunUntil(Func<bool> condition, float seconds)
		{
			float end = Time.time + seconds;
			while (!condition()) {
				Assert.True(Time.time < end, "timed out");
				Engine.Step();
			}
		}
	}
}
