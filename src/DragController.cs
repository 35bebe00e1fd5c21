/*
 * Pages horizontally between four panels held in a content RectTransform. During a drag, the
 * content follows the pointer's horizontal movement, converted to local units and clamped. Each
 * drag event also records whether the gesture so far counts as a swipe, meaning quick and mostly
 * horizontal. On drag end, a swipe moves GameControl.activePanel by one step, otherwise the
 * nearest panel is chosen, and iTween then eases the content to that panel. The static
 * blockInteraction flag makes all three drag handlers return early.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class DragController : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    // Settings
    public float swipeTime = 0.5f;
    /// <summary>
    /// The minimum horizontal distance from the drag start, in screen pixels, for a gesture to
    /// count as a swipe.
    /// </summary>
    public int swipeVelocityThreshold = 50;

    // Panels' references
    public RectTransform content;
    public RectTransform[] panels;

    // Drag data
    private Vector2 dragStartPos;
    private float startTime;

    // Swipe validation
    private bool isSwipe;
    private Vector2 velocity;

    public static bool blockInteraction = false;

    private bool firstFrame = true;

    private void Start()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

        if (blockInteraction)
        {
            return;
        }

        // Stops any running snap tween so it does not keep moving the content while the finger
        // drags.
        iTween.Stop(gameObject);

        dragStartPos = eventData.position;
        startTime = Time.time;

        firstFrame = true;
    }
    public void OnDrag(PointerEventData eventData)
    {

        if (blockInteraction)
        {
            return;
        }

        DragContent(eventData);
        isSwipe = SwipeValidator(eventData.position);
    }

    private void DragContent(PointerEventData eventData)
    {
        // The delta and Vector2.zero both go through ScreenToWorldPoint and are subtracted, giving
        // the movement as a world offset. MultiplyVector maps that offset into local space without
        // translation, and only its x is added.
        SetPosition(content.localPosition.x + transform.worldToLocalMatrix.MultiplyVector(Camera.main.ScreenToWorldPoint(eventData.delta) - Camera.main.ScreenToWorldPoint(Vector2.zero)).x);
    }

    private bool SwipeValidator(Vector2 currentPosition)
    {
        // This is the displacement from the drag start, not a per-frame speed.
        velocity = currentPosition - dragStartPos;
        var durationValidation = Time.time - startTime < swipeTime;
        var absVelocity = new Vector2(Mathf.Abs(velocity.x), Mathf.Abs(velocity.y));
        // With a threshold of 50, moving 120 px left and 30 px up within swipeTime counts as a
        // swipe, while 40 px left does not.
        var velocityValidation = absVelocity.x > absVelocity.y && absVelocity.x > swipeVelocityThreshold;
        return durationValidation && velocityValidation;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

        if (blockInteraction)
        {
            return;
        }

        // Only left-button drags on an active object change the panel.
        if (eventData.button != PointerEventData.InputButton.Left || !gameObject.activeSelf)
        {
            return;
        }

        firstFrame = true;

        ScreenChangeValidate();
        GoToScreen(GameControl.activePanel);
    }

    int lastPanel = 0;

    private void GoToScreen(int panel)
    {
        try
        {
            iTween.Stop(gameObject);

            if (lastPanel != panel)
            {
                // The sound plays only when the target differs from the panel last snapped to.
                MelvovexAudio.WEvent("swipe", 0, 1f, 1.0f);
            }


            // activePanel runs from -1 to 2 while the panels array starts at 0, so the panel index
            // is offset by one.
            var targetPosition = -panels[panel + 1].localPosition.x;

            lastPanel = panel;

            TweenPanelsContainer(content.localPosition.x, targetPosition);

        }
        catch
        {

        }
    }

    private void TweenPanelsContainer(float from, float to)
    {
        // Runs a 0.3 s easeOutExpo tween, and every update passes through SetPosition, so the
        // clamp still applies.
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "easeType", iTween.EaseType.easeOutExpo, "time", 0.3f, "onupdate", new Action<float>((x) => { SetPosition(x); })));
    }

    private void ScreenChangeValidate()
    {
        if (isSwipe)
        {
            var isLeftSwipe = velocity.x < 0;

            var incOrDec = 1;


            // A swipe with negative x raises the index by one. The bounds check below drops any
            // step that would leave the -1 to 2 range.
            var newIndex = isLeftSwipe ? GameControl.activePanel + incOrDec : GameControl.activePanel - incOrDec;

            // Keeps activePanel within -1 to 2.
            if (newIndex >= -1 && newIndex <= 2)
            {
                GameControl.activePanel = newIndex;

                GameControl.instance.RefreshNotified();
            }
        }
        else
        {
            // Starts with no panel and the largest possible distance, so the first panel always
            // wins the initial comparison.
            var nearestPanel = -1;
            var minDist = float.MaxValue;

            // The nearest of the four panels gives activePanel -1 to 2.
            var panelDistances = new[] {
            Vector2.Distance(-content.localPosition, panels[0].localPosition),//cuz is the first panel
            Vector2.Distance(-content.localPosition, panels[1].localPosition),
            Vector2.Distance(-content.localPosition, panels[2].localPosition),
            Vector2.Distance(-content.localPosition, panels[3].localPosition),//cuz is the last panel
           };

            for (var i = 0; i < panelDistances.Length; i++)
            {
                if (minDist > panelDistances[i])
                {
                    // Subtracting 1 converts array index 0..3 to activePanel -1..2, so a closest
                    // panels[2] gives 1. The strict comparison keeps the earlier panel on a tie.
                    nearestPanel = i - 1;

                    minDist = panelDistances[i];
                }
            }

            GameControl.activePanel = nearestPanel;

            GameControl.instance.RefreshNotified();
        }
    }

    private void SetPosition(float xPosition)
    {
        // Keeps content between the positions that show panels 3 and 0.
        var newXPosition = Mathf.Clamp(xPosition, -panels[3].localPosition.x, -panels[0].localPosition.x);
        // Only x changes, and y is preserved.
        content.localPosition = new Vector2(newXPosition, content.localPosition.y);
    }
}
