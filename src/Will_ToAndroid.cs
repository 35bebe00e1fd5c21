using UnityEngine;

/// <summary>
/// Passes a request to the Android side: the current activity's method named after the request,
/// with its argument (an ad placement such as "a001", or empty).
/// </summary>
public static class Will_ToAndroid
{
	public static void ToAndroid(AdvertisingType _type, string _argument = "")
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call(_type.ToString(), _argument);
		}
	}
}
