/*
 * Reads the device's Android ID through JNI, creating new Java objects on every access. It only
 * works on Android.
 */
using UnityEngine;

public static class Identifier
{
    public static string unique
    {
        get
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver", new object[0]);
            return new AndroidJavaClass("android.provider.Settings$Secure").CallStatic<string>("getString", new object[]
            {
    contentResolver,
    "android_id"
            });
        }
    }
}
