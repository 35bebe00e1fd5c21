/*
 * Drives one chef slot in a restaurant's chef list. Each slot registers itself in a shared static
 * array by its index, and RefreshAll redraws every slot for a scenario. Clicking equips an
 * unlocked chef or opens the chef popup for a locked one, then redraws all slots. A slot's chef is
 * found as the scenario times chefsPerRestaurant plus the slot's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChefsUI : MonoBehaviour
{
    public static ChefsUI[] instances = null;

    public int index;
    public Text tname;
    public Text qty;
    public Transform characterParent;
    GameObject chef;
    public Image background;
    public Sprite normalBackground;
    public Sprite lockedBackground;
    public Sprite selectedBackground;
    public SpriteRenderer lockIcon;
    public Image heartIcon;
    public Image selectedIcon;
    public GameObject selectButton;
    public Image notified;

    /// <summary>
    /// The first Awake sizes the shared array. index must lie in 0..chefsPerRestaurant-1, and
    /// RefreshAll expects every slot to have registered.
    /// </summary>
    void Awake()
    {
        if (instances == null)
            instances = new ChefsUI[GeneralStats.chefsPerRestaurant];

        instances[index] = this;
    }

    int lastScenarioLoaded = -1;

    public static void RefreshAll(int _scenario)
    {
        foreach (ChefsUI ui in instances)
            ui.Refresh(_scenario);
    }

    public void Click()
    {
        if (!MainMenuController.instance.ReadyBottomPanel())
            return;

        MelvovexAudio.WEvent("button");

        // With 3 chefs per restaurant, scenario 2 and slot 1 give chef 7.
        int chefIndex = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + index;

        if (GeneralStats.chefs[chefIndex].Unlocked())
        {
            // Clears the new flag, stores this slot as the equipped one for the character selected
            // in the menu, then tells the menu that the character changed.
            GeneralStats.chefs[chefIndex].SetNew(false);
            GeneralStats.chefsEquipped.prefs[MainMenuController.instance.ActualSelectedChef().index].SetValue(index, false);
            MainMenuController.instance.ChangedChef(MainMenuController.instance.ActualSelectedChef().index);
        }
        else
        {
            GameControl.instance.chefPopup.PrepareForChef(GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + index);
        }
        RefreshAll(GeneralStats.actualScenario.content);
    }

    public void Refresh(int _scenario)
    {
        int id = _scenario * GeneralStats.chefsPerRestaurant + index;

        if (_scenario != lastScenarioLoaded)
        {
            // Replaces any previous figure; Destroy takes effect at the end of the frame.
            if (chef != null)
                Destroy(chef);

            tname.text = GeneralStats.chefs[id].Name();
            qty.text = GeneralStats.chefs[id].Progress().ToString() + "/" + GeneralStats.chefs[id].MaxProgress().ToString();

            chef = Instantiate<GameObject>(GameControl.instance.characterPrefs[id]);
            chef.transform.parent = characterParent;

            chef.transform.localScale = Vector3.one;
            chef.transform.localPosition = Vector3.zero;
            
            ChefController chefController = chef.GetComponent<ChefController>();
            // Puts the figure on the interface sorting layer with a resting, untinted face.
            chefController.SetLayerSoft("InGameInterfaceSpriteRenderers");
            chefController.ResetExpression();
            chefController.SetLocked(false);
        }

        Chef chefPref = GeneralStats.chefs[id];

        // Three looks follow: selected, when this slot is the equipped one for GameControl's
        // current chef; unlocked, with a select button and a badge when NewChef() is true; and
        // locked, showing the lock, progress and heart.
        if (chefPref.Unlocked())
        {
            if (GeneralStats.chefsEquipped.prefs[GameControl.instance.chef.index].content == index)
            {
                background.sprite = selectedBackground;
                lockIcon.enabled = false;
                qty.enabled = false;
                heartIcon.enabled = false;

                if (selectButton.activeSelf)
                    selectButton.SetActive(false);

                selectedIcon.enabled = true;

                notified.enabled = false;
            }
            else
            {
                background.sprite = normalBackground;
                lockIcon.enabled = false;
                qty.enabled = false;
                heartIcon.enabled = false;

                if (!selectButton.activeSelf)
                    selectButton.SetActive(true);

                selectedIcon.enabled = false;

                notified.enabled = chefPref.NewChef();
            }
        }
        else
        {
            background.sprite = lockedBackground;
            lockIcon.enabled = true;
            qty.enabled = true;
            heartIcon.enabled = true;

            if (selectButton.activeSelf)
                selectButton.SetActive(false);

            selectedIcon.enabled = false;

            notified.enabled = false;
        }
    }
}
