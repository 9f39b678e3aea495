// The start: does the engine's part headless (registers the scenes, loads the first, runs frames)
// and nothing more. Usage: player [seconds of game time] [--data DIR] [--pause] [--debug]
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = 300f;
		bool pause = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) {
				Application.persistentDataPath = args[++i];
			} else if (args[i] == "--debug") {
				GlobalConfig.showDebug = true;
			} else if (args[i] == "--pause") {
				pause = true;
			} else {
				seconds = float.Parse(args[i], CultureInfo.InvariantCulture);
			}
		}
		Debug.Log("data folder: " + Application.persistentDataPath);
		Scenes.Register();
		Engine.OpenScene("init");
		float report = 30f, tap = 1f;
		while (Time.time < seconds) {
			Engine.Step();
			if (Time.time >= tap) {
				tap += 1f;
				Taps.Tap();
			}
			if (pause && Time.time >= seconds / 2) {
				// The phone leaves the game and comes back.
				pause = false;
				Engine.Pause(true);
				Engine.Pause(false);
			}
			if (Time.time >= report) {
				report += 30f;
				if (GlobalData.user != null) {
					Console.WriteLine("[{0:F0}s] coins {1}, layer {2}-{3}", Time.time, GlobalConfig.ValuePowerToString(GlobalData.user.CoinValue), GlobalData.user.Layer, GlobalData.user.SubLayer);
				}
			}
		}
		Engine.Pause(true);
		Console.WriteLine(Scenes.Summary());
		return 0;
	}
}
