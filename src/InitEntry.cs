/*
 * Raises the loading curtain and, once it has finished, loads the main scene additively, showing
 * its progress as a percentage. When loading completes, it destroys itself and marks the curtain
 * as finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class InitEntry : MonoBehaviour 
{
	public static InitEntry instance;
	public Curtain curtain;
	public Text tex;
	float time = 1.5f;
	private bool doneRef, doneShow;
	private AsyncOperation loadOperation = null;
	private float previousProgress = -1f;
	public void Awake()
	{
		instance = this; 
		Proceed ();
	}
	private void RefreshedConsent()
	{
		doneRef = true;
	}
	private void Update()
	{
		Application.targetFrameRate = 60;
		if (loadOperation != null && previousProgress != loadOperation.progress) 
		{
			// Adding 9 and capping at 99 makes a progress of 0.9, which is where Unity async loads
			// pause, read as 99%, and a progress of 0.5 read as 59%.
			tex.text = "Loading... " + Mathf.Clamp(Mathf.FloorToInt (loadOperation.progress * 100) + 9, 0, 99) + "%";
			previousProgress = loadOperation.progress;
		}
	}
	private void Proceed()
	{
		// The scene load only starts once the curtain calls back.
		curtain.Launch (delegate {
			loadOperation = SceneManager.LoadSceneAsync("main", LoadSceneMode.Additive);
			loadOperation.completed += delegate {
				Destroy(gameObject);
				Curtain.finished = true;
			};
		});
	}
}
