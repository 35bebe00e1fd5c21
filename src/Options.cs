/*
 * Holds the player's options as static prefs registered with SaveCentral, plus instance handlers
 * that UI buttons call. Initialize must run before any handler or static helper, because they all
 * read these fields. Each toggle flips a pref, and RefreshOptions then reapplies the sfx volume
 * and redraws the board. The language handlers cycle through Localization.languageCodes with
 * wraparound and reload every localized text. ControlString builds a status text that compares the
 * cloud ids stored in Octahedron with the current GCenter id.
 */
using UnityEngine;
using UnityEngine.UI;
using Belnoren;

public class Options : MonoBehaviour {

	public static Options instance;

	public static PrefBool sfx;
	public static PrefBool music;
    public static PrefBool connected;
    public static PrefBool notificationsEnabled;

	public static PrefInt language;

	public static ServerString hopUrl;

    public OptionsPanel board;

    static bool versionClicked;

    public static void Initialize()
    {
        sfx = new PrefBool("options_sfx", Pref.MergeType.Local, true);
        music = new PrefBool("options_music", Pref.MergeType.Local, true);
        connected = new PrefBool("options_connected", Pref.MergeType.Local, true);
        notificationsEnabled = new PrefBool("options_notifications", Pref.MergeType.Local, true);

        // The default language is whatever Localization.GetLang returns on first run.
        language = new PrefInt("options_language", Pref.MergeType.Local, Localization.GetLang());

        SaveCentral.AddPref(sfx);
        SaveCentral.AddPref(music);
        SaveCentral.AddPref(connected);
        SaveCentral.AddPref(notificationsEnabled);

        SaveCentral.AddPref(language);

        // Applies the stored sfx setting right away: 0 when off, 1 when on.
        if (!sfx.content)
            MelvovexAudio.sfxVolume = 0;
        else
            MelvovexAudio.sfxVolume = 1;

        hopUrl = new ServerString("platonicStore", "https://play.google.com/store/apps/developer?id=Example+Studio", ServerConfigs.ProviderType.Any);
    }

	void Awake()
    {
        instance = this;
    }

	public void ToggleSFXVolume()
    {
        TogglePrefBool(sfx);
    }

    public void ToggleMusicVolume()
    {
        TogglePrefBool(music);
    }

    public void ToggleNotifications()
    {
        TogglePrefBool(notificationsEnabled);
    }

    public void ToggleGPALog()
    {
        // connected is set to the opposite of the current login state, which is the state expected
        // after GCenter.Toggle.
        connected.SetValue(!GCenter.logged);
        GCenter.Toggle();
        RefreshOptions();
    }

    public void TogglePrefBool(PrefBool prefBool)
    {
        prefBool.SetValue(!prefBool.content);
        RefreshOptions();
    }
    
	public void NextLanguage()
    {
        // Wraps forward: with 5 codes, 4 becomes (4 + 1) % 5 = 0.
        language.SetValue((language.content + 1) % Localization.languageCodes.Length);
        Localization.Initialize();
        LocalizedText.RefreshAll ();
        RefreshOptions();
    }

    public void PreviousLanguage()
    {
        // Wraps backward: 0 becomes the last index, so with 5 codes it becomes 4.
        language.SetValue((language.content != 0) ? language.content - 1 : Localization.languageCodes.Length - 1);
        Localization.Initialize();
        LocalizedText.RefreshAll ();
        RefreshOptions();
    }

    public static void RefreshOptionsStatic()
    {
        if (!sfx.content)
            MelvovexAudio.sfxVolume = 0;
        else
            MelvovexAudio.sfxVolume = 1;
    }

    public void RefreshOptions()
    {
        RefreshOptionsStatic();

        board.UpdateOptionsBoard();
    }

	public static void OpenMoreGamesURL()
    {
		Application.OpenURL (hopUrl.content);
	}

	public static void ShowRankings()
    {        
        GCenter.ShowLeaderboard();
	}

    public void ClickVersion()
    {
        versionClicked = true;
        board.UpdateOptionsBoard();

        // Each click lowers Testling.active by one; once it reaches -10 it jumps to 10.
        Testling.active--;
        if (Testling.active <= -10)
            Testling.active = 10;

        Belnoren.DebugMenu.TickOpen();
    }

    public static string ApplicationVersion()
    {
        // After the version has been clicked, the label switches to uppercase.
        return (versionClicked ? "VERSION " : "Version ") + Application.version + " - Android";
    }

    public static string GCenterName()
    {
        return Localization.GetText("options_menu",7);
    }

    public static string ControlString()
    {
        string finalString = "Id: ";

        if (string.IsNullOrEmpty(Octahedron.id.content))
        {
            finalString += Localization.GetText("cloud_messages", 0) + "\n";
        }
        else
            finalString += Octahedron.id.content + "\n";

        // When the GCenter id and the stored id differ, both are listed on separate lines. An
        // empty value is replaced by a localized message with {0} set to GCenterName.
        if (GCenter.id != Octahedron.gc_id.content)
        {
            if (string.IsNullOrEmpty(GCenter.id))
            {
                finalString += Localization.GetText("cloud_messages", 1).Replace("{0}",Options.GCenterName()) + "\n";
            }
            else
                finalString += GCenter.id + "\n";

            if (string.IsNullOrEmpty(Octahedron.gc_id.content))
            {
                finalString += Localization.GetText("cloud_messages", 2).Replace("{0}", Options.GCenterName())+ "\n";
            }
            else
                finalString += Octahedron.gc_id.content + "\n";
        }
        else
        {
            // When they match, a single line is shown, or the fallback message if the stored id is
            // empty.
            if (string.IsNullOrEmpty(Octahedron.gc_id.content))
            {
                finalString += Localization.GetText("cloud_messages", 1).Replace("{0}", Options.GCenterName()) + "\n";
            }
            else
                finalString += Octahedron.gc_id.content;
        }
        return finalString;
    }

}
