/*
 * Slides a curtain from a start position to an end position over endAnimTime, following a curve,
 * and can also snap it open or closed without animating.
 */
using UnityEngine;

public class IngameCurtainController : MonoBehaviour {

    public AnimationCurve startCurve;
    public float endAnimTime;
    public static Curtain instance;
    public Transform startPos;
    public Transform endPos;
    public Transform curtain;
    /// <summary>
    /// A value of 100 marks the curtain as idle. The animation only runs while the timer is at or
    /// below endAnimTime.
    /// </summary>
    private float endAnimTimer = 100;
    private void Update()
    {
        if (endAnimTimer <= endAnimTime)
        {
            // The unclamped lerp lets the curve overshoot the end position, and the position is
            // forced to the exact end once the time runs out.
            curtain.localPosition = Vector3.LerpUnclamped(startPos.localPosition, endPos.localPosition, startCurve.Evaluate(endAnimTimer / endAnimTime));
            endAnimTimer += Time.deltaTime;
            if (endAnimTimer > endAnimTime) curtain.localPosition = endPos.localPosition;
        }
    }
    public void StartAnim()
    {
        endAnimTimer = 0;
    }
    public void SetClosed()
    {
		curtain.localPosition = startPos.localPosition;
        endAnimTimer = 100;
    }
    public void SetOpen()
    {
		curtain.localPosition = endPos.localPosition;
        endAnimTimer = 100;
    }
} 
