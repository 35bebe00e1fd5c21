/*
 * Builds a share picture. It spawns a chef character under catContainer, tints the background and
 * the pattern sprites with one random palette, shows the root object, and asks HShare to prepare
 * the share with Callback. Callback hides the root and then runs the action the caller passed in.
 * PrepareForSkin picks the chef assigned to the current scenario, while PrepareForChef uses the
 * given prefab index. Only the most recent callback is kept, so a second prepare call before
 * Callback replaces the first caller's action.
 */
using System;
using UnityEngine;

public class AlternateShare : MonoBehaviour
{
    public static AlternateShare instance;

    public GameObject all;

    public Color[] backgroundColors;
    public Color[] paternColors;
    public Transform catContainer;
    public SpriteRenderer[] paternCats;
    public SpriteRenderer background;

    ChefController chef;

    System.Action callbackFunction;

    void Awake()
    {
        instance = this;
    }
    public void PrepareForSkin(int skinIndex,System.Action _callback,bool mainMenu) //mainMenu == false indicates that is the client bought scene share
    {
        callbackFunction = _callback;
        // Any chef from an earlier share is destroyed first, so only one is ever shown; the null
        // check below then always passes.
        if(chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }
        if(chef == null)
        {
            chef = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(GeneralStats.actualScenario.content)]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PlayerFront");
            // After reparenting, the local transform is reset so the chef sits at the container
            // origin whatever the prefab's own transform was.
            chef.gameObject.transform.SetParent(catContainer.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
            chef.transform.localRotation = Quaternion.identity;
        }

        // The integer Range excludes its upper bound, so any palette index is valid; paternColors
        // must be at least as long as backgroundColors.
        var paletteIndex= UnityEngine.Random.Range(0, backgroundColors.Length);
        background.color = backgroundColors[paletteIndex];
        for (int i = 0; i < paternCats.Length; i++) paternCats[i].color = paternColors[paletteIndex];
        all.SetActive(true);
        // The main-menu flag decides which HShare preparation runs; both report back through
        // Callback.
        if(mainMenu)
            HShare.instance.PrepareMainShare(Callback);
        else
            HShare.instance.PrepareSkinShare(Callback);
    }

    public void PrepareForChef(int chefIndex, System.Action _callback)
    {
        callbackFunction = _callback;
        if (chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }
        if(chef == null)
        {
            chef = Instantiate(GameControl.instance.characterPrefs[chefIndex]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PlayerFront");
            chef.gameObject.transform.SetParent(catContainer.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
            chef.transform.localRotation = Quaternion.identity;
        }

        var paletteIndex = UnityEngine.Random.Range(0, backgroundColors.Length);
        background.color = backgroundColors[paletteIndex];
        for (int i = 0; i < paternCats.Length; i++) paternCats[i].color = paternColors[paletteIndex];
        all.SetActive(true);

        HShare.instance.PrepareChefShare(Callback);
    }

    public void Callback()
    {
        all.SetActive(false);
        if (callbackFunction != null) callbackFunction();
    }
}
