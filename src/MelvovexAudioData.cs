/*
 * Stores the sound templates and trigger names as a ScriptableObject asset. triggerOptionsUpd
 * builds the name list with "none" first, and the manager turns it into subscription keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class MelvovexAudioData : ScriptableObject
{
    /// <summary>
    /// The manager compares each sound's version with this and calls CheckVersion when they differ.
    /// </summary>
    public const int version = 1;

    public const string noneTrigger = "none";

    [SerializeField]
    public List<MelvovexAudioSound> sounds;

    [SerializeField]
    public List<string> triggers;

    [NonSerialized]
    private string[] triggerOptions;
    [NonSerialized]
    private List<string> triggerOptionsList;

    private bool unlockTriggers;
    private int curWidth;
    private GUIStyle soundName;
    private GUIStyle propertyToggle;

    /// <summary>
    /// Builds a new list on every get, so callers can change it freely; "none" is always at index
    /// 0.
    /// </summary>
    public List<string> triggerOptionsUpd
    {
        get
        {
            List<string> options = new List<string>();

            options.Add(noneTrigger);

            for (int i = 0; i < triggers.Count; i++)
            {
                options.Add(triggers[i]);
            }

            return options;
        }
    }

    public void OnEnable()
    {
        // Only sounds is checked, but triggers is created with it so triggerOptionsUpd never reads
        // a null list.
        if (sounds == null)
        {
            sounds = new List<MelvovexAudioSound>();
            triggers = new List<string>();
        }

        UpdateTriggerOptions();
    }

    private string tempTrigger = string.Empty;

    private void UpdateTriggerOptions()
    {
        triggerOptionsList = triggerOptionsUpd;
        triggerOptions = triggerOptionsList.ToArray();
    }
}
