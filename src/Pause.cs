/*
 * Runs a pause overlay. PauseButton freezes game time with Time.timeScale 0, shows the pause
 * submenu and pauses the first instance of the sound whose template is data.sounds[1]. The entry
 * field carries that sound from PauseButton to Back. Back returns from the shake submenu if it is
 * open; otherwise it restores time scale 1, hides the overlay and unpauses the same instance.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

	public GameObject pauseMenu;
	public GameObject shakeMenu;

	MelvovexAudio.MelvovexAudioSoundEntry entry;

	public void PauseButton()
	{
		gameObject.SetActive(true);
		Time.timeScale = 0;
		shakeMenu.SetActive(false);
		pauseMenu.SetActive(true);
		MelvovexAudioSound pausedSound=MelvovexAudio.instance.data.sounds[1];
		// The last matching entry wins; if none matches, entry keeps its previous value, which is
		// null on the first pause, and no sound is paused.
		for (int i=0;i<MelvovexAudio.instance.sounds.Count;i++){
			if(MelvovexAudio.instance.sounds[i].template==pausedSound){
				this.entry=MelvovexAudio.instance.sounds[i];
			}
		}

		if (entry != null && entry.instances.Count > 0)
		{
			entry.instances[0].Pause();
		}
		
	}

	public void ShakeButton()
	{
		MelvovexAudio.WEvent("button");
		shakeMenu.SetActive(true);
		pauseMenu.SetActive(false);
	}

	public void Back()
	{
		if (Will_GameManager.Instance.hasUnfixed)
		{
			Will_ToAndroid.ToAndroid(AdvertisingType
				.ShowNewAD);
		}
		// With the shake submenu open, Back only swaps submenus, and time stays frozen.
		if(shakeMenu.activeSelf)
		{
			MelvovexAudio.WEvent("button");
			shakeMenu.SetActive(false);
			pauseMenu.SetActive(true);
			return;
		}
		MelvovexAudio.WEvent("button");
		Time.timeScale = 1;
		gameObject.SetActive(false);
		if (entry != null && entry.instances.Count > 0)
		{
			entry.instances[0].UnPause();
		}
	}

	public void Quit()
	{
		gameObject.SetActive(false);
		Cooking.instance.Leave();
	}


}
