/*
 * Runs a three-phase curtain transition from Update, keyed on step. Launch sets step to 0, and
 * StartPhase counts down two seconds. It then places the curtain at the origin, makes every sprite
 * opaque, calls the middle action once and shows the text. MiddlePhase waits until at least
 * minMiddleTime has passed and the static finished flag is true. EndPhase then raises the curtain
 * along endCurve and destroys it together with the loading canvas. The static instance and
 * finished fields are what other scripts share with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Curtain : MonoBehaviour
{

    const float startTime = 2.0f;
    const float minMiddleTime = 2f;
    const float endTime = 1.0f;

    float time;

    /// <summary>
    /// -1 matches no case in Update, so nothing runs until Launch sets step to 0.
    /// </summary>
    int step = -1;

    /// <summary>
    /// Static so that other code can report when it is done. Launch resets it to false, and
    /// MiddlePhase never advances while it stays false.
    /// </summary>
    public static bool finished = false;

    public AnimationCurve startCurve;
    public AnimationCurve endCurve;

    public float startAnimTime;
    public float endAnimTime;
    float startAnimTimer = -1.5f;

    public static Curtain instance;

    public Text tex;
    public Canvas loadingCanvas;

    public SpriteRenderer[] spriteRenderers;

    System.Action middleAction;

    public void Launch(System.Action _middleAction)
    {
        instance = this;

        step = 0;
        time = startTime;
        finished = false;
        middleAction = _middleAction;
    }

    void Update()
    {


        switch (step)
        {
            case 0:
                StartPhase();
                break;
            case 1:
                MiddlePhase();
                break;
            case 2:
                EndPhase();
                break;
        }
    }

    void StartPhase()
    {

        time -= Time.deltaTime;

        startAnimTimer += Time.deltaTime;

        // When the countdown passes zero, the curtain is already in place and fully opaque by the
        // time middleAction runs.
        if (time < 0)
        {
            transform.position = new Vector3(0, 0, 0);
            step++;
            // Reset to 0 because MiddlePhase counts time upward from here.
            time = 0;
            foreach (SpriteRenderer spr in spriteRenderers)
                spr.color = new Color(1, 1, 1, 1);

            if (middleAction != null)
                middleAction();

            tex.color = new Color(1, 1, 1, 0.7f);
        }
    }

    private float endAnimTimer;

    void MiddlePhase()
    {
        time += Time.deltaTime;

        // Both conditions are required. For example, if finished is set after 0.5 s, the curtain
        // still waits until time passes 2 s.
        if (time > minMiddleTime && finished)
        {

            step++;
            // Sets EndPhase's countdown to outlast the slide by 0.1 s. For example, endAnimTime 1
            // gives time 1.1.
            time = endAnimTime + 0.1f;
            tex.color = new Color(1, 1, 1, 0f);
            if (GeneralStats.ordersCompleted.content <= 0)
            {
                
				GameControl.instance.FirstTime();
				
            }
        }




        if (time < 0)
        {
            step++;
            time = startTime;
            time = endAnimTime + 0.1f;
            tex.color = new Color(1, 1, 1, 0f);
        }
    }

    void EndPhase()
    {
        time -= Time.deltaTime;


        // endAnimTimer / endAnimTime gives normalised progress, and the curve value lerps y from 0
        // to 10.32. A curve value of 0.5 gives y 5.16.
        transform.position = new Vector3(0, Mathf.Lerp(0, 10.32f, endCurve.Evaluate(endAnimTimer / endAnimTime)), 0);

        endAnimTimer += Time.deltaTime;

        // Once progress passes 1, StartAnim is called on every remaining frame until the countdown
        // below destroys the object.
        if (endAnimTimer / endAnimTime > 1)
        {

			GameControl.instance.StartAnim();
        }


        if (time < 0)
        {
            transform.position = new Vector3(0, 10.32f, 0);
            Destroy(gameObject);

            Destroy(loadingCanvas.gameObject);
        }
    }


}
