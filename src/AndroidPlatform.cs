using UnityEngine;

public class AndroidPlatform{

    /// <summary>
    /// 跳转到市场，有应用市场的会进入该应用市场，如果没有应用市场的会调出应用市场选择窗口
    /// </summary>
    /// <param name="appid">应用程序ID</param>
    public static void OpenMarketForAppId(string appid, string bundleId)
    {
        // AndroidJavaClass and AndroidJavaObject reach the Android Java runtime, so this check
        // runs before any of them is created.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        //open market;
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject uri = new AndroidJavaObject("java.lang.String", "market://details?id=" + appid);
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<AndroidJavaObject>("ACTION_VIEW"), uriClass.CallStatic<AndroidJavaObject>("parse", uri));

        currentActivity.Call("startActivity",intent);
    }
}
