/*
 * Wraps device services behind platform checks. On iOS it calls native plugin functions linked
 * into the app. On Android it goes through the current activity via
 * AndroidJavaClass/AndroidJavaObject. Other platforms get a fallback or nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
 
public class GlobalTransport  {
	
	/*
		iOS
	*/
		[DllImport ("__Internal")]
		private static extern string IOS_GetUDID();

		[DllImport ("__Internal")]
		private static extern void IOS_SaveImageToPhotosAlbum(byte[] readAddr, int length);

		[DllImport ("__Internal")]
		private static extern void IOS_copyTextToClipboard(string text);

		[DllImport ("__Internal")]
		private static extern void IOS_askForRate();

		[DllImport ("__Internal")]
		private static extern void IOS_askForNotifications();

		[DllImport ("__Internal")]
		private static extern int IOS_uptime();
		
		[DllImport ("__Internal")]
		private static extern bool IOS_isReachability();

	/*
		Method
	*/
	public static string UDID(){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			return IOS_GetUDID();
		}else  if (Application.platform == RuntimePlatform.Android) {
			return SystemInfo.deviceUniqueIdentifier;
		}
        return null;
	}

	/// <summary>
	/// The texture is encoded to PNG first. iOS receives the bytes directly. Android writes them
	/// under persistentDataPath and then calls the activity's savePng with the same file name.
	/// </summary>
	public static  void SaveTexture(Texture2D tex){
		byte[] bytes = tex.EncodeToPNG();
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			IOS_SaveImageToPhotosAlbum(bytes,bytes.Length);
		}else  if (Application.platform == RuntimePlatform.Android) {
			string fileName = string.Empty;
			string path = Application.persistentDataPath + @"/" + fileName + ".png";
			File.WriteAllBytes(path,bytes);			
			Debug.Log(path);
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("savePng",jo,fileName);
		}
	}

	public static void CopyToClipboard(string input) {
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			IOS_copyTextToClipboard(input);
		}else if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.CallStatic("copyTextToClipboard",jo,input);
		}else{
			// Desktop and the editor fall back to Unity's system clipboard.
			GUIUtility.systemCopyBuffer = input;
		}
	}

	public static void AskForRate(){
		// Returns without prompting when GlobalPrefs.Rate() reports true. Only iOS is ever
		// prompted.
		if(GlobalPrefs.Rate()){
			return;
		}
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			IOS_askForRate();
		}
	}

	public static void AskForNotifications(){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			IOS_askForNotifications();
		}
	}

	/// <summary>
	/// Unlike the other methods, there is no platform check here. It always goes through the
	/// Android activity's static elapsedRealtime.
	/// </summary>
	public static int Uptime(){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return jo.CallStatic<int>("elapsedRealtime");
	}

	public static bool IsReachability(){
		// Reports reachable on every platform.
		return true;
	}
}
