using UnityEngine;

public class MelvovexAudioInstance : MonoBehaviour
{
    /// <summary>
    /// This variable is an object of Type MelvovexAudioSound
    /// </summary>
	private MelvovexAudioSound template;
	public AudioSource source;

	private float receivedPan;
	private float receivedVolume;
	private float receivedPitch;

    // pequeños temporizadores para suavizar la cancelacion
    private float fadeout;
	private float fadeoutMax;
	private float fadein;
	private float fadeinMax;
	private float delay;

	private bool canceled;

	/// <summary>
	/// Number of active starts for this voice; it is returned to the pool when this drops to 0.
	/// </summary>
	public int semaphore;

	private bool paused;

    /// <summary>
    /// Inicia una instancia del sonido establecido en el trigger recibido y guarda todas las variables recibidas.
    /// </summary>
    public void Setup(MelvovexAudioSound _template, float _pan, float _volume, float _pitch, string _trigger)
	{
		if (source == null)
		{
			this.source = gameObject.AddComponent<AudioSource>();
			this.source.outputAudioMixerGroup = MelvovexAudio.instance.mixer;
			this.source.playOnAwake = false;
		}


		// Increments instead of setting to 1; returned instances have it reset to 0 in
		// ReturnObject.
		semaphore++;

		this.template = _template;

		this.fadeout = 0f;
		this.fadein = 0f;
		this.delay = 0f;
		canceled = false;

        // a la hora de configurar la instancia se configura tambien el fade
		int max = template.extraTriggers ? template.triggers.Count : 1;
		for (int i = 0; i < max; i++)
		{
			if (_trigger == template.triggers[i].trigger && template.triggers[i].fade)
			{
				this.fadein = template.triggers[i].fadeTime;
				this.fadeinMax = this.fadein;
			}
		}
        // se guardan el panning el volumen y el pitch
		this.receivedPan = _pan;
		this.receivedVolume = _volume;
		this.receivedPitch = _pitch;


		// Music gets top priority, 0, so Unity keeps it over effects when voices run out.
		this.source.priority = template.music ? 0 : 128;

		if (template.useDelay)
		{
			this.delay = template.delay;
		}

		Refresh();

		this.source.enabled = true;

		// With a positive delay, Play is left to AudioUpdate once the delay runs out.
		if (!template.useDelay || this.delay <= 0f)
			this.source.Play();
	}


    /// <summary>
    /// Reutiliza la instancia de un sonido en bucle: incrementa el semáforo y, si se estaba
    /// desvaneciendo, detiene el desvanecimiento.
    /// </summary>
    public void Replay(float _pan, float _volume, float _pitch, string _trigger)
	{
		semaphore++;
        // si se esta desvaneciendo se detiene
		if (fadeout > 0)
		{
			bool triggerFades = false;
			for (int i = 0; i < (template.extraTriggers ? template.triggers.Count : 1); i++)
			{
				if (template.triggers[i].trigger == _trigger && template.triggers[i].fade)
				{
					triggerFades = true;
					fadein = template.triggers[i].fadeTime;
					fadeinMax = fadein;
				}
			}
			if(triggerFades)
				fadein *= (1 - (fadeout / fadeoutMax));

			fadeout = 0;
		}
	}

    #region private

    private void Refresh()
	{
		this.source.clip = this.template.GetClip();
		this.source.loop = this.template.loop;
		this.source.pitch = this.template.GetPitch(this.receivedPitch);
		this.source.volume = GetVolume();
		this.source.panStereo = template.GetPan(receivedPan);
	}

	public void Pause()
	{
		this.paused = true;
		this.source.Pause();
	}

	public void UnPause()
	{
		this.paused = false;
		this.source.UnPause();
	}

    /// <summary>
    /// Si el sonido le afecta la cancelación de un trigger, empezará a desvanecer su sonido para evitar que su audio se corte.
    /// Una vez que haya acabado de desvanecerse (fadeout), el sonido se devolverá al pool de sonidos.
    /// </summary>
    public void Cancel(string _trigger)
	{

		semaphore--;

		// Only the last holder's cancel stops the sound; earlier cancels just lower the count.
		if (semaphore <= 0)
		{
			canceled = true;
			float cancelFade = 0;
			for (int i = 0; i < template.triggerCancels.Count; i++)
			{
				if (_trigger == template.triggerCancels[i].trigger && template.triggerCancels[i].fade)
				{
					cancelFade = template.triggerCancels[i].fadeTime;
				}
			}

			// Sounds still waiting on a delay skip the fade and return at once.
			if (cancelFade > 0 && delay <= 0)
			{
				fadeout = cancelFade;
				fadeoutMax = fadeout;
			}
			else
			{
				ReturnObject();
			}


		}
	}

	public float GetVolume()
	{
		float volume;
		if (template.volumeAuto)
		{
			volume = this.receivedVolume;
		}
		else
		{
			volume = this.template.volume * this.receivedVolume;
		}

		if (fadein > 0)
		{
			// Fade-in takes priority; the volume ramps 0→1 as fadein goes from fadeinMax to 0.
			volume *= (1 - (fadein / fadeinMax));
		}
		else
		{
			if (fadeout > 0)
			{
				volume *= (fadeout / fadeoutMax);
			}
		}

		return volume * (this.template.music ? MelvovexAudio.musicVolume : MelvovexAudio.sfxVolume);

	}


    /// <summary>
    /// Luego del cálculo del fade-out con la cancelación del sonido, se desabilitará la instancia y se añade a la pool de sonidos.
    /// </summary>
    public void ReturnObject()
	{
		// The guard keeps repeated returns from adding the same instance to the pool twice.
		if (source.enabled)
		{
			this.semaphore = 0;
			source.enabled = false;
			MelvovexAudio.instance.freeInstances.Add(this);
		}
	}


    /// <summary>
    /// En caso de que el sonido tenga un delay, éste se irá 
    /// reduciendo a lo largo del tiempo. Cuando éste se complete, 
    /// se ejecutará el sonido.
    /// </summary>
    public void AudioUpdate(float _deltaTime)
	{
		if (template.useDelay && delay > 0f)
		{
			if (!paused)
			{
				delay -= _deltaTime;

				if (delay <= 0f)
					if (!source.isPlaying && fadeout <= 0)
						source.Play();
			}
			// While delayed, fades and end detection are skipped entirely.
			return;
		}
		else
		{

			if (fadeout > 0)
			{
				fadeout -= _deltaTime;
				if (fadeout <= 0)
				{
					ReturnObject();
				}
			}

			if (fadein > 0)
				fadein -= _deltaTime;

			// A finished non-looping play releases its hold; for loops the semaphore only drops on
			// Cancel.
			if (!template.loop && !source.isPlaying && source.enabled && !paused)
			{
				semaphore--;
			}
			if (semaphore <= 0 && !source.isPlaying)
			{
				ReturnObject();
				// The end trigger fires only when playback ran out on its own, not after a cancel.
				if (!canceled && template.hasTriggerEnd)
				{
					MelvovexAudio.WEvent(template.endedTrig);
				}
			}
			source.volume = GetVolume();
		}
	}
	#endregion
}
