// Stand-in for the NativeShare plug-in (the phone's share sheet): not the plug-in; only the members the game's
// scripts call. Share prints what would be shared through Host.Print; then the app loses focus on a later
// frame and regains it a frame after, as when the share sheet closes.
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;

public class NativeShare
{
	string subject = string.Empty;
	string text = string.Empty;
	readonly List<string> files = new List<string>();

	/// Attaches a file; a missing file is left out, as the plug-in does.
	public NativeShare AddFile(string filePath, string mime = null)
	{
		if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			files.Add(filePath);
		else
			Debug.LogError("Share error: file does not exist at path or permission denied: " + filePath);
		return this;
	}

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject ?? string.Empty;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text ?? string.Empty;
		return this;
	}

	public void Share()
	{
		Host.Print("Share: subject=" + subject + ", text=" + text + ", files=" + string.Join(";", files));
		Host.Later(() =>
		{
			Host.SendFocus(false);
			Host.Later(() => Host.SendFocus(true), 1);
		}, 1);
	}
}
