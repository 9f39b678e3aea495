// Stand-in for the Umeng analytics and share SDK (Analytics, GA, Social): analytics calls are logged;
// there is no share app on this machine, so IsInstalled answers false and a share ends as failed
// (code -1) on the next frame, unless a test sets Social.TestShareSucceeds (then code 200).
using System;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("Umeng.Analytics.Start " + appKey + " " + channelId); }
        public static void Event(string eventId) { Debug.Log("Umeng.Analytics.Event " + eventId); }
        public static void Event(string eventId, string label) { Debug.Log("Umeng.Analytics.Event " + eventId + " " + label); }
    }

    public static class GA
    {
        public static void Pay(double cash, int source, double coin) { Debug.Log("Umeng.GA.Pay " + cash + " " + source + " " + coin); }
    }
}

// Outside the Umeng namespace, as src/GlobalShare.cs calls it with no using; the platform enum is the
// game's own (src/Sharer.cs), so the calls take it as a type argument.
public static class Social
{
    public static bool TestShareSucceeds;
    static Social() { Engine.Resetting += () => TestShareSucceeds = false; }

    public static bool IsInstalled<TPlatform>(TPlatform platform) where TPlatform : struct, Enum
    {
        return false;
    }

    public static void DirectShare<TPlatform>(TPlatform platform, string text, string image, string title, string url, Action<TPlatform, int, string> callback) where TPlatform : struct, Enum
    {
        Debug.Log("Umeng.Social.DirectShare " + platform + " " + text + " " + image + " " + title + " " + url);
        bool ok = TestShareSucceeds;
        Engine.Later(0f, () =>
        {
            try { if (callback != null) callback(platform, ok ? 200 : -1, ok ? "" : "no share app on this machine"); }
            catch (Exception e) { Engine.Report(e); }
        });
    }
}
