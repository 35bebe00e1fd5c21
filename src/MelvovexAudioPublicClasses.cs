using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One playable sound entry with its playback settings and trigger lists, serialized by Unity with
/// the sound list.
/// </summary>
[System.Serializable]
public class MelvovexAudioSound {

	public AudioClip clip;//the clip
	public string namet;//the name of the sound and script. use only lowercases and dont put spaces, signs or numbers.
	public string trigger;// a sound can be triggered by a string (see MelvovexAudioManager trigger(string) function)
	public bool loop;//does it loop?
	public bool music;//is music? (music channel vs SFX channel)
	public bool volumeAuto = true;//use automatic volume (this is a default volume, set by code or editor)
	public float volume = 1f;//ignored if volumeAuto, full volume if 1
	public bool pitchAuto = true;//use automatic pitch? (this is a default pitch, set by code or editor)
	public bool pitchRandom = true;//random pitch between pitch and pitch2
	public float pitch = 1f;//fixed pitch
	public float pitch2 = 1f;//used in pitchRandom
	public float delay;//delay in seconds before playing
	public bool useDelay;//use delay?
	public bool panAuto = true;
	public float pan;//stereo masterung ( can be -1 to 1 (-1 left channel,0 both chanels, 1 right channel)
	public bool fadein;//do a sound fade in ? when a new instance is triggered the sound will play clean despite the sound volume
	public bool fadeout;//do a fade out when cancel is triggered (stop trigger) and a instance of it is playing
	public bool cancel;//a sound can be cancelled if a especific trigger is activated
	public bool extraTriggers;//multiple triggers?Deprecated
	public bool hasTriggerEnd;//dont use this variable
	public string endedTrig = "none";//this sound if ended will trigger another sound
	public string triggerCancel;//the trigger name to cancel this sound Deprecated
	public int version = 0;//dont use it.

	//functions migth be changed it is recommended to create a new script for more functionality.

	public List<MelvovexAudioSoundTrigger> triggers;
	public List<MelvovexAudioSoundTrigger> triggerCancels;

	[System.NonSerialized] //Dont use this.
	public bool manage = false;

	public bool variationsEnabled;
	public List<AudioClip> variations;

	public bool hide;

	// TIP : If you want to create a new sound with default variables , dont touch anything here and just go to the constructor to add your new variables

	public MelvovexAudioSound () {//the constructor
		this.namet = "New Sound";
		variations = new List<AudioClip> ();
		this.triggerCancels = new List<MelvovexAudioSoundTrigger> ();
		this.triggers = new List<MelvovexAudioSoundTrigger> ();
		// The default trigger makes sure triggers[0] exists, since NeedGameOBject reads the first
		// entry even when extraTriggers is off.
		triggers.Add (new MelvovexAudioSoundTrigger () { 
			trigger = "none",
			fade = false,
			fadeTime=1f});
	}

	/// <summary>
	/// Trigger lists get new copies, so editing the clone's triggers leaves the original alone. The
	/// clips, main and variations, are shared references. manage and hide are not copied.
	/// </summary>
	public MelvovexAudioSound  Clone() {//Duplicates a sound, clones it.
		MelvovexAudioSound clone = new MelvovexAudioSound ();
		clone.namet = namet + " (Clone)";
		clone.loop = loop;
		clone.music = music;
		clone.volume = volume;
		clone.volumeAuto = volumeAuto;
		clone.pitch = pitch;
		clone.useDelay = useDelay;
		clone.delay = delay;
		clone.pitch2 = pitch2;
		clone.pitchAuto = pitchAuto;
		clone.pitchRandom = pitchRandom;
		clone.pan = pan;
		clone.panAuto = panAuto;
		clone.hasTriggerEnd = hasTriggerEnd;
		clone.endedTrig = endedTrig;

		clone.extraTriggers = extraTriggers;
		clone.triggers = new List<MelvovexAudioSoundTrigger> ();
		for (int i=0;i<triggers.Count;i++){
			clone.triggers.Add (triggers [i].Clone());
		}

		clone.cancel = cancel;
		clone.triggerCancels = new List<MelvovexAudioSoundTrigger> ();
		for (int i=0;i<triggerCancels.Count;i++){
			clone.triggerCancels.Add (triggerCancels [i].Clone());
		}

		clone.clip =clip;
		clone.variationsEnabled = variationsEnabled;
		// The constructor already made an empty variations list, so this gives the clone the same
		// entries in the same order.
		clone.variations.AddRange (variations);
		clone.version = version;
		return clone;
	}

