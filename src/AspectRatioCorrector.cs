using UnityEngine;
using UnityEngine.UI;

public class AspectRatioCorrector : MonoBehaviour
{
    public Camera cam;
    public float referenceSize; // Tamaño del tablero de referencia
    public float inflexSize;
    public int startingWidth; // Anchura del tablero de referencias
    public int startingLength; // Longitud del tablero de referencias
    public int inflexWidth;
    public int inflexLength;

    public CanvasScaler canvasScaler;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float currentScreen = (float) Screen.width / (float) Screen.height;
        float starting = (float)startingWidth / (float)startingLength;
        float inflex = (float)inflexWidth / (float)inflexLength;

        Mathf.Clamp(currentScreen, starting, inflex);

        // 0 at the starting aspect, 1 at the inflex aspect. With starting 0.5, inflex 0.75 and a
        // 0.625 screen it is 0.5, giving the midpoint size. Lerp clamps to the two sizes. inflex
        // must differ from starting.
        float evaluateValue = (currentScreen - starting) / (inflex - starting);
        float newCameraSize = Mathf.Lerp(referenceSize, inflexSize, evaluateValue);

        // Camera and scaler change only when the size differs. At exactly the inflex aspect the
        // match value is left as it was.
        if (cam.orthographicSize != newCameraSize)
        {
            if (currentScreen > inflex)
            {
                canvasScaler.matchWidthOrHeight = 1;
            }
            else if (currentScreen < inflex)
            {
                canvasScaler.matchWidthOrHeight = 0;
            }
            cam.orthographicSize = newCameraSize;
        }
    }
}
