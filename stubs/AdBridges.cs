// Stand-ins for the game's native ad and platform bridges (AdMob banners and rectangles, ADG
// rectangles, the Adstir video button, the LiveOps / share / dialog manager, the review page
// plug-in): no device or ad network is here, so each prints what it is asked.
using System;
using UnityEngine;

public static class AdManager
{
    public static void AdMobShow(bool show) { Debug.Log("AdMob banner " + (show ? "shown" : "hidden")); }
    public static void AdMobRectShow(bool show) { Debug.Log("AdMob rectangle " + (show ? "shown" : "hidden")); }
}

public static class AdRectanglePause
{
    public static void Hide() { Debug.Log("ADG pause rectangle hidden"); }
    public static void Load() { Debug.Log("ADG pause rectangle loading"); }
}

public static class AdRectangleGotap
{
    public static void Hide() { Debug.Log("ADG gotap rectangle hidden"); }
    public static void Load() { Debug.Log("ADG gotap rectangle loading"); }
}

public static class AdRectangleGarvevan
{
    public static void Hide() { Debug.Log("ADG garvevan rectangle hidden"); }
}

/// <summary>The video ad button: always loaded; Show reports the video as watched.</summary>
public class AdstirButton : MonoBehaviour
{
    public bool Isloaded() { return true; }

    public void Show(Action onWatched)
    {
        Debug.Log("Video ad shown");
        onWatched();
    }
}

public class NewAdManager : MonoBehaviour
{
    public void ShowLiveOpsPopUp() { Debug.Log("LiveOps popup shown"); }
    public void RequestTwitter(string text) { Debug.Log("Share requested: " + text); }
    public void RequestSelectDialog() { Debug.Log("Select dialog requested"); }
}

public static class Plugins
{
    public static void ShowReviewPage(string appId) { Debug.Log("Review page opened: " + appId); }
}
