/*
 * Fits one camera to the screen by clamping its aspect and letterboxing or pillarboxing its
 * viewport. It rescales the reference height of every subscribed CanvasScaler by the same factor,
 * so the UI follows the viewport. CanvasFix components register through SubscribeCanvas into two
 * parallel static lists: the canvas and its original reference resolution. That original is always
 * the base for rescaling, so repeated changes never compound. Update watches the screen size and
 * runs OnAspectChanged, which recomputes the aspect, rewrites cam.rect and refits canvases and
 * safe-area anchors. Only the instance marked main sets the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This MonoBehaviour allows the system to compute
/// all cameras/canvasScalers.
/// The system handles only one camera, it's not compatible
/// with multiple cameras rendering at once
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController instance;
    public bool main = false;
    //vamos a tener en cuenta que la pantalla es vertical, si tienes 10 de altura y 20 de anchura,cuando enseña igual la anchura que la altura empiezas a no tener fondo
    public bool forceCameraSize = false;
    public Camera cam;
    public float cameraSize = 5f;
    public float cameraSize2 = 6f;
    /// <summary>
    /// Ratios are stored as width and height. Landscape reads x/y and portrait reads y/x, so the
    /// landscape range is 4/3 ≈ 1.33 to 19.5/9 ≈ 2.17 and the portrait range is 9/19.5 ≈ 0.46 to
    /// 0.75, with the 16:9 limit at 0.5625.
    /// </summary>
    Vector2 landscapeMinAspectRatio = new Vector2(4, 3); //16:9 = 1.778. 4:3=1.33
    Vector2 landscapeMaxAspectRatio = new Vector2(19.5f, 9); //16:9 = 1.778. 4:3=1.33
    Vector2 portraitMinAspectRatio = new Vector2(19.5f, 9); //16:9 = 1.778. 4:3=1.33
    Vector2 portraitLimitMinAspectRatio = new Vector2(16, 9); //16:9 = 1.778. 4:3=1.33
    Vector2 portraitMaxAspectRatio = new Vector2(4, 3); //16:9 = 1.778. 4:3=1.33
    float camAspect = 1;
    /// <summary>
    /// Index i of canvases always pairs with index i of canvasesRect, so every add and every
    /// removal must touch both lists.
    /// </summary>
    public static List<CanvasFix> m_canvases;
    public static List<CanvasFix> canvases { get { if (m_canvases == null) { m_canvases = new List<CanvasFix>(10); } return m_canvases; } }
    public static List<Vector2> m_canvasesRect;
    public static List<Vector2> canvasesRect { get { if (m_canvasesRect == null) { m_canvasesRect = new List<Vector2>(10); } return m_canvasesRect; } }

    public float aspect { get { return camAspect; } }

    int prevScreenWidth;
    int prevScreenHeight;
    int effectiveScreenWidth;
    int effectiveScreenHeight;

    public static bool hasSafeArea = false;

    float prevSize = 0;

    public bool splash = false;

    /// <summary>
    /// This is above 1 only for portrait screens narrower than 16:9, and it is shared by all
    /// canvases.
    /// </summary>
    static float heightMultiplier = 1;

    /// <summary>
    /// Goes from 0 at a 16:9 portrait to 1 at 19.5:9. It is only written when the portrait is
    /// narrower than 16:9, so otherwise it keeps its previous value.
    /// </summary>
    public static float afterLimitProportion = 0;
    public static bool afterLimitProportionDone = false;


    void Awake()
    {
        // A forced size blends the two camera sizes by afterLimitProportion; a 9:19.5 portrait
        // gives 1 and so cameraSize2.
        if (forceCameraSize)
        {
            float screenAspect = (float)Screen.width / Screen.height;
            ComputeCameraAspect(screenAspect);
            cam.orthographicSize = Mathf.Lerp(cameraSize, cameraSize2, afterLimitProportion);
        }
        if (main)
        {
            if (Camera.main != cam)
            {
                if (Camera.main != null)
                {
                    // Destroying Camera.main removes that Camera component, leaving this camera as
                    // the only main one.
                    Destroy(Camera.main);
                }
            }

            instance = this;
            // Walking backwards lets destroyed canvases be removed from both lists without
            // skipping entries.
            for (int i = canvases.Count - 1; i >= 0; i--)
            {
                if (canvases[i] != null)
                {
                    // The height comes from the stored original divided by the viewport's height
                    // fraction, so a viewport 0.867 high turns 1920 into about 2215.
                    canvases[i].canvasScaler.referenceResolution = new Vector2(canvases[i].canvasScaler.referenceResolution.x, heightMultiplier * canvasesRect[i].y / cam.rect.height);
                    FixSafeArea(canvases[i]);
                }
                else
                {
                    canvases.RemoveAt(i);
                    canvasesRect.RemoveAt(i);
                }
            }
        }

        hasSafeArea = HaveSafeArea();

        // Update is called directly because the stored screen size starts at 0 and so always
        // differs, which applies the first layout during Awake.
        Update();
    }

    public static void FixSafeArea(CanvasFix _canvas)
    {
        if (_canvas.safeContent != null)
        {
            Rect safeArea = Screen.safeArea;
            // Turns the safe area into normalized anchors with full width. With a canvas 2000
            // high, a safe-area y of 100 and a height of 1800, the anchors span 0.05 to 0.95
            // vertically.
            Vector2 anchorMin = new Vector2(0f, _canvas.canvas.pixelRect.height - (safeArea.size.y + safeArea.position.y));
            Vector2 anchorMax = new Vector2(_canvas.canvas.pixelRect.width, _canvas.canvas.pixelRect.height - safeArea.position.y);

            anchorMin.x /= _canvas.canvas.pixelRect.width;
            anchorMin.y /= _canvas.canvas.pixelRect.height;
            anchorMax.x /= _canvas.canvas.pixelRect.width;
            anchorMax.y /= _canvas.canvas.pixelRect.height;

            foreach (RectTransform rt in _canvas.safeContent)
            {
                if (rt != null)
                {
                    rt.anchorMin = anchorMin;
                    rt.anchorMax = anchorMax;
                }
            }
        }
    }

    /// <summary>
    /// Subscribes a Canvas to automatcias aspect-ratio adaptation
    /// </summary>
    public static void SubscribeCanvas(CanvasFix _canvas)
    {
        canvases.Add(_canvas);
        canvasesRect.Add(_canvas.canvasScaler.referenceResolution);
        // Without a main instance yet, Camera.main's rect is used and the safe area waits until
        // the main Awake, which then rescales again from the stored original.
        if (instance != null)
        {
            _canvas.canvasScaler.referenceResolution = new Vector2(_canvas.canvasScaler.referenceResolution.x, heightMultiplier * _canvas.canvasScaler.referenceResolution.y / instance.cam.rect.height);
            FixSafeArea(_canvas);
        }
        else
        {
            _canvas.canvasScaler.referenceResolution = new Vector2(_canvas.canvasScaler.referenceResolution.x, heightMultiplier * _canvas.canvasScaler.referenceResolution.y / Camera.main.rect.height);
        }
        _canvas.canvasScaler.enabled = true;
    }

    /// <summary>
    /// Unsubscribes a Canvas to automatcias aspect-ratio adaptation
    /// </summary>
    public static void UnsubscribeCanvas(CanvasFix _canvas)
    {
        if (canvases.Contains(_canvas))
        {
            // The index is read before removal so that the paired rect can be removed at the same
            // position.
            int _index = canvases.IndexOf(_canvas);
            canvases.Remove(_canvas);
            canvasesRect.RemoveAt(_index);
        }
    }

    void Update()
    {
        if (prevScreenWidth != Screen.width || prevScreenHeight != Screen.height)
        {
            prevScreenWidth = Screen.width;
            prevScreenHeight = Screen.height;

            // A zero width or height is skipped so that the aspect division never divides by zero.
            if (prevScreenWidth > 0 && prevScreenHeight > 0) OnAspectChanged();
        }

        if (prevSize != Camera.main.orthographicSize)
        {
            prevSize = Camera.main.orthographicSize;

        }
    }

    void OnAspectChanged()
    {
        float screenAspect = (float)prevScreenWidth / prevScreenHeight;


        ComputeCameraAspect(screenAspect);

        // A screen wider than the clamped aspect gets side bars, and a narrower one gets top and
        // bottom bars.
        bool higherThanNeeded = (screenAspect > camAspect);

        Rect _camRect = cam.rect;
        // Landscape 2.4 clamped to 2.1667 gives 0.903, so the width is 0.903 with x at 0.048; a
        // portrait of 0.4 clamped to 0.4615 gives a height of 0.867 with y at 0.067.
        float _camPortion = !higherThanNeeded ? screenAspect / camAspect : camAspect / screenAspect;

        _camRect.width = !higherThanNeeded ? 1 : _camPortion;
        _camRect.height = !higherThanNeeded ? _camPortion : 1;
        _camRect.x = !higherThanNeeded ? 0 : (1f - _camPortion) * 0.5f;
        _camRect.y = !higherThanNeeded ? (1f - _camPortion) * 0.5f : 0;


        // The viewport's size in pixels, from the fractions times the screen size.
        effectiveScreenWidth = (int)(_camRect.width * prevScreenWidth);
        effectiveScreenHeight = (int)(_camRect.height * prevScreenHeight);
        cam.rect = _camRect;

        for (int i = canvases.Count - 1; i >= 0; i--)
        {
            if (canvases[i] != null)
            {
                canvases[i].canvasScaler.referenceResolution = new Vector2(canvases[i].canvasScaler.referenceResolution.x, heightMultiplier * canvasesRect[i].y / cam.rect.height);
                FixSafeArea(canvases[i]);
            }
            else
            {
                canvases.RemoveAt(i);
                canvasesRect.RemoveAt(i);
            }
        }
    }

    void ComputeCameraAspect(float screenAspect)
    {
        // A square screen of exactly 1 falls into the portrait branch.
        bool isLandscape = screenAspect > 1f;
        heightMultiplier = 1f;

        if (isLandscape)
        {
            float minAspect = landscapeMinAspectRatio.x / landscapeMinAspectRatio.y;
            float maxAspect = landscapeMaxAspectRatio.x / landscapeMaxAspectRatio.y;
            camAspect = Mathf.Clamp(screenAspect, minAspect, maxAspect);
        }
        else
        {
            float minAspect = portraitMinAspectRatio.y / portraitMinAspectRatio.x;
            float maxAspect = portraitMaxAspectRatio.y / portraitMaxAspectRatio.x;
            float minLimitAspect = portraitLimitMinAspectRatio.y / portraitLimitMinAspectRatio.x;
            camAspect = Mathf.Clamp(screenAspect, minAspect, maxAspect);
            // Below 16:9, the height is stretched by 0.5625 ÷ camAspect: camAspect 0.4615 gives
            // 1.219, and its proportion to the limit is 1.
            if(camAspect < portraitLimitMinAspectRatio.y / portraitLimitMinAspectRatio.x)
            {
                heightMultiplier = (portraitLimitMinAspectRatio.y / camAspect) / portraitLimitMinAspectRatio.x;
                afterLimitProportion = Mathf.InverseLerp(minLimitAspect, minAspect, camAspect);
                afterLimitProportionDone = true;
            }
        }
    }

    /// <summary>
    /// Only the Portrait and LandscapeLeft orientations are checked; every other orientation
    /// reports no safe area.
    /// </summary>
    public static bool HaveSafeArea()
    {
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            return Screen.height != Screen.safeArea.height;
        }
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            return Screen.width != Screen.safeArea.width;
        }
        else
        {
            return false;
        }
    }
}
