using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text on its object with a localized entry, when enabled and on RefreshAll.
/// </summary>
public class LocalizedText : MonoBehaviour
{
	public string section;
	public int index;

	static List<LocalizedText> enabledTexts = new List<LocalizedText>();

	void OnEnable()
	{
		if (!enabledTexts.Contains(this))
			enabledTexts.Add(this);
		Refresh();
	}

	void OnDisable()
	{
		enabledTexts.Remove(this);
	}

	public void Refresh()
	{
		Text text = GetComponent<Text>();
		if (text != null)
			text.text = Localization.GetText(section, index);
	}

	/// <summary>
	/// Refreshes every enabled one; disabled ones refresh when enabled again.
	/// </summary>
	public static void RefreshAll()
	{
		for (int i = enabledTexts.Count - 1; i >= 0; i--)
		{
			if (enabledTexts[i] == null)
				enabledTexts.RemoveAt(i);
			else
				enabledTexts[i].Refresh();
		}
	}
}
