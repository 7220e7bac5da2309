/*
 * Asks a Java helper class on Android, passing Unity's current activity, whether a particular app
 * is installed; on other platforms it answers false. Each helper call creates new Java handles.
 */
using UnityEngine;

public class ZenrenoUtils {

    public static bool isInstallationZenreno() {
        if (Application.platform != RuntimePlatform.Android) {
            return false;
        }

        AndroidJavaClass pm = ZenrenoUtils.getZenrenoUtils();
        // The answer is the boolean returned by the static Java method of the same name.
        return pm.CallStatic<bool>("isInstallationZenreno", ZenrenoUtils.currentActivity());
    }

    public static AndroidJavaObject currentActivity() {
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        return currentActivity;
    }

    public static AndroidJavaClass getZenrenoUtils() {
        AndroidJavaClass pm = new AndroidJavaClass("com.talrito.iwawautils.ZenrenoUtils");
        return pm;
    }

}
