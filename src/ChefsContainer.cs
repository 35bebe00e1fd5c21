/*
 * Exposes GameControl's AllowItneraction as a method on this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChefsContainer : MonoBehaviour
{
    public void AllowInteraction()
    {
        GameControl.instance.AllowItneraction();
    }
}
