/*
 * Exposes inspector-set curve and speed values for angry hand animations through a static
 * instance.
 */
using UnityEngine;

public class AnimationsController : MonoBehaviour
{
    public static AnimationsController instance;

    public AnimationCurve angryHands;
    public float angryHandsScaler;
    public float angryHandsTimeScaler;
    public float veryAngryHandsTimeScaler;

    void Awake()
    {
        instance = this;
    }
}
