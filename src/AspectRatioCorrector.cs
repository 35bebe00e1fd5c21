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
        float screenAspect = (float) Screen.width / Screen.height;
        float startingAspect = (float)startingWidth / startingLength;
        float inflexAspect = (float)inflexWidth / inflexLength;

        Mathf.Clamp(screenAspect, startingAspect, inflexAspect);

        // 0 at the starting aspect, 1 at the inflex aspect. With startingAspect 0.5, inflexAspect 0.75 and a
        // 0.625 screen it is 0.5, giving the midpoint size. Lerp clamps to the two sizes. inflexAspect
        // must differ from startingAspect.
        float evaluateValue = (screenAspect - startingAspect) / (inflexAspect - startingAspect);
        float newCameraSize = Mathf.Lerp(referenceSize, inflexSize, evaluateValue);

        // Camera and scaler change only when the size differs. At exactly the inflex aspect the
        // match value is left as it was.
        if (cam.orthographicSize != newCameraSize)
        {
            if (screenAspect > inflexAspect)
            {
                canvasScaler.matchWidthOrHeight = 1;
            }
            else if (screenAspect < inflexAspect)
            {
                canvasScaler.matchWidthOrHeight = 0;
            }
            cam.orthographicSize = newCameraSize;
        }
    }
}
