/*
 * Runs every GlobalTimer from one hidden, scene-persistent object. The static constructor builds
 * the object on first use of the class, and its Update advances each timer by frame time in
 * milliseconds. Finished timers are removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GlobalTimers : MonoBehaviour {
	private static GameObject timers;
	private static List<GlobalTimer> timerList;

	static GlobalTimers(){
		timerList = new List<GlobalTimer>();
		timers = new GameObject("GlobalTimers");
		GameObject.DontDestroyOnLoad(timers);
		timers.AddComponent<GlobalTimers>();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0;i < timerList.Count;i++){
			GlobalTimer timer = timerList[i];
			if (timer.Update (Time.deltaTime * 1000)) {
				RemoveTimer (timer);
				// Step back because removal shifted the next timer into this index.
				i--;
			}
		}
	}

	/// <summary>
	/// Unlike the GlobalTimer constructor, repeatCount defaults to 1 here, so a timer fires once
	/// and is then dropped.
	/// </summary>
	public static GlobalTimer AddTimer(Action action,float dt = 1000,float delay = -1,int repeatCount = 1){
		GlobalTimer timer = new GlobalTimer (action, dt, delay, repeatCount);
		timerList.Add (timer);
		return timer;
	}
	public static void RemoveTimer(GlobalTimer timer){
		if(HasTimer(timer)){
			timerList.Remove (timer);
		}
	}
	public static bool HasTimer(GlobalTimer timer){
		return timerList.Contains (timer);
	}

	public static void Clear(){
		timerList.Clear ();
	}
}
