/*
 * Shows a popup that awards soft or hard coins. PrepareFor stores the coin type and amount, opens
 * the popup and its canvas, starts the coin animation and fills in the texts. When the rewarded ad
 * completes, PubliCallback runs the setup again without video and credits the coins. Close
 * restores the main coin display that OnEnable hid.
 */
using UnityEngine;
using UnityEngine.UI;
using Belnoren;

public class CoinsPopup : MonoBehaviour 
{
	public CoinsController coinsController;
	public GameObject popup;
	public Image coinSpriteRenderer;
	public Sprite normalCoinSprite;
	public Sprite hardCoinSprite;
	public Text topText;
	public Text coinNumberText;
	public GameObject videoButton;
	public GameObject niceButton;

	/// <summary>
	/// Kept so that PubliCallback and Close can reuse the arguments of the last PrepareFor call.
	/// </summary>
	bool specialEventcallback = false;
	bool softCoin = false;
	int qty = 0;

	void OnEnable()
	{
		GameControl.instance.coinsController.gameObject.SetActive(false);
		coinsController.Initialize("Popup", 10);
	}

	public void PrepareFor(bool _softCoin, int _qty, bool _specialEventCallback = false, bool video = false)
	{
		specialEventcallback = _specialEventCallback;
		softCoin = _softCoin;
		qty = _qty;
		if(!popup.activeSelf)
		{
			popup.SetActive(true);
		}
		if(!GameControl.instance.popupCanvas.activeSelf)
		{
			GameControl.instance.popupCanvas.SetActive(true);
		}
		coinsController.StartAnim(softCoin ? 0 : 1, coinSpriteRenderer.gameObject.transform.position, qty, false);
		coinSpriteRenderer.sprite = !softCoin ? hardCoinSprite : normalCoinSprite;
		topText.text = Localization.GetText("coins_popup", !softCoin ? 0 : 1, false);
		coinNumberText.text = string.Empty + qty + " " + Localization.GetText("store_menu", (!softCoin ? 2 : 1), false);
		// The two buttons are mutually exclusive: the video button shows only when video was
		// requested and an ad is ready, and the plain button shows in every other case.
		niceButton.SetActive(!video || !Publi.ready);
		videoButton.SetActive(video && Publi.ready);
	}

	public void VideoButton()
	{
		if (Publi.ready)
		{
			Publi.ShowRewardedAd(PubliCallback, () => { Veil.instance.ActiveVeilWithTimer(5); }, () => { Veil.instance.DisableVeil(); });
		}
	}

	public void PubliCallback()
	{
		StaticAnalytics.SeenVideo("coinsPopup", qty);
		GameControl.instance.RefreshCoins();
		// Reinitializes the popup's coin controller, then reruns the setup with video false, so
		// the video button is swapped for the plain one.
		OnEnable();
		PrepareFor(softCoin, qty, specialEventcallback, false);

		// In this class, coins are credited only here, after the ad callback.
		if (softCoin)
		{
			GeneralStats.AddCoins(qty);
		}
		else
		{
			GeneralStats.AddHardCoins(qty);
		}

		GameControl.instance.RefreshTexts();

		QuestController.instance.EvaluateAchievements();
		QuestController.instance.RefreshAchievementsPanel(true);
	}

	public void Close()
	{
		MelvovexAudio.WEvent("button", 0f, 1f, 1f);

		GameControl.instance.coinsController.gameObject.SetActive(true);
		GameControl.instance.RefreshCoins();

		if (popup.activeSelf)
		{
			popup.SetActive(false);
		}
		GameControl.instance.popupCanvas.SetActive(false);
		ClienchefsGameOverController.instance.ClosedPopup();
		if (specialEventcallback)
		{
			SpecialEventController.instance.PopupCallback();
		}
		GameControl.instance.RefreshNotified();
	}
}
