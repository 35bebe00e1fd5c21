/*
 * Drives an options screen whose controls play a "button" audio event and then forward to Options
 * or to platform helpers. The panel shows stored settings on paired on/off GameObjects and shows
 * the selected language, version and ID text. Start registers the first panel as the static
 * instance and calls UpdateOptionsBoard, which rebuilds every shown element and reloads
 * localization-dependent views. Social links open through SocialManager only when the device
 * reports some internet reachability. Close may first send a ShowNewAD request to Android when
 * Will_GameManager reports hasUnfixed.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour {

	/// <summary>
	/// Set by the first OptionsPanel whose Start runs; later panels leave it pointing at the first.
	/// </summary>
	public static OptionsPanel instance;

	public Text idText;

	public Text versionText;

	/// <summary>
	/// Index 1 is shown when the setting is on and index 0 when it is off; musicSlider and
	/// notificationsSlider use the same layout. Each needs at least two elements or the update
	/// methods throw IndexOutOfRangeException.
	/// </summary>
	public GameObject[] sfxSlider;

	public GameObject[] musicSlider;

	public GameObject[] notificationsSlider;

	public GameObject[] gPASliderButton;

	public Text languageSelectedText;

	public GameObject iosRestorePanel;


	void Start ()
	{
		if(instance == null)
		{
			instance = this;
		}

		// Runs for every panel, not only the one that became instance.
		UpdateOptionsBoard();
	}

	public void Restoress()
	{
		MelvovexAudio.WEvent("button");
		Purchases.instance.RestorePurchases();
	}

	/// <summary>
	/// Rebuilds each element from the current Options values, so calling it again after a setting
	/// change resyncs the whole panel.
	/// </summary>
	public void UpdateOptionsBoard()
	{
		UpdateSFXSliderButton();

		UpdateMusicSliderButton();

		UpdateNotificationsSliderButton();

		UpdateLanguageSelected();

		UpdateGPASliderButton();

		FillVersionText();

		FillIDText();
	}

	void UpdateSFXSliderButton()
	{
		// SetActive is called only when the state differs, so a repeated refresh leaves objects
		// already in the right state alone.
		if(sfxSlider[1].activeSelf != Options.sfx.content)
		{
			sfxSlider[1].SetActive(Options.sfx.content);
		}
		if(sfxSlider[0].activeSelf != !Options.sfx.content)
		{
			sfxSlider[0].SetActive(!Options.sfx.content);
		}
	}

	void UpdateMusicSliderButton()
	{
		if(musicSlider[1].activeSelf != Options.music.content)
		{
			musicSlider[1].SetActive(Options.music.content);
		}
		if(musicSlider[0].activeSelf != !Options.music.content)
		{
			musicSlider[0].SetActive(!Options.music.content);
		}
	}

	void UpdateNotificationsSliderButton()
	{
		if(notificationsSlider[1].activeSelf != Options.notificationsEnabled.content)
		{
			notificationsSlider[1].SetActive(Options.notificationsEnabled.content);
		}
		if(notificationsSlider[0].activeSelf != !Options.notificationsEnabled.content)
		{
			notificationsSlider[0].SetActive(!Options.notificationsEnabled.content);
		}
	}

	void UpdateLanguageSelected()
	{
		// A stored language of -1 makes the label use Localization.GetLang() as its index; any
		// other value indexes the "languages" entries directly.
		languageSelectedText.text = Localization.GetText("languages", Options.language.content == -1 ? Localization.GetLang() : Options.language.content);
		// After the label is set, localization is reinitialized and the dependent views reload:
		// localized texts, quests, the achievements panel and game texts. QuestController.instance
		// and GameControl.instance must exist when Start runs.
		Localization.Initialize();
		LocalizedText.RefreshAll ();
		QuestController.instance.LoadQuests();
		QuestController.instance.RefreshAchievementsPanel(false);
		GameControl.instance.RefreshLocalizetdTexts();
	}



	void UpdateGPASliderButton()
	{
	}


	public void ToggleSFXVolume()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.ToggleSFXVolume();
	}

	public void ToggleMusicVolume()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.ToggleMusicVolume();
		// Reads the setting after the toggle, so music off gives a volume of 0 and music on gives
		// 1.
		MelvovexAudio.musicVolume = !Options.music.content ? 0f : 1f;
	}

	public void ToggleNotifications()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.ToggleNotifications();
	}

	public void LerpToNextLanguage()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.NextLanguage();
		// Uses the raw stored value with no -1 fallback, and this method itself neither
		// reinitializes localization nor refreshes other texts.
		languageSelectedText.text = Localization.GetText("languages", Options.language.content);
	}

	public void LerpToPreviousLanguage()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.PreviousLanguage();
		languageSelectedText.text = Localization.GetText("languages", Options.language.content);
	}

	public void ToggleGPALog()
	{
		MelvovexAudio.WEvent("button");
		Options.instance.ToggleGPALog();
	}

	public void OpenMoreGamesURL()
	{
		MelvovexAudio.WEvent("button");
		Options.OpenMoreGamesURL();
	}

	public void OpenRanking()
	{
		MelvovexAudio.WEvent("button");
		Options.ShowRankings();
	}

	public void RateApp()
	{
		MelvovexAudio.WEvent("button");
		MelvovexAudio.WEvent("popup");
	}

	public void LikeTwitter()
	{
		MelvovexAudio.WEvent("button");
		ExternalWebPlayerInteraction("twitter");
	}
	
	public void LikeFacebook()
	{
		MelvovexAudio.WEvent("button");
		ExternalWebPlayerInteraction("facebook");
	}
	
	public void LikeInstagram()
	{
		MelvovexAudio.WEvent("button");
		ExternalWebPlayerInteraction("instagram");
	}

	public void LikeWeb()
	{
		MelvovexAudio.WEvent("button");
		ExternalWebPlayerInteraction("web");
	}

	/// <summary>
	/// Static, so it can be called without a panel; when reachability is NotReachable the tap
	/// produces only the click sound.
	/// </summary>
	public static void ExternalWebPlayerInteraction(string socialApp)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			SocialManager.UrlClick(socialApp);
		}
	}

	public void FillVersionText()
	{
		versionText.text = Options.ApplicationVersion();
	}

	public void FillIDText()
	{
		idText.text = Options.ControlString();
	}

	public void Close()
	{
		// The ad request goes out before the click sound and before the panel is hidden.
		if (Will_GameManager.Instance.hasUnfixed)
		{
			Will_ToAndroid.ToAndroid(AdvertisingType
				.ShowNewAD);
		}
		MelvovexAudio.WEvent("button");
		gameObject.SetActive(false);
	}
}
