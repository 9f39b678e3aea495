/*
 * Boot-scene controller. Start configures the app once, then loads data through a chain of
 * callbacks, and Update switches to the "Main" scene. If GlobalConfig.isLoad shows an earlier
 * load, CSV and resource loading are skipped, and saved data is cleared when isReset is set.
 * Otherwise CSV, config, resources, pool and data load in order, each started from the previous
 * one's callback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

using Spine;
using UnityEngine.UI;
using System;

/*
 初始化创建资源池
 */
public class Init : MonoBehaviour {
	public GameObject loadText;
	public GameObject tipText;
	public GameObject miner;

	private float duration;
	/// <summary>
	/// Minimum time the loading screen stays up, in seconds, even when loading finishes sooner.
	/// </summary>
	private static float durationMin = 1.5f;
	private bool isLoad;

	// Use this for initialization
	void Start () {
		Debug.logger.logEnabled = GlobalConfig.showDebug;
		if(GlobalConfig.showDebug){
			gameObject.AddComponent<DebugLog> ();
		}
		if (Application.platform == RuntimePlatform.Android) {
			Application.targetFrameRate = 40;
		} else {
			Application.targetFrameRate = 45;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Loom.Initialize();
		GlobalConfig.language = GlobalConfig.systemLanguage ();
		GlobalAD.Init();
		GlobalAudio.BGMVolume(0.0f, true);
		GlobalStatic.CleanNotification ();
		string channelId = "Android";
		// Builds the analytics channel id, such as "Android_TapTap". A channel with no case keeps
		// plain "Android".
		switch (GlobalConfig.androidChannel) {
		case GlobalConfig.AndroidChannel.FirIm:
			channelId +=  "_FirIm";
			break;
		case GlobalConfig.AndroidChannel.GooglePlay:
			channelId +=  "_GooglePlay";
			break;
		case GlobalConfig.AndroidChannel.TapTap:
			channelId +=  "_TapTap";
			break;
		};
		Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channelId);
		if(GlobalConfig.isLoad){
			miner.SetActive (true);
			loadText.SetActive (true);
			loadText.GetComponent<Text> ().text = GlobalCSV.Translate ("Load");
			updateTips ();
			GlobalConfig.Init (()=>{
				if(GlobalConfig.usePool){
					GlobalPool.Init();
				}
				if(GlobalConfig.isReset){
					GlobalConfig.isReset = false;
					GlobalData.Clear ();
				}
				GlobalData.Initialize(()=>{
					isLoad = true;
					GlobalConfig.isLoad = true;
				});
			});
		}else{
			StartCoroutine(GlobalCSV.Initialize (() => {
				miner.SetActive (true);
				loadText.SetActive (true);
				loadText.GetComponent<Text> ().text = GlobalCSV.Translate ("Load");
				updateTips ();
				GlobalConfig.Init (()=>{
					GlobalResources.Loading (()=>{
						if(GlobalConfig.usePool){
							GlobalPool.Init();
						}
						GlobalData.Initialize(()=>{
							isLoad = true;
							GlobalConfig.isLoad = true;
						});
					});
				});
			}));
		}
	}
	void Update () {
		duration += Time.deltaTime;
		// The scene change fires once, because isLoad is cleared before it.
		if(duration >= durationMin && isLoad){
			isLoad = false;
			GlobalScene.ChangeSceneNext("Main");
		}
	}

	private void updateTips(){
		try{
		tipText.SetActive (true);
		// The "Tips" translation holds one tip per line, and one is picked at random. Random.Range
		// with int arguments excludes the upper bound, so any index is valid.
		string[] tips = GlobalCSV.Translate ("Tips").Split('\n');
		tipText.GetComponent<Text> ().text =  tips[UnityEngine.Random.Range(0,tips.Length)];
		}catch(Exception e){
			Debug.LogError (e.ToString ());
		}
	}
}
