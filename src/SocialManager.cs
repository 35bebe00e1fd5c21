/*
 * Routes taps on social, website, rating and credits buttons to external pages. UrlClick and
 * UrlClickCredits pick a coroutine and run it on Coroutiner.Instance. Each page's address comes
 * from a ServerString built by LoadAllUrls, with the compiled constant as its default. For Twitter
 * and Facebook the coroutine opens the app URI, waits two seconds and opens the web page only if
 * the shared leftApp flag is still false. Instagram goes through an Android intent and falls back
 * to the web at once. GetCloudState separately reports connectivity and Octahedron status.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SocialManager
{
	/// <summary>
	/// Shared by every open coroutine: reset to false before an app URI is opened and again after
	/// each attempt. Within this class it becomes true only on the Instagram paths, from the launch
	/// result. On the Twitter and Facebook paths the web fallback is skipped only if code outside
	/// this class sets it true during the wait.
	/// </summary>
	public static bool leftApp;

	public const string platonicWeb = "http://www.studio.example";
	public const string downloadWeb = "http://www.studio.example/kawaiikitchen.html";
	public const string platonicStore = "https://play.google.com/store/apps/developer?id=Example+Studio";
	public const string gameUrl = "https://play.google.com/store/apps/details?id=com.fendalor.kawaiikitchen";
	public const string twitterWeb = "https://www.twitter.com/FendaLor/";
    public const string facebookWeb = "https://www.facebook.com/000000000000000/";
	public const string instagramWeb = "https://www.instagram.com/fendalor_/";
    public const string youtubeWeb = "https://www.youtube.com/c/ExampleChannel";

    /// <summary>
    /// Credit handles, reached by index 0 to 6 through their ServerString copies in GetTag.
    /// </summary>
    public const string twitterValeria = "credit_user0";
	public const string instagramCarolina = "credit_user1";
	public const string instagramNatalia = "credit_user2";
	public const string twitterAlvaro = "credit_user3";
	public const string twitterSandra = "credit_user4";
	public const string twitterGuille = "credit_user5";
	public const string twitterJesus = "credit_user6";

	public const string twitterApp = "twitter:///user?screen_name=FendaLor";
	/// <summary>
	/// The credit coroutines append a handle from GetTag to these templates, so app and web
	/// addresses share the same tag.
	/// </summary>
	public const string twitterAppTemplate = "twitter:///user?screen_name=";
	public const string twitterWebTemplate = "https://www.twitter.com/";
	public const string instagramWebTemplate = "https://www.instagram.com/";
	public const string facebookApp = "fb://page/000000000000000";
	public const string instagramApp = "http://instagram.com/_u/fendalor_";
	public const string instagramAppTemplate = "http://instagram.com/_u/";

	public const string happyhopUrl = "https://play.google.com/store/apps/details?id=com.fendalor.hop";
	public const string sailorCatsUrl = "https://play.google.com/store/apps/details?id=com.fendalor.sailorcats";

	private static CloudState lastCloud;

    /// <summary>
    /// All null until LoadAllUrls builds them together. r_downloadWeb is public, so code outside
    /// this class has to call LoadAllUrls before reading it.
    /// </summary>
    private static ServerString r_facebookApp;
    private static ServerString r_facebookWeb;
    private static ServerString r_twitterApp;
    private static ServerString r_twitterWeb;
    private static ServerString r_instagramApp;
    private static ServerString r_instagramWeb;
    private static ServerString r_platonicWeb;
    private static ServerString r_gameUrl;
    private static ServerString r_youtubeWeb;
    private static ServerString r_twitterValeria;
    private static ServerString r_instagramCarolina;
    private static ServerString r_instagramNatalia;
    private static ServerString r_twitterAlvaro;
    private static ServerString r_twitterSandra;
    private static ServerString r_twitterGuille;
    private static ServerString r_twitterJesus;
    public static ServerString r_downloadWeb;

	/// <summary>
	/// The checks run in a fixed order, so the most basic failure wins: with no network the result
	/// is NoInternet even if Octahedron.isOnError is also set. An id that is null, empty or shorter
	/// than four characters counts as NoGameCenter, e.g. length 3 gives NoGameCenter, while length
	/// 4 with no error gives AllOk.
	/// </summary>
	public static CloudState GetCloudState()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return CloudState.NoInternet;
		if (Octahedron.isOnError)
			return CloudState.Error;
		if (string.IsNullOrEmpty(Octahedron.gc_id.content) || Octahedron.gc_id.content.Length < 4)
			return CloudState.NoGameCenter;
		return CloudState.AllOk;
	}

	/// <summary>
	/// Keys are compared case-sensitively, so "Twitter" matches nothing and only logs the warning
	/// below.
	/// </summary>
	public static void UrlClick(string socialApp)
	{
		IEnumerator enumerator = null;
		if (socialApp == "twitter")
		{
			enumerator = OpenTwitterPage();
		}
		else if (socialApp == "facebook")
		{
			enumerator = OpenFacebookPage();
		}
		else if (socialApp == "instagram")
		{
			enumerator = OpenInstagramPage();
		}
		else if (socialApp == "web")
		{
			enumerator = OpenWebPage();
		}
		else if (socialApp == "rate")
		{
			enumerator = OpenRatePage();
		}
        if (socialApp == "youtube")
        {
            enumerator = OpenYoutubePage();
        }

        if (enumerator != null)
		{
			Coroutiner.Instance.StartCoroutine(enumerator);
		}
		else
		{
			Debug.LogWarning("No such social app found: " + socialApp);
		}
	}

	/// <summary>
	/// Indices 1 and 2 are the two Instagram credits. Every other index, including out-of-range
	/// ones, goes to Twitter with the tag GetTag returns, e.g. index 9 opens the Twitter page of
	/// credit 0.
	/// </summary>
	public static void UrlClickCredits(int index)
	{
		IEnumerator enumerator = null;
		if (index == 1 || index == 2)
		{
			enumerator = OpenInstagramPageCredits(GetTag(index));
		}
		else
		{
			enumerator = OpenTwitterPageCredits(GetTag(index));
		}

		if (enumerator != null)
		{
			Coroutiner.Instance.StartCoroutine(enumerator);
		}
		else
		{
			Debug.LogWarning("No such social index found: " + index);
		}
	}

    public static string GetTag(int index)
    {
        // Builds the ServerStrings first if needed; otherwise the first call would read null
        // fields.
        LoadAllUrls();
        switch (index)
        {
            case 0:
                return r_twitterValeria.content;
            case 1:
                return r_instagramCarolina.content;
            case 2:
                return r_instagramNatalia.content;
            case 3:
                return r_twitterAlvaro.content;
            case 4:
                return r_twitterSandra.content;
            case 5:
                return r_twitterGuille.content;
            case 6:
                return r_twitterJesus.content;
        }
        return r_twitterValeria.content;
    }

    public static void LoadAllUrls()
    {
        // One null test on r_facebookApp guards all seventeen assignments because they are always
        // made together here; later calls return at once. The first argument is the server key,
        // which for the credits differs from the field name, e.g. twitterCredit0.
        if (r_facebookApp == null)
        {
            r_facebookApp = new ServerString("facebookApp", facebookApp, ServerConfigs.ProviderType.Any);
            r_facebookWeb = new ServerString("facebookWeb", facebookWeb, ServerConfigs.ProviderType.Any);
            r_twitterApp = new ServerString("twitterApp", twitterApp, ServerConfigs.ProviderType.Any);
            r_twitterWeb = new ServerString("twitterWeb", twitterWeb, ServerConfigs.ProviderType.Any);
            r_instagramApp = new ServerString("instagramApp", instagramApp, ServerConfigs.ProviderType.Any);
            r_instagramWeb = new ServerString("instagramWeb", instagramWeb, ServerConfigs.ProviderType.Any);
            r_platonicWeb = new ServerString("platonicWeb", platonicWeb, ServerConfigs.ProviderType.Any);
            r_gameUrl = new ServerString("gameUrl", gameUrl, ServerConfigs.ProviderType.Any);
            r_youtubeWeb = new ServerString("youtubeWeb", youtubeWeb, ServerConfigs.ProviderType.Any);
            r_twitterValeria = new ServerString("twitterCredit0", twitterValeria, ServerConfigs.ProviderType.Any);
            r_instagramCarolina = new ServerString("instagramCredit1", instagramCarolina, ServerConfigs.ProviderType.Any);
            r_instagramNatalia = new ServerString("instagramCredit2", instagramNatalia, ServerConfigs.ProviderType.Any);
            r_twitterAlvaro = new ServerString("twitterCredit3", twitterAlvaro, ServerConfigs.ProviderType.Any);
            r_twitterSandra = new ServerString("twitterCredit4", twitterSandra, ServerConfigs.ProviderType.Any);
            r_twitterGuille = new ServerString("twitterCredit5", twitterGuille, ServerConfigs.ProviderType.Any);
            r_twitterJesus = new ServerString("twitterCredit6", twitterJesus, ServerConfigs.ProviderType.Any);
            r_downloadWeb = new ServerString("downloadWeb", downloadWeb, ServerConfigs.ProviderType.Any);
        }
    }
    
	/// <summary>
	/// Tries the app page URI before the web page. The two-second yield is the window in which
	/// leftApp can turn true before the fallback check. leftApp is cleared at the end, so the next
	/// attempt starts from false.
	/// </summary>
	private static IEnumerator OpenFacebookPage()
	{
        LoadAllUrls();
        // SetValue runs only while the flag is still false, so repeat visits leave the stored
        // value untouched.
        if (!GeneralStats.wasFacebookLiked.content)
        {
            GeneralStats.wasFacebookLiked.SetValue(true);
        }
        leftApp = false;
		Application.OpenURL(r_facebookApp.content);
		yield return new WaitForSeconds(2f);
		if (!leftApp)
		{
			Application.OpenURL(r_facebookWeb.content);
		}
		leftApp = false;
	}

	/// <summary>
	/// Builds both addresses from the fixed templates plus the handle. LoadAllUrls here only
	/// ensures the other fields exist.
	/// </summary>
	private static IEnumerator OpenTwitterPageCredits(string twitter)
	{
        LoadAllUrls();
        leftApp = false;
        Application.OpenURL(twitterAppTemplate + twitter);
		yield return new WaitForSeconds(2f);
		if (!leftApp)
		{
            Application.OpenURL(twitterWebTemplate + twitter);
		}
        leftApp = false;
    }

    private static IEnumerator OpenTwitterPage()
	{
        LoadAllUrls();
        if (!GeneralStats.wasTwitterLiked.content)
        {
            GeneralStats.wasTwitterLiked.SetValue(true);
        }
        leftApp = false;
		Application.OpenURL(r_twitterApp.content);
		yield return new WaitForSeconds(2f);
		if (!leftApp)
		{
			Application.OpenURL(r_twitterWeb.content);
		}
		leftApp = false;
	}

    /// <summary>
    /// Sets the YouTube flag once, then opens r_youtubeWeb with the same leftApp reset, two-second
    /// wait and check as the Facebook page.
    /// </summary>
    private static IEnumerator OpenYoutubePage()
    {
        LoadAllUrls();
        if (!GeneralStats.wasYoutubeLiked.content)
        {
            GeneralStats.wasYoutubeLiked.SetValue(true);
        }
        leftApp = false;
        Application.OpenURL(r_youtubeWeb.content);
        yield return new WaitForSeconds(2f);
        if (!leftApp)
        {
            Application.OpenURL(r_youtubeWeb.content);
        }
        leftApp = false;
    }

    /// <summary>
    /// Nothing waits here: LaunchInstagram reports at once whether an intent was started, and that
    /// result is stored in leftApp. When it is false, the web page opens straight away, and the
    /// coroutine ends in its first step.
    /// </summary>
    private static IEnumerator OpenInstagramPage()
	{
        LoadAllUrls();
        if (!GeneralStats.wasInstagramLiked.content)
        {
            GeneralStats.wasInstagramLiked.SetValue(true);
        }
        leftApp = false;
		leftApp = LaunchInstagram();
		if (!leftApp)
		{
			Application.OpenURL(r_instagramWeb.content);
		}
        leftApp = false;
        yield break;
    }

	/// <summary>
	/// No LoadAllUrls call is made here. The handle comes from GetTag, which has already loaded the
	/// strings.
	/// </summary>
	private static IEnumerator OpenInstagramPageCredits(string instagram)
	{
        leftApp = false;
        leftApp = LaunchInstagramCredits(instagram);
        if (!leftApp)
        {
            Application.OpenURL(instagramWebTemplate + instagram);
        }
        leftApp = false;
        yield break;
    }

	private static IEnumerator OpenWebPage()
	{
        LoadAllUrls();
        Application.OpenURL(r_platonicWeb.content);
		yield break;
	}

	/// <summary>
	/// Records the rating flag once and opens the store page from r_gameUrl, with no app attempt or
	/// fallback.
	/// </summary>
	private static IEnumerator OpenRatePage()
	{
        LoadAllUrls();
        if (!GeneralStats.wasRateMade.content)
        {
            GeneralStats.wasRateMade.SetValue(true);
        }
        Application.OpenURL(r_gameUrl.content);
		yield break;
	}

	/// <summary>
	/// Asks Android for the Instagram package's launch intent, turns it into a VIEW intent on the
	/// profile URI and starts it from Unity's current activity.
	/// </summary>
	public static bool LaunchInstagram()
	{
		// result marks failure: it becomes true only when a step in the try throws.
		bool result = false;
		string uriString = instagramApp;
		string packageName = "com.instagram.android";
		using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
			AndroidJavaObject launchIntent = null;
			using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
			{
				using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
				{
					try
					{
						AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", new object[]
						{
							uriString
						});
						// getLaunchIntentForPackage returns null when the package is not
						// installed. The next Call on that null reference then throws, and the
						// catch turns this into the app-not-found path.
						launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[]
						{
							packageName
						});
						launchIntent.Call<AndroidJavaObject>("setAction", new object[]
						{
							intentClass.GetStatic<string>("ACTION_VIEW")
						});
						launchIntent.Call<AndroidJavaObject>("setData", new object[]
						{
							uriObject
						});
					}
					catch (Exception)
					{
						result = true;
					}
					if (result)
					{
						Debug.Log("app not found");
					}
					else
					{
						currentActivity.Call("startActivity", new object[]
						{
							launchIntent
						});
					}
					// unityPlayerClass is also disposed by the enclosing using; Dispose is called
					// on it again here.
					if (unityPlayerClass != null)
					{
						unityPlayerClass.Dispose();
					}
					if (currentActivity != null)
					{
						currentActivity.Dispose();
					}
					if (packageManager != null)
					{
						packageManager.Dispose();
					}
					if (launchIntent != null)
					{
						launchIntent.Dispose();
					}
					// Returns the inverse of the failure flag, so a thrown exception gives false
					// and the caller opens the web page.
					return !result;
				}
			}
		}
	}

    /// <summary>
    /// Same intent sequence and return rule as LaunchInstagram, but the URI is the app template
    /// plus the given handle.
    /// </summary>
    public static bool LaunchInstagramCredits(string instagram)
    {
        bool result = false;
        string uriString = instagramAppTemplate + instagram;
        string packageName = "com.instagram.android";
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
            AndroidJavaObject launchIntent = null;
            using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
            {
                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    try
                    {
                        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", new object[]
                        {
                            uriString
                        });
                        launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[]
                        {
                            packageName
                        });
                        launchIntent.Call<AndroidJavaObject>("setAction", new object[]
                        {
                            intentClass.GetStatic<string>("ACTION_VIEW")
                        });
                        launchIntent.Call<AndroidJavaObject>("setData", new object[]
                        {
                            uriObject
                        });
                    }
                    catch (Exception)
                    {
                        result = true;
                    }
                    if (result)
                    {
                        Debug.Log("app not found");
                    }
                    else
                    {
                        currentActivity.Call("startActivity", new object[]
                        {
                            launchIntent
                        });
                    }
                    if (unityPlayerClass != null)
                    {
                        unityPlayerClass.Dispose();
                    }
                    if (currentActivity != null)
                    {
                        currentActivity.Dispose();
                    }
                    if (packageManager != null)
                    {
                        packageManager.Dispose();
                    }
                    if (launchIntent != null)
                    {
                        launchIntent.Dispose();
                    }
                    return !result;
                }
            }
        }
    }
}
