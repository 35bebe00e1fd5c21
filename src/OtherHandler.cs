/*
 * Wires two buttons in Start to send Privacy and MoreGame requests through Will_ToAndroid with an
 * empty string argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherHandler : MonoBehaviour {

	public Button priacyButton;

	public Button moreButton;

	void Start()
	{
		priacyButton.onClick.AddListener(Priacy);
		moreButton.onClick.AddListener(MoreGame);
	}

	void Priacy()
	{
		Will_ToAndroid.ToAndroid(AdvertisingType.Privacy, "");
	}

	void MoreGame()
	{
		Will_ToAndroid.ToAndroid(AdvertisingType.MoreGame, "");
	}
}
