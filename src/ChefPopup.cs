/*
 * Shows a popup that previews one chef. PrepareForChef opens the popup and its canvas, swaps in a
 * fresh happy-faced copy of that chef's prefab, and fills the progress text and bar; Close hides
 * both again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChefPopup : MonoBehaviour
{
    public GameObject popup;

    public GameObject chefTransform;
    ChefController chef;

    public Text progress;
    public Image clientBar;

    public void PrepareForChef(int index)
    {
        if (!popup.activeSelf)
            popup.SetActive(true);

        if (!GameControl.instance.popupCanvas.activeSelf)
            GameControl.instance.popupCanvas.SetActive(true);

        // Destroys the previous preview so only one copy sits under chefTransform.
        if (chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }

        chef = Instantiate(GameControl.instance.characterPrefs[index]).GetComponent<ChefController>();
        chef.ActivateFire(false);
        chef.SetLocked(false);
        chef.SetLayer("PopupSpriteRenderers");
        chef.gameObject.transform.SetParent(chefTransform.transform);
        chef.transform.localPosition = Vector3.zero;
        chef.transform.localScale = Vector3.one;
        chef.HappyFace();

        progress.text = GeneralStats.chefs[index].Progress().ToString() + "/" + GeneralStats.chefs[index].MaxProgress().ToString();
        // The float cast avoids integer division, e.g. 3 of 10 gives 0.3 instead of 0.
        clientBar.fillAmount = (float)GeneralStats.chefs[index].Progress()/GeneralStats.chefs[index].MaxProgress();
    }

    public void Close()
    {
        MelvovexAudio.WEvent("button");
        if (popup.activeSelf)
            popup.SetActive(false);

        GameControl.instance.popupCanvas.SetActive(false);
    }
}
