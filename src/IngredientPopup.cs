/*
 * Shows a reward popup for a new ingredient, extra or shake, fills in its picture and a localized
 * title, and plays confetti and a sound. Each Prepare method makes sure the popup and the shared
 * popup canvas are active, resets the shake visual, sets the sprites for its kind and builds the
 * title. The title's first letter is then capitalized. Close hides the popup and canvas, sends an
 * ad request to the Android bridge and tells the game-over controller that the popup has closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class IngredientPopup : MonoBehaviour
{
    public GameObject popup;
    public SpriteRenderer extraSpriteRenderer;
    public SpriteRenderer ingredientSpriteRenderer;
    public Shake shake;
    public Text ingredientName;
    public void PreparePopupForIngredient(int ingredient, int zone)     // para ingrediente
    {
        if (!this.popup.activeSelf)
        {
            this.popup.SetActive(true);
        }
        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }
        // The ingredient number indexes that zone's burger ingredient prefabs, and the picture
        // comes from the prefab's Ingredient sprite renderer.
        this.ingredientSpriteRenderer.sprite = GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().burguerIngredientPrefabs[ingredient].GetComponent<Ingredient>().spriteRenterer.sprite;
        this.extraSpriteRenderer.sprite = null;
        shake.Reset();
        string localizationKey = string.Empty;
        // Each known ingredient value selects a localization key through a quest objective. Any
        // other value leaves the key empty.
        switch (ingredient)
        {
            case (int)QuestController.Ingredient.Egg:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.Egg);
                break;
            case (int)QuestController.Ingredient.Meat:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.Letuce);
                break;
            case (int)QuestController.Ingredient.Beacon:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.Beacon);
                break;
            case (int)QuestController.Ingredient.Ketchup:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.Tomato);
                break;
            case (int)QuestController.Ingredient.Cheese:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.Onion);
                break;
            default:
                break;
        }

        // The zone is passed as the text index, so the same key can show a different name for each
        // zone.
        ingredientName.text = Localization.GetText(localizationKey, zone, false) + "!";
        ingredientName.text = FirstLetterToUpperCaseOrConvertNullToEmptyString(ingredientName.text);

        ConfetiController.instance.Play();
        MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
    }
    public void PreparePopupForExtra(int extra, int zone)   // para extra
    {
        if (!this.popup.activeSelf)
        {
            this.popup.SetActive(true);
        }
        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }
        this.ingredientSpriteRenderer.sprite = null;
        // A negative zone uses the extra sprites of the current scenario, and any other value uses
        // that zone's scenario.
        this.extraSpriteRenderer.sprite = (zone < 0) ?
            GameControl.instance.actualScenario.extraSprites[extra] :
            GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().extraSprites[extra];
        shake.Reset();
        string localizationKey = string.Empty;
        // The ice cream case sets no key, just like any value that is not listed.
        switch (extra)
        {
            case (int)QuestController.Extra.Nugget:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.NuggetsExtra);
                break;
            case (int)QuestController.Extra.Ice_Cream:
                break;
            case (int)QuestController.Extra.Muffin:
                localizationKey = QuestController.GetLocalizationIndex(QuestController.Objective.MuffinExtra);
                break;
        }

        ingredientName.text = Localization.GetText(localizationKey, zone, false) + "!";
        ingredientName.text = FirstLetterToUpperCaseOrConvertNullToEmptyString(ingredientName.text);

        ConfetiController.instance.Play();
        MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
    }
    public void PreparePopupForShake(List<int> colors, bool sirup, bool cream, int extraInfo)   // para shake
    {
        if (!this.popup.activeSelf)
        {
            this.popup.SetActive(true);
        }
        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }
        this.ingredientSpriteRenderer.sprite = null;
        this.extraSpriteRenderer.sprite = null;
        shake.Reset();

        // Slots start at -1, so when colors has fewer than four entries the remaining layers are
        // passed as -1.
        int[] colorSlots = new int[] { -1, -1, -1, -1 };
        for (int i = 0; i < colors.Count; i++)
        {
            colorSlots[i] = colors[i];
        }

        shake.DoColor(colorSlots[0], colorSlots[1], colorSlots[2], colorSlots[3]);
        if (sirup)
        {
            shake.DoSirup(0);
        }
        if (cream)
        {
            shake.DoTopping(0);
        }

        // Only one title is shown, in this order of priority: syrup first, then cream, then the
        // flavor text. In the flavor text, "{0}" is replaced by the flavor named by extraInfo.
        if (sirup)
        {
            ingredientName.text = Localization.GetText("shake_extras", 1, false) + "!";
        }
        else if (cream)
        {
            ingredientName.text = Localization.GetText("shake_extras", 0, false) + "!";
        }
        else
        {
            ingredientName.text = Localization.GetText("ingredient_popup", 0, false).Replace("{0}", Localization.GetText("shake_flavors", extraInfo, false)) + "!";
        }

        ingredientName.text = FirstLetterToUpperCaseOrConvertNullToEmptyString(ingredientName.text);

        ConfetiController.instance.Play();
        MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
    }
    /// <summary>
    /// Returns an empty string for null or empty input. Otherwise it uppercases only the first
    /// character and leaves the rest unchanged, so "egg!" becomes "Egg!".
    /// </summary>
    public string FirstLetterToUpperCaseOrConvertNullToEmptyString(string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Convert to char array.
        var chars = s.ToCharArray();
        // Upper case first char.
        chars[0] = char.ToUpper(chars[0]);
        // Return new string.
        return new string(chars);
    }
    public void Close()
    {
        Will_ToAndroid.ToAndroid(AdvertisingType.ShowNewAD, "");
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);

        if (this.popup.activeSelf)
        {
            this.popup.SetActive(false);
        }
        // The canvas is turned off even when the popup itself was already hidden.
        GameControl.instance.popupCanvas.SetActive(false);
        ClienchefsGameOverController.instance.ClosedPopup();
    }
}
