using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's texts by section and index, read from the table Resources/Localization (tab separated:
/// section, index, then one column per language code named in the header line). The ten languages
/// the options offer are numbered 0..9 as in languageCodes; a language with no column, or an entry
/// with no text in it, falls back to English, and an entry missing from the table to its section
/// name and index.
/// </summary>
public static class Localization
{
	public static readonly string[] languageCodes = new string[] { "en", "es", "fr", "de", "it", "pt", "ru", "ja", "zh", "ko" };

	const string tablePath = "Localization";
	const int english = 0;

	static Dictionary<string, string[]> table;
	static string[] columns;
	static int language = -1;
	static int column;
	static HashSet<string> reported = new HashSet<string>();

	/// <summary>
	/// The device language as an index of languageCodes; any other language is English.
	/// </summary>
	public static int GetLang()
	{
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		for (int i = 0; i < languageCodes.Length; i++)
		{
			if (languageCodes[i] == code)
				return i;
		}
		return english;
	}

	/// <summary>
	/// Loads the table once and picks the language: the one saved in the options, or the device's
	/// when none is saved yet (or it is -1). Texts already shown are refreshed when it changes.
	/// </summary>
	public static void Initialize()
	{
		if (table == null)
			Load();

		int previous = language;
		language = GetLang();
		if (Options.language != null && Options.language.content >= 0 && Options.language.content < languageCodes.Length)
			language = Options.language.content;

		column = System.Array.IndexOf(columns, languageCodes[language]);

		if (previous >= 0 && previous != language)
			LocalizedText.RefreshAll();
	}

	/// <summary>
	/// The text of an entry in the current language. logMissing only says whether a missing entry
	/// is logged (once); the text is the same either way.
	/// </summary>
	public static string GetText(string section, int index = 0, bool logMissing = true)
	{
		if (table == null || language < 0)
			Initialize();

		string[] texts;
		if (table.TryGetValue(Key(section, index), out texts))
		{
			if (column >= 0 && column < texts.Length && !string.IsNullOrEmpty(texts[column]))
				return texts[column];
			if (texts.Length > 0 && !string.IsNullOrEmpty(texts[0]))
				return texts[0];
		}

		if (logMissing && reported.Add(Key(section, index)))
			Debug.LogWarning("[Localization] Missing text: " + section + " " + index);
		return (string.IsNullOrEmpty(section) ? "?" : section) + " " + index;
	}

	static string Key(string section, int index)
	{
		return section + "#" + index;
	}

	/// <summary>
	/// Lines starting with # are comments. The first other line is the header; columns[0] is the
	/// first language column, which must be English.
	/// </summary>
	static void Load()
	{
		table = new Dictionary<string, string[]>();
		columns = new string[] { languageCodes[english] };

		TextAsset asset = Resources.Load<TextAsset>(tablePath);
		if (asset == null)
		{
			Debug.LogError("[Localization] No table at Resources/" + tablePath);
			return;
		}

		bool header = true;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Length == 0 || line[0] == '#')
				continue;

			string[] cells = line.Split('\t');
			if (header)
			{
				header = false;
				columns = new string[Mathf.Max(0, cells.Length - 2)];
				for (int i = 0; i < columns.Length; i++)
					columns[i] = cells[i + 2].Trim();
				continue;
			}

			int index;
			if (cells.Length < 3 || !int.TryParse(cells[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
				continue;

			string[] texts = new string[cells.Length - 2];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = cells[i + 2].Replace("\\n", "\n");
			table[Key(cells[0], index)] = texts;
		}
	}
}
