// Stand-in for Unity's sound: AudioSource, AudioClip and UnityEngine.Audio.AudioMixerGroup.
// Not the engine; only the members the game's scripts call. Nothing is heard.
// An AudioSource counts as playing from Play until its clip's length has run (divided by |pitch|),
// on the stand-in's unscaled clock (sound in Unity ignores Time.timeScale), or for ever when loop is
// set, until the source is disabled (a disabled or inactive source does not play).
// Pause keeps the position, UnPause goes on from it. PlayOneShot plays over the source without touching
// isPlaying. A source with playOnAwake and a clip plays when it is enabled. Nothing is printed.
// A clip is blank: a name and a length in seconds. Data gives it through JSON (see JsonUtility.cs).
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; a clip the data names without a length lasts 1 s.
		float _length = 1f;

		public float length => _length;

		// Sets the length of a blank clip (the JSON reader uses it).
		public void SetLength(float seconds) { _length = seconds < 0f ? 0f : seconds; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float panStereo;
		public int priority = 128;
		public AudioMixerGroup outputAudioMixerGroup;

		bool playing;
		bool paused;
		float startedAt;   // clock time the clip would have started at, moved on by pauses
		float pausedAt;

		static float Clock => (float)Time.unscaledTimeD;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (loop || clip == null) return loop && clip != null;
				if (pitch == 0f) return true;
				if (Clock - startedAt >= clip.length / System.Math.Abs(pitch)) { playing = false; return false; }
				return true;
			}
		}

		// Called by the stand-in's lifecycle, as Unity does for a source.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { playing = false; paused = false; }

		public void Play()
		{
			paused = false;
			playing = false;
			if (clip == null || !isActiveAndEnabled) return;
			playing = true;
			startedAt = Clock;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Clock;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			startedAt += Clock - pausedAt;
		}

		// Plays over the source; nothing is heard or kept.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}

namespace UnityEngine.Audio
{
	// A mixer group only carries its name here; nothing is mixed.
	public class AudioMixerGroup : Object
	{
	}
}
