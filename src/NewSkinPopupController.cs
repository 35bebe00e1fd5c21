/*
 * Shows a celebration popup for a newly unlocked skin or character. Each Prepare call plays
 * confetti, opens the popup and the popup canvas, replaces any earlier chef with a new instance
 * parented under chefTransform, and hides the main coin display. The skin flag and actualIndex set
 * by Prepare drive Share and Close, so a Prepare call must come before them. Share gives
 * ShareCallback to the sharing component, and the callback pays one hard coin only while the daily
 * share flag is unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewSkinPopupController : MonoBehaviour {


	public GameObject popup;
	public Transform chefTransform;
	public CoinsController coinsController;
	public Image shareGem;
	public Image shareIcon;
	public Text popupTitle;


	/// <summary>
	/// Index passed to the last Prepare call; Share divides it by four to get a skin slot or
	/// restaurant number.
	/// </summary>
	int actualIndex;


	ChefController chef;


	/// <summary>
	/// True after PrepareForSkin and false after PrepareForChef; it picks the share path and
	/// decides whether Close notifies the game-over controller.
	/// </summary>
	bool skin;

	void Start () {		
	}

	void OnEnable()
	{
		// Uses the same layer name that each spawned chef receives through SetLayer.
		coinsController.Initialize ("PopupSpriteRenderers", 2000);
	}


	public void PrepareForSkin(int index)
	{
		this.skin = true;
		ConfetiController.instance.Play();
		this.actualIndex = index;

		if (!popup.activeSelf)
			popup.SetActive (true);

		if (!GameControl.instance.popupCanvas.activeSelf)
			GameControl.instance.popupCanvas.SetActive (true);


		// A chef from an earlier popup is destroyed so only one instance sits under chefTransform.
		if (chef != null) {
			Destroy (chef.gameObject);
			chef = null;
		}

		if (chef == null) {
			// The prefab comes from the current scenario's chef, not from index, which is only
			// stored for sharing.
			this.chef = Instantiate (GameControl.instance.characterPrefs [GeneralStats.GetChef (GeneralStats.actualScenario.content)]).GetComponent<ChefController>();
			chef.ActivateFire (false);
			chef.SetLocked (false);
			chef.SetLayer ("PopupSpriteRenderers");
			chef.gameObject.transform.SetParent (this.chefTransform.transform);
			chef.transform.localPosition = Vector3.zero;
			chef.transform.localScale = Vector3.one;
		}

		chef.HappyFace ();

		// The main coin display stays hidden until Close turns it back on.
		GameControl.instance.coinsController.gameObject.SetActive (false);

		popupTitle.text = Localization.GetText ("new_skin_popup", 0);

		// The gem and the popup coin counter show only while today's share reward is unclaimed.
		shareGem.enabled = !GeneralStats.dailyShareGemClaimed.content;
		coinsController.gameObject.SetActive (!GeneralStats.dailyShareGemClaimed.content);
	}

	public void PrepareForChef(int chefIndex)
	{
		this.skin = false;

		ConfetiController.instance.Play();

		this.actualIndex = chefIndex;

		if (!popup.activeSelf)
			popup.SetActive (true);

		if (!GameControl.instance.popupCanvas.activeSelf)
			GameControl.instance.popupCanvas.SetActive (true);
		
		if (chef != null) {
			Destroy (chef.gameObject);
			chef = null;
		}

		if (chef == null) {
			this.chef = Instantiate (GameControl.instance.characterPrefs [chefIndex]).GetComponent<ChefController>();
			chef.ActivateFire (false);
			chef.SetLocked (false);
			chef.SetLayer ("PopupSpriteRenderers");
			chef.gameObject.transform.SetParent (this.chefTransform.transform);
			chef.transform.localPosition = Vector3.zero;
			chef.transform.localScale = Vector3.one;
		}

		GameControl.instance.coinsController.gameObject.SetActive (false);

		popupTitle.text = Localization.GetText ("new_skin_popup", 1);

		chef.HappyFace ();

		shareGem.enabled = !GeneralStats.dailyShareGemClaimed.content;
		coinsController.gameObject.SetActive (!GeneralStats.dailyShareGemClaimed.content);
	}


	public void Share()
	{
		if (skin) {		
			AlternateShare.instance.PrepareForSkin (actualIndex, ShareCallback, false);
			// Example: actualIndex 9 reads skinsEquipped slot 9 / 4 = 2.
			StaticAnalytics.Share ("Skin", GeneralStats.skinsEquipped.prefs [actualIndex / 4].content.ToString(), !GeneralStats.dailyShareGemClaimed.content);
		}
		else {
			AlternateShare.instance.PrepareForChef (actualIndex, ShareCallback);
			StaticAnalytics.Share ("Character", actualIndex.ToString(), !GeneralStats.dailyShareGemClaimed.content);

			// An extra Restaurant event is logged when the character's group of four matches
			// MainMenuController.newScenario.
			if (MainMenuController.newScenario == actualIndex/4)
				StaticAnalytics.Share ("Restaurant", (actualIndex / 4).ToString(), !GeneralStats.dailyShareGemClaimed.content);
		}
	}

	public void ShareCallback()
	{
		// The flag is set before paying, so any later callback that day grants nothing.
		if (!GeneralStats.dailyShareGemClaimed.content) {
			GeneralStats.dailyShareGemClaimed.SetValue (true, false);
			coinsController.StartAnim (HardCurrency.COIN, shareGem.transform.position, 1, true);
			GeneralStats.AddHardCoins (1);
			GameControl.instance.RefreshHardCoins ();
			shareGem.enabled = false;
		}
	}

	public void Close()
	{
		MelvovexAudio.WEvent ("button", 0f, 1f, 1f);

		if (popup.activeSelf)
			this.popup.SetActive (false);

		GameControl.instance.popupCanvas.SetActive (false);
		GameControl.instance.coinsController.gameObject.SetActive(true);

		// Only character popups report their closing to the game-over controller.
		if (!skin)
			ClienchefsGameOverController.instance.ClosedChefPopup ();
	}
}
