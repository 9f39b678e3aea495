/*
 * Plays rewarded video ads and reports to a caller whether the player earned the reward. It uses
 * the Google Mobile Ads rewarded video singleton, plus a native iOS ad path that is set up only on
 * iPhone when the language is Zh_Hans. Init starts a polling timer that requests an ad when none
 * is loaded and attaches the ad event handlers. Show wraps the caller's callback, and the wrapper
 * runs once when the Admob ad closes or when UMIsShowed reports. After each show, IsLoaded returns
 * false until a timer sets canShow back to true.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Runtime.InteropServices;

public class GlobalAD : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void IOS_UMInit(string id, string key);
    [DllImport("__Internal")]
    private static extern void IOS_UMIsLoaded();
    [DllImport("__Internal")]
    private static extern void IOS_UMShow();


    static Action<bool> callBack;
    /// <summary>
    /// Lets only one Admob load request be pending at a time. It is cleared on load failure and
    /// after the close callback runs.
    /// </summary>
    static bool canLoadAdmob = true;

    /// <summary>
    /// Reset by Show and set by OnAdRewarded, then passed to the callback on close. A video closed
    /// before the reward fires reports false.
    /// </summary>
    static bool IsReward = false;
    /// <summary>
    /// Stays false from the end of a show until the timer set in the callback wrapper resets it.
    /// </summary>
    static bool canShow = true;

    static GameObject ad;
    /// <summary>
    /// Runs before the first use of any static member, so the persistent "AD" object and its
    /// component exist before Init runs.
    /// </summary>
    static GlobalAD()
    {
        ad = new GameObject("AD");
        DontDestroyOnLoad(ad);
        ad.AddComponent<GlobalAD>();
    }
    static bool UM_IsLoaded = false;
    public static void Init()
    {
        if (GlobalConfig.veltatiaTest) return;
        canShow = true;
        GlobalTimers.AddTimer(delegate
        {
            // On a carrier data connection, nothing is requested unless GlobalPrefs.WifiAD()
            // returns true.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && !GlobalPrefs.WifiAD())
                return;
            if (canLoadAdmob && !AD().IsLoaded())
            {
                canLoadAdmob = false;
                string ADUnitCode = Application.platform == RuntimePlatform.Android ? "YOUR_ANDROID_AD_UNIT_ID" : "YOUR_IOS_AD_UNIT_ID";
                AdRequest request = new AdRequest.Builder().Build();
                AD().LoadAd(request, ADUnitCode);
                Debug.Log("ad:" + ADUnitCode);
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer &&
                GlobalConfig.language == GlobalConfig.LanguageType.Zh_Hans &&
                !UM_IsLoaded)
            {
                IOS_UMIsLoaded();
            }
        }, 10000, 0, 0);

        // The polling timer is added on every call, but the event handlers and the native init are
        // attached only when GlobalConfig.isLoad is false.
        if (GlobalConfig.isLoad) return;
        AD().OnAdLoaded += delegate (object sender, EventArgs args)
        {
            Debug.Log("Loaded" + System.DateTime.Now);
        };

        AD().OnAdLeavingApplication += delegate (object sender, EventArgs args)
        {
            Debug.Log("LeavingApplication" + System.DateTime.Now);
        };

        AD().OnAdFailedToLoad += delegate (object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("FailedToLoad" + System.DateTime.Now + "\n" + args.Message);

            // Opens the gate again, so the next timer tick retries the request.
            canLoadAdmob = true;
        };

        AD().OnAdClosed += delegate (object sender, EventArgs args)
        {
            Debug.Log("Closed" + System.DateTime.Now);
            // The null check, together with clearing callBack, makes only the first close after a
            // Show report a result.
            if (callBack != null)
            {

                callBack(IsReward);
                canLoadAdmob = true;
                callBack = null;
            }
        };

        AD().OnAdOpening += delegate (object sender, EventArgs args)
        {
            Debug.Log("Opening" + System.DateTime.Now);


        };

        AD().OnAdStarted += delegate (object sender, EventArgs args)
        {
            Debug.Log("Started" + System.DateTime.Now);


        };

        AD().OnAdRewarded += delegate (object sender, Reward args)
        {
            Debug.Log("Rewarded" + System.DateTime.Now);
            IsReward = true;


        };

        if (Application.platform == RuntimePlatform.IPhonePlayer &&
                GlobalConfig.language == GlobalConfig.LanguageType.Zh_Hans)
        {
            IOS_UMInit("YOUR_UM_APP_ID", "YOUR_UM_APP_KEY");
        }
    }

    public static bool IsLoaded()
    {
        if (GlobalConfig.veltatiaTest) return true;
        if (!canShow) return false;
        // A ready ad from either source counts as loaded.
        return AD().IsLoaded() || UM_IsLoaded;
    }

    public static void Show(Action<bool> _callBack)
    {
        if (!IsLoaded())
            return;
        IsReward = false;
        ShowAdmobAD();

        callBack = (bool success) =>
        {
            UM_IsLoaded = false;
            _callBack(success);
            canShow = false;
            GlobalTimers.AddTimer(() => { canShow = true; }, 60000, -1, 1);
        };
        // In test mode the wrapper runs at once with true, so the caller sees a success without a
        // real ad.
        if (GlobalConfig.veltatiaTest)
        {
            callBack(true);
        }
    }

    public static void ShowAdmobAD()
    {
        if (AD().IsLoaded())
        {
            AD().Show();
            // Keeps the timer from requesting a new ad while this one is on screen. OnAdClosed
            // opens the gate again.
            canLoadAdmob = false;
        }
        else if (UM_IsLoaded)
        {
            IOS_UMShow();
        }
    }

    private static RewardBasedVideoAd AD() { return RewardBasedVideoAd.Instance; }

    void UMIsLoaded(string str)
    {
        // "0" means a native ad is ready. Any other string clears the flag.
        UM_IsLoaded = str == "0" ? true : false;
    }

    void UMIsShowed(string str)
    {
        // Delivers the native show result once, with "0" as success, then drops the callback.
        if (callBack != null)
        {
            callBack(str == "0" ? true : false);
            callBack = null;
        }
    }
}