	public float GetPitch(float _receivedPitch ){//checks what pitch we should "return" , random , fixed or external
		float _PitchReturn;
		if (pitchAuto) {
			_PitchReturn = _receivedPitch ;
		}else {
			if (pitchRandom) {
				// Float overload, so any value from pitch to pitch2 can come back, and a new one
				// on every call.
				_PitchReturn = Random.Range (pitch, pitch2);
			} else {
				_PitchReturn = pitch;
			}
		}
		return _PitchReturn;
	}

	public AudioClip GetClip(){//may be deprecated
		AudioClip _clipReturn;
		if (variationsEnabled) {
			// The int overload excludes the max, so choice runs 0..Count and Count picks the main
			// clip. With 2 variations, each of the 3 clips has a 1 in 3 chance.
			int choice = Random.Range (0, variations.Count + 1 );
			if (choice == variations.Count) {
				_clipReturn = clip;
			} else {
				_clipReturn = variations [choice];
			}
		} else {
			_clipReturn = clip;
		}
		return _clipReturn;
	}

	public float GetPan(float _receivedPan ){//may be deprecated
		float _panReturn;
		if (panAuto) {
			_panReturn = _receivedPan ;
		}else {			
			_panReturn = pan;
		}
		return _panReturn;
	}

	public float GetVolume(float _receivedVolume ){//may be deprecated
		float _volumeReturn;
		if (volumeAuto) {
			_volumeReturn = _receivedVolume;
		}else {			
			_volumeReturn = volume * _receivedVolume;
		}
		// Example: volumeAuto off, volume 0.5, received 0.8, sfxVolume 1 gives 0.4.
		return _volumeReturn * (music?MelvovexAudio.musicVolume :MelvovexAudio.sfxVolume  );
	}

	public bool NeedGameOBject(float _receivedPitch){//checks if a sound needs a fixed gameobject (if cancel is true or fadein or fadeout is true)
		bool _needGameObject =false;

		bool _triggerFades = false, _cancelFades = false;
		if (cancel ){
			for (int i = 0; i < triggerCancels.Count; i++) {
				_cancelFades = _cancelFades || (triggerCancels [i].fade && triggerCancels [i].fadeTime > 0f);
			}
		}

		_triggerFades = false;
		// With extraTriggers off only the first trigger counts, which needs the list to hold at
		// least one entry.
		for (int i = 0; i < (extraTriggers?triggers.Count:1); i++) {
			_triggerFades = _triggerFades || (triggers [i].fade && triggers [i].fadeTime > 0f);
		}

		// Any pitch other than exactly 1 needs its own game object. With pitchRandom on, this
		// draws a random pitch, which may differ from the one drawn for playback.
		return ( _needGameObject || _triggerFades || _cancelFades || loop || GetPitch (_receivedPitch) != 1f || cancel || 
			hasTriggerEnd || (useDelay && delay > 0f));
	}

	public void CheckVersion(){//USE VERSION 0 TO CONTROL YOUR VARIABLES!!
		// Version 0 data keeps its settings in the single fields. This rebuilds both lists from
		// them, replacing whatever the lists held, and runs only once because version becomes 1.
		if (version == 0) {
			triggers = new List<MelvovexAudioSoundTrigger> ();
			triggers.Add (new MelvovexAudioSoundTrigger () {
				trigger = trigger,
				fade = fadein, fadeTime = 1f
			});
			triggerCancels = new List<MelvovexAudioSoundTrigger> ();
			// A cancel trigger is added only when cancel is set, so triggerCancels stays empty
			// otherwise.
			if (cancel){
				triggerCancels.Add (new MelvovexAudioSoundTrigger() { 
					trigger = triggerCancel,
					fade = fadeout,
					fadeTime = 1f});
			}
			version = 1;
		}
	}
}

[System.Serializable]
public class MelvovexAudioSoundTrigger {
	public string trigger;
	public bool fade;//deprecated. use fadeTime = 0 as no fade
	public float fadeTime = 1f;
	public MelvovexAudioSoundTrigger Clone() {
		return new MelvovexAudioSoundTrigger () {
			trigger = trigger,
			fade = fade,
			fadeTime = fadeTime
		};
	}
}
