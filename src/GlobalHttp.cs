/*
 * Runs HTTP GET requests on a hidden GameObject that is kept across scene loads. Get passes the
 * URL and callback to the GetGameConfig coroutine. The coroutine races a WWW download against a
 * GlobalTimers timeout and reports OK with the parsed body, Error with the error text, or TimeOut
 * with null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalHttp : MonoBehaviour
{
	public enum HttpCode
	{
		OK = 200, 
		Error, 
		TimeOut
	}

	static float HttpTimeOut = 3000.0f;
	private static GameObject gameObject;

	static GlobalHttp()
	{
		gameObject = new GameObject("GlobalHttp");
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<GlobalHttp>();
	}

	public static void Get(string url, Action<HttpCode, JSONObject> action)
	{
		var gh = gameObject.GetComponent<GlobalHttp>();

		var objs = new Dictionary<string, object>();
		objs.Add("action", action);
		objs.Add("url", url);
		// The coroutine is started by its name with a single argument, so the URL and callback
		// travel together in a dictionary. Renaming GetGameConfig breaks this call.
		gh.StartCoroutine("GetGameConfig", objs);
	}

	System.Collections.IEnumerator GetGameConfig(Dictionary<string, object> objs)
	{
		var url = objs["url"] as string;
		var action = objs["action"] as Action<HttpCode, JSONObject>;

		WWW www = new WWW(url);
		var timer = GlobalTimers.AddTimer(() =>
		{
			action.Invoke(HttpCode.TimeOut, null);
			www.Dispose();
		}, HttpTimeOut);
		yield return www;

		if (GlobalTimers.HasTimer(timer))
		{
			if (string.IsNullOrEmpty(www.error))
			{
				action.Invoke(HttpCode.OK, new JSONObject(www.text));
			}
			else
			{
				JSONObject errorMsg = new JSONObject();
				errorMsg.AddField("error", www.error);
				action.Invoke(HttpCode.Error, errorMsg);
			}

			www.Dispose();
			GlobalTimers.RemoveTimer(timer);
		}
	}
}
