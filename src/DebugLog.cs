using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen log for debug builds: keeps the latest log messages with their stack traces and
/// draws them in OnGUI.
/// </summary>
public class DebugLog : MonoBehaviour
{
	// Older messages are dropped past this many, so the list does not grow for ever.
	static int countMax = 50;

	List<logdata> logs = new List<logdata>();

	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog(string condition, string stackTrace, LogType type)
	{
		logs.Add(logdata.Init(type + ": " + condition, stackTrace));
		if (logs.Count > countMax) {
			logs.RemoveAt(0);
		}
	}

	void OnGUI()
	{
		foreach (logdata l in logs) {
			l.Show();
		}
	}
}
