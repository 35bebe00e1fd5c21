using UnityEngine;

public static class Identifier
{
    /// <summary>
    /// Reads the Android secure android_id through JNI, so this only works on Android devices.
    /// </summary>
    public static string unique
    {
        get
        {
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject call = currentActivity.Call<AndroidJavaObject>("getContentResolver", new object[0]);
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("android.provider.Settings$Secure");
            return androidJavaClass.CallStatic<string>("getString", new object[]
            {
    call,
    "android_id"
            });
        }
    }
}
