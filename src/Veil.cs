/*
 * Shows a veil image until DisableVeil is called, or for a countdown that Update runs down before
 * hiding the veil.
 */
using UnityEngine;
using UnityEngine.UI;

public class Veil : MonoBehaviour
{
    public static Veil instance;

    public Image veilImage;

    bool activeTimer;

    float timer;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (activeTimer)
        {
            timer -= Time.deltaTime;

            // Strictly below zero, so a zero-second timer hides the veil on the first frame with
            // positive delta time.
            if(timer < 0)
            {
                veilImage.enabled = false;
                activeTimer = false;
            }
        }
    }

    public void ActiveVeilWithTimer(float seconds)
    {
        veilImage.enabled = true;

        activeTimer = true;
        // A new call restarts the countdown.
        timer = seconds; 
    }

    public void DisableVeil()
    {
        veilImage.enabled = false;
        activeTimer = false;
    }

}
