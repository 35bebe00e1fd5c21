/*
 * Exit prompt: sounds on Awake; No closes it, and Yes quits the application.
 */
using UnityEngine;

public class ExitPopup : MonoBehaviour
{
	void Awake()
	{
		MelvovexAudio.WEvent("popup", 0.0f, 1.0f, 1.0f);
	}
	public void No()
	{
		MelvovexAudio.WEvent("button", 0.0f, 1.0f, 1.0f);
		Destroy(gameObject);
	}
	public void Yes()
	{
		Application.Quit();
	}
}
