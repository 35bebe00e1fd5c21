/*
 * Routes named string triggers to sound templates and plays them, either through pooled instance
 * objects or through one shared AudioSource as one-shots. Awake sets the static instance, creates
 * the lists and calls Reload, which builds one subscription key per trigger name and one entry per
 * template. Each entry adds itself under its start triggers and, when cancelling is on, its cancel
 * triggers. ReceiveEvent hands a trigger to every entry listed under it, and each entry decides
 * whether to start or cancel. Update ticks every entry, and finished instances go to freeInstances
 * for GetSoundInstance to reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;


public class MelvovexAudio : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last manager to wake replaces any earlier one; entries, instances and
    /// WEvent all reach the manager through this field, so none of them work before Awake.
    /// </summary>
    public static MelvovexAudio instance;

	/// <summary>
	/// Both default to 0 until assigned, and instance volumes are multiplied by one of them
	/// depending on the template's music flag.
	/// </summary>
	public static float sfxVolume;
	public static float musicVolume;

	[HideInInspector]
	public MelvovexAudioData data;
	/// <summary>
	/// Maps each trigger name to the entries listening for it, and one entry can sit under several
	/// keys. Keys are created only in LoadData, and Register indexes the dictionary directly, so a
	/// template naming a trigger missing from the data's list throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, List<MelvovexAudioSoundEntry>> subscription;
	public List<MelvovexAudioSoundEntry> sounds;
	/// <summary>
	/// Holds instances whose source ReturnObject has disabled; GetSoundInstance takes from the
	/// front.
	/// </summary>
	public List<MelvovexAudioInstance> freeInstances;
	public AudioMixerGroup mixer;
	/// <summary>
	/// Shared source for sounds whose template says they need no object of their own.
	/// </summary>
	public AudioSource source;

	private GameObject blocker;
	private bool active;
	private int pagina;
	private bool alter;
	private Texture2D tex;
	private Texture2D tex2;
	private GUIStyle customButton;

	void Awake()
	{
		instance = this;

		// Built only when none was assigned, and routed to the same mixer group used by pooled
		// instances.
		if (source == null)
		{
			this.source = gameObject.AddComponent<AudioSource>();
			this.source.outputAudioMixerGroup = mixer;
			this.source.playOnAwake = false;
		}

		// The collections must exist before Reload, because LoadData reads sounds and adds to
		// subscription.
		sounds = new List<MelvovexAudioSoundEntry>();
		subscription = new Dictionary<string, List<MelvovexAudioSoundEntry>>();
		freeInstances = new List<MelvovexAudioInstance>();

		Reload();
	}

	public void Reload()
	{
		// LoadData dereferences the loaded asset at once, so the asset must exist at this
		// Resources path.
		LoadData((MelvovexAudioData)Resources.Load("MelvovexAudio/data", typeof(MelvovexAudioData)));
	}

	void Update()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			sounds[i].Update(Time.deltaTime);
		}
	}

	public void Pause()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			for (int j = 0; j < sounds[i].instances.Count; j++)
			{
				sounds[i].instances[j].Pause();
			}
		}
	}

	public void Resume()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			for (int j = 0; j < sounds[i].instances.Count; j++)
			{
				sounds[i].instances[j].UnPause();
			}
		}
	}

	/// <summary>
	/// Only non-music instances are cancelled. Trigger "none" gets a fade only if a cancel trigger
	/// is named "none", so an instance whose semaphore reaches 0 goes straight back to the pool.
	/// Looping instances started more than once only lose one count. Cancelled instances stay in
	/// the entry's list until the next Update drops them.
	/// </summary>
	public void DestroyAllSounds()
	{
		for (int i = 0; i < sounds.Count; i++)
		{
			if (!sounds[i].template.music)
			{
				for (int j = 0; j < sounds[i].instances.Count; j++)
				{
					sounds[i].instances[j].Cancel("none");
				}
			}
		}
	}

	#region DEBUG
	public int columnas = 4;
	public int filas = 8;
	public float sc = 1f;
    #endregion

    #region debug
    PrefInt debug_m_size;
    public PrefInt debug_size { get { if (debug_m_size == null) { debug_m_size = new PrefInt("debug_size", Pref.MergeType.Greater, 16); } return debug_m_size; } }
    PrefInt debug_m_filas;
    public PrefInt debug_filas { get { if (debug_m_filas == null) { debug_m_filas = new PrefInt("debug_filas", Pref.MergeType.Greater, 5); } return debug_m_filas; } }
    PrefInt debug_m_columnas;
    public PrefInt debug_columnas { get { if (debug_m_columnas == null) { debug_m_columnas = new PrefInt("debug_columnas", Pref.MergeType.Greater, 3); } return debug_m_columnas; } }
    #endregion
    #region EVENTOS_ESTATICOS

    public static void WEvent(string _trigger, float _pan = 0f, float _volume = 1f, float _pitch = 1f)
    {
        // Requires Awake to have run, since instance is read without a check.
        MelvovexAudio.instance.ReceiveEvent(_trigger, _pan, _volume, _pitch);
    }

    public void ReceiveEvent(string _trigger, float _pan = 0.0f, float _volume = 1f, float _pitch = 1f)
    {
        // An unknown trigger only logs an error. Each listed entry gets the same pan, volume and
        // pitch.
        if (subscription.ContainsKey(_trigger))
        {
            for (int i = 0; i < subscription[_trigger].Count; i++)
            {
                subscription[_trigger][i].Receive(_trigger, _pan, _volume, _pitch);
            }
        }
        else
        {
            Debug.LogError("[WOLOAUDIO] Unrecognized trigger: " + _trigger);
        }
    }

    public void PlaySound(MelvovexAudioSound _sound)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].template == _sound)
            {
                // Plays through the template's first start trigger, so triggers must not be empty.
                this.sounds[i].Receive(this.sounds[i].template.triggers[0].trigger, 0f, 1f, 1f);
            }
        }
    }

    public void CancelSound(MelvovexAudioSound _sound)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].template == _sound)
            {
                // Does nothing unless cancelling is on and a cancel trigger exists; only the first
                // one is sent.
                if (_sound.cancel && _sound.triggerCancels.Count > 0)
                {
                    this.sounds[i].Receive(this.sounds[i].template.triggerCancels[0].trigger, 0f, 1f, 1f);
                }
            }
        }
    }
    #endregion
    #region private  

    /// <summary>
    /// Subscription keys are only ever added, so a key dropped from the data survives a Reload.
    /// Existing entries are matched to the data's templates by reference. For example, with entries
    /// for A and B and data holding B and C, B is re-registered, C gets a new entry, and A is
    /// unsubscribed, its instances cancelled and the entry dropped.
    /// </summary>
    void LoadData(MelvovexAudioData _data)
	{
		this.data = _data;
		List<string> triggers = _data.triggerOptionsUpd;
		for (int i = 0; i < triggers.Count; i++)
		{
			if (!subscription.ContainsKey(triggers[i]))
				subscription.Add(triggers[i], new List<MelvovexAudioSoundEntry>());
		}

		List<MelvovexAudioSoundEntry> staleEntries = new List<MelvovexAudioSoundEntry>();
		staleEntries.AddRange(this.sounds);

		for (int i = 0; i < _data.sounds.Count; i++)
		{
			// Templates saved under another version get CheckVersion before use.
			if (_data.sounds[i].version != MelvovexAudioData.version)
			{
				_data.sounds[i].CheckVersion();
			}

			bool found = false;

			// Runs backwards so RemoveAt does not skip items; if two entries share a template,
			// both are updated.
			for (int j = staleEntries.Count - 1; j >= 0; j--)
			{

				if (staleEntries[j].template == _data.sounds[i])
				{
					found = true;
					staleEntries[j].UpdateTemplate(_data.sounds[i]);
					staleEntries.RemoveAt(j);
				}

			}

			if (!found)
			{
				sounds.Add(new MelvovexAudioSoundEntry(_data.sounds[i]));
			}
		}

		for (int i = 0; i < staleEntries.Count; i++)
		{
			staleEntries[i].Remove();
			sounds.Remove(staleEntries[i]);
		}

	}

	/// <summary>
	/// The returned instance belongs to no entry yet, so the caller must call Setup and add it to
	/// its entry's list.
	/// </summary>
	public MelvovexAudioInstance GetSoundInstance()
	{

		if (freeInstances.Count > 0)
		{
			MelvovexAudioInstance inst = freeInstances[0];
			freeInstances.RemoveAt(0);
			return inst;
		}

		else
		{
			MelvovexAudioInstance inst = (new GameObject("MelvovexSound")).AddComponent<MelvovexAudioInstance>();
			inst.transform.parent = MelvovexAudio.instance.transform;
			inst.transform.position = MelvovexAudio.instance.transform.position;
			return inst;
		}
	}


	/// <summary>
	/// Binds one template to its live instances and to the subscription lists it sits in.
	/// </summary>
	public class MelvovexAudioSoundEntry
	{
		public MelvovexAudioSound template;
		public List<MelvovexAudioInstance> instances;

		public MelvovexAudioSoundEntry(MelvovexAudioSound _template)
		{
			this.template = _template;
			this.instances = new List<MelvovexAudioInstance>();

			Register();
		}

		/// <summary>
		/// Removes this entry from the subscription lists and adds it back, so the current trigger
		/// lists take effect. Unregister runs first so the entry is not listed twice under a
		/// trigger that stays.
		/// </summary>
		public void UpdateTemplate(MelvovexAudioSound _template)
		{
			Unregister();

			this.template = _template;

			Register();
		}

		public void Update(float _deltaTime)
		{
			// Runs backwards so it can remove items. A disabled source means ReturnObject has
			// pooled the instance, so it leaves this list but stays in freeInstances.
			for (int i = instances.Count - 1; i >= 0; i--)
			{
				if (instances[i].source.enabled)
				{
					instances[i].AudioUpdate(_deltaTime);
				}
				else
				{
					instances.RemoveAt(i);
				}
			}
		}

		public void Remove()
		{
			Unregister();
			for (int i = instances.Count - 1; i >= 0; i--)
			{
				instances[i].Cancel("none");
			}
		}

		void Unregister()
		{
			// Must use the same rule as Register: only the first trigger unless extraTriggers is
			// set.
			int max = template.extraTriggers ? template.triggers.Count : 1;

			for (int i = 0; i < max; i++)
			{
				MelvovexAudio.instance.subscription[template.triggers[i].trigger].Remove(this);
			}

			if (template.cancel)
			{
				for (int i = 0; i < template.triggerCancels.Count; i++)
				{
					MelvovexAudio.instance.subscription[template.triggerCancels[i].trigger].Remove(this);
				}
			}
		}

		/// <summary>
		/// A trigger can be both a start and a cancel trigger. If starting created a new play, the
		/// cancel step is skipped so the new play is not cancelled at once.
		/// </summary>
		public void Receive(string _trigger, float _pan, float _volume, float _pitch)
		{

			bool suppressCancel = false;

			// True for any non-looping sound, a loop with no instance, or a loop whose instance
			// has semaphore 0. For a looping instance at semaphore 1, a start trigger calls
			// Replay, which raises it to 2. A later cancel lowers it to 1, so the loop keeps
			// playing until a second cancel.
			bool firstPlay = !template.loop || instances.Count == 0 || instances[0].semaphore == 0;

			bool cancelTrigger = false;
			if (template.cancel)
			{
				for (int i = 0; i < template.triggerCancels.Count; i++)
				{
					cancelTrigger = cancelTrigger || _trigger == template.triggerCancels[i].trigger;
				}
			}

			bool startTrigger = false;
			int max = template.extraTriggers ? template.triggers.Count : 1;
			for (int i = 0; i < max; i++)
			{
				startTrigger = startTrigger || _trigger == template.triggers[i].trigger;
			}

			if (startTrigger)
			{
				suppressCancel = firstPlay;
				StartSound(_pan, _volume, _pitch, _trigger);
			}

			if (!suppressCancel && template.cancel && cancelTrigger)
			{
				// Each Cancel lowers that instance's semaphore. Instances not removed here are
				// dropped by a later Update once their source is disabled.
				for (int i = instances.Count - 1; i >= 0; i--)
				{
					instances[i].Cancel(_trigger);

					if (!instances[i].isActiveAndEnabled)
					{
						instances.RemoveAt(i);
					}
				}

			}

		}


		/// <summary>
		/// NeedGameOBject decides between a pooled instance and the shared one-shot source. A loop
		/// reuses instances[0] through Replay, so it keeps at most one instance. A non-looping
		/// sound gets a new instance each time, so plays overlap.
		/// </summary>
		public void StartSound(float _pan, float _volume, float _pitch, string _trigger)
		{
			if (template.NeedGameOBject(_pitch))
			{
				if (template.loop)
				{
					if (instances.Count > 0)
					{
						instances[0].Replay(_pan, _volume, _pitch, _trigger);
					}
					else
					{
						MelvovexAudioInstance newInstance = MelvovexAudio.instance.GetSoundInstance();
						newInstance.Setup(template, _pan, _volume, _pitch, _trigger);
						instances.Add(newInstance);
					}
				}
				else
				{
					MelvovexAudioInstance newInstance = MelvovexAudio.instance.GetSoundInstance();
					newInstance.Setup(template, _pan, _volume, _pitch, _trigger);
					instances.Add(newInstance);
				}
			}
			else
			{
				// On this path _pitch is used only for the NeedGameOBject check.
				MelvovexAudio.instance.source.panStereo = template.GetPan(_pan);
				MelvovexAudio.instance.source.PlayOneShot(template.GetClip(), template.GetVolume(_volume));
			}
		}

		void Register()
		{
			// Adds one subscription per key, matching the single Remove per key in Unregister.
			int max = template.extraTriggers ? template.triggers.Count : 1;

			for (int i = 0; i < max; i++)
			{
				MelvovexAudio.instance.subscription[template.triggers[i].trigger].Add(this);
			}

			if (template.cancel)
			{
				for (int i = 0; i < template.triggerCancels.Count; i++)
				{
					MelvovexAudio.instance.subscription[template.triggerCancels[i].trigger].Add(this);
				}
			}
		}

		#endregion

	}

}
