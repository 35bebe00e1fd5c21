/*
 * Registers its canvas with CameraController so that the scaler height and the safe-area anchors
 * follow the camera viewport. CheckInit runs from whichever of Awake, OnEnable or Start comes
 * first, and the done flag makes it subscribe once. The world camera is set before subscribing.
 * Only OnDestroy unsubscribes; disabling the component keeps it registered.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component allows automatic aspect-ratio adaptation.
/// </summary>
public class CanvasFix : MonoBehaviour
{
    public Canvas canvas;
    public Camera camer;
    public CanvasScaler canvasScaler;

    public RectTransform[] safeContent;

    bool done = false;

    /// <summary>
    /// Reset runs in the editor and fills in the references only while the scaler is unset.
    /// </summary>
    void Reset()
    {
        if (canvasScaler == null)
        {
            canvas = GetComponent<Canvas>();
            canvasScaler = GetComponent<CanvasScaler>();
        }
    }

    void CheckInit()
    {
        if (!done)
        {
            canvas.worldCamera = camer == null ?Camera.main : camer;
            CameraController.SubscribeCanvas(this);
            done = true;
        }
    }
    void CheckFinish()
    {
        if (done)
        {
            CameraController.UnsubscribeCanvas(this);
            done = false;
        }
    }
    void OnEnable()
    {
        CheckInit();
    }

    void Awake()
    {
        CheckInit();
    }

    void Start()
    {
        CheckInit();
    }

    void OnDestroy()
    {
        CheckFinish();
    }
}
