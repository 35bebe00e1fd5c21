/*
 * Shows one mission's icon inside a panel. The icon can be a burger ingredient, a shake built from
 * up to four colours with optional sirup and cream, an extra sprite, a plain UI sprite or a chef.
 * Each Prepare method first clears what the others may have left (the spawned ingredient or chef,
 * the aux icon, the extra sprite and the shake), so only one kind of icon shows at a time.
 * ClearIcon performs the same clearing without showing anything new.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionPanel : MonoBehaviour
{
    public Image progressionBar;
    public GameObject progressionBarObject;

    public Text description;
    public Text progressionText;
    public Text prizeText;

    public CanvasGroup claimButton;

    public Transform ingredientTransform;
    public Transform chefTransform;
    public SpriteRenderer extraSpriteRenderer;
    public Shake shake;
    public Image auxIcon;
    public Image background;
    public Image checkIcon;
    public Image notifIcon;

    /// <summary>
    /// The spawned ingredient or chef currently shown; every Prepare method and ClearIcon destroys
    /// it before showing something else.
    /// </summary>
    [HideInInspector]
    public Ingredient ingredient;
    [HideInInspector]
    public ChefController chef;

    /// <summary>
    /// A negative zone takes the prefab from the active scenario; otherwise it comes from
    /// scenarios[zone].
    /// </summary>
    public void PrepareForIngredient(int index, int zone)
    {
        if (chef != null)
            Destroy(chef.gameObject);
        if (ingredient != null)
            Destroy(ingredient.gameObject);
        auxIcon.enabled = false;
        ingredient = Instantiate(zone < 0 ? GameControl.instance.actualScenario.burguerIngredientPrefabs[index] : GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().burguerIngredientPrefabs[index], ingredientTransform).GetComponent<Ingredient>();
        // Draws the ingredient on the interface sorting layer and resets its transform so it sits
        // at the holder's origin.
        ingredient.spriteRenterer.sortingLayerName = "InGameInterface";
        ingredient.spriteRenterer.sortingOrder = 1;
        ingredient.transform.localPosition = Vector3.zero;
        ingredient.transform.localRotation = Quaternion.identity;
        ingredient.transform.localScale = Vector3.one;
        extraSpriteRenderer.sprite = null;
        shake.Reset();
    }

    public void PrepareForShake(List<int> colors, bool sirup, bool cream)
    {
        if (chef != null)
            Destroy(chef.gameObject);
        if (ingredient != null)
            Destroy(ingredient.gameObject);
        auxIcon.enabled = false;
        extraSpriteRenderer.sprite = null;
        shake.Reset();

        // Slots beyond the given colours stay -1, and more than four colours would overflow this
        // array.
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
    }


    public void PrepareForExtra(int index, int zone)
    {
        if (chef != null)
            Destroy(chef.gameObject);
        if (ingredient != null)
            Destroy(ingredient.gameObject);
        auxIcon.enabled = false;
        extraSpriteRenderer.sprite = zone < 0 ? GameControl.instance.actualScenario.extraSprites[index] : GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().extraSprites[index];
        shake.Reset();
    }

    public void PrepareForAux(Sprite aux)
    {
        auxIcon.enabled = true;
        auxIcon.sprite = aux;

        if (ingredient != null)
            Destroy(ingredient.gameObject);
        shake.Reset();
        extraSpriteRenderer.sprite = null;

        if (chef != null)
            Destroy(chef.gameObject);


    }
    /// <summary>
    /// Spawns the chef prefab that GeneralStats maps to restaurant index, puts it on the interface
    /// sprite layer with a neutral local transform and turns its fire off.
    /// </summary>
    public void PrepareForRestaurant(int index)
    {
        auxIcon.enabled = false;

        if (ingredient != null)
            Destroy(ingredient.gameObject);
        shake.Reset();
        extraSpriteRenderer.sprite = null;

        if (chef != null)
            Destroy(chef.gameObject);

        chef = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(index)], chefTransform).GetComponent<ChefController>();

        chef.SetLayer("InGameInterfaceSpriteRenderers");
        chef.transform.localPosition = Vector3.zero;
        chef.transform.localRotation = Quaternion.identity;
        chef.transform.localScale = Vector3.one;
        chef.ActivateFire(false);
    }

    /// <summary>
    /// Leaves the panel with no icon of any kind.
    /// </summary>
    public void ClearIcon()
    {
        auxIcon.enabled = false;

        if (ingredient != null)
            Destroy(ingredient.gameObject);
        shake.Reset();
        extraSpriteRenderer.sprite = null;

        if (chef != null)
            Destroy(chef.gameObject);
    }
}
