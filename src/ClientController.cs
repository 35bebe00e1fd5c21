/*
 * Moves a client character along the line from an initial point to an end point and animates its
 * arms and eyes by mood. A tween drives one parameter t, and SetPosition maps t onto the line and
 * swaps the arms' sorting layer once the tween overshoots. Show and Hide start the slide in and
 * out. Update wobbles the arms while the client is angry and eases them back before StartNormal
 * restores the rest pose.
 */
using UnityEngine;

public class ClientController : MonoBehaviour
{
    public ChefController character;
    /// <summary>
    /// Last position parameter, where 0 is the initial point and 1 is the end point. Each new tween
    /// starts from it, so an interrupted slide continues from where the client is.
    /// </summary>
    float actualT = 0;
    public enum ClientState { Normal, Angry, VeryAngry, ToNormal }
    public ClientState state;
    bool visible;
    private Vector2 endPos, initialPos;
    Vector3 armPos0, armPos1;
    bool side;

    /// <summary>
    /// The oncomplete value is a method name on this object; Null is the empty target used when no
    /// follow-up is wanted.
    /// </summary>
    void TweenPosition(float to, iTween.EaseType easeType, string onEnd = null)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash
        (
        "from", actualT,
        "to", to,
        "easeType", easeType,
        "time", 0.4f,
        "onupdate", new System.Action<float>(x => SetPosition(x)),
        "oncomplete", onEnd == null ? "Null" : onEnd
        ));
    }

    public void Null()
    {
    }

    /// <summary>
    /// Slides out, then the TweenIn named as the callback slides the client back in.
    /// </summary>
    public void TweenOutIn()
    {
        TweenPosition(0, iTween.EaseType.easeInBack, "TweenIn");
    }

    public void TweenIn()
    {
        TweenPosition(1, iTween.EaseType.easeOutBack);
    }
    public void TweenOut()
    {
        TweenPosition(0, iTween.EaseType.easeInBack);
    }

    private void Awake()
    {
        character.ResetExpression();
        character.SetLayerSoft("Client");
        // Rest positions of the arms, captured once. The wobble adds offsets to them and
        // StartNormal restores them.
        armPos0 = character.armsRend[0].transform.localPosition;
        armPos1 = character.armsRend[1].transform.localPosition;
        character.lockRenderer.enabled = false;
        character.notification.enabled = false;
    }

    public void SetEndAndInitial(Vector2 _initial, Vector2 _end)
    {
        endPos = _end;
        initialPos = _initial;
    }

    public void Show()
    {
        // Stops any running tween, then slides in after a 0.3 second delay.
        iTween.Stop(this.gameObject);
        Invoke("TweenIn", 0.3f);
        visible = true;
    }

    public void Hide()
    {
        if (visible)
        {
            // A TweenIn still waiting from Show would slide the hidden client back in.
            CancelInvoke("TweenIn");
            iTween.Stop(this.gameObject);
            TweenOut();
            visible = false;
        }
    }

    public void SetPosition(float t)
    {
        actualT = t;
        // Back easing pushes t past 1. Beyond 1.05 the arms move to the Default sorting layer
        // while visible and to Client while hidden, checking only the first arm renderer.
        if (t > 1.05f && character.arms.Length > 0)
        {
            if (visible && character.armsRend[0].sortingLayerName != "Default") { character.armsRend[0].sortingLayerName = "Default"; character.armsRend[1].sortingLayerName = "Default"; }
            else if (!visible && character.armsRend[0].sortingLayerName != "Client") { character.armsRend[0].sortingLayerName = "Client"; character.armsRend[1].sortingLayerName = "Client"; }
        }

        // The unclamped lerp lets the overshoot move past endPos and the back-ease wind-up move
        // behind initialPos.
        transform.position = Vector2.LerpUnclamped(initialPos, endPos, t);
    }

    /// <summary>
    /// Sets the first two fire eyes. If the third is on, the third to sixth are all turned off, so
    /// fireEyes needs six entries in that case.
    /// </summary>
    void ToggleAngryEyes(bool _on)
    {
        character.fireEyes[0].enabled = _on;
        character.fireEyes[1].enabled = _on;
        if (character.fireEyes[2].enabled)
        {
            character.fireEyes[2].enabled = false;
            character.fireEyes[3].enabled = false;
            character.fireEyes[4].enabled = false;
            character.fireEyes[5].enabled = false;
        }
    }

    /// <summary>
    /// The timer is not reset here, so the wobble keeps its current phase when the mood escalates.
    /// </summary>
    public void StartVeryAngry()
    {
        character.normalEyes[0].enabled = false;
        character.normalEyes[1].enabled = false;
        ToggleAngryEyes(true);
        if (character.normalMouth != null) character.normalMouth.sprite = character.closedAngryMouth;

        state = ClientState.VeryAngry;
    }

    /// <summary>
    /// The timer is reset so the wobble starts at the curve's beginning. The mouth changes only
    /// when both mouth fields are set.
    /// </summary>
    public void StartAngry()
    {
        timer = 0;
        character.normalEyes[0].enabled = true;
        character.normalEyes[1].enabled = true;
        ToggleAngryEyes(false);
        if (character.normalMouth != null && character.closedAngryMouth != null) character.normalMouth.sprite = character.closedAngryMouth;

        state = ClientState.Angry;
    }

    /// <summary>
    /// Only changes the state. Update eases the arms back and calls StartNormal after 0.3 seconds.
    /// </summary>
    public void ToNormal()
    {
        timer = 0;
        state = ClientState.ToNormal;
    }

    public void StartNormal()
    {
        timer = 0;
        character.normalEyes[0].enabled = true;
        character.normalEyes[1].enabled = true;
        ToggleAngryEyes(false);
        if (character.normalMouth != null) character.normalMouth.sprite = character.normalMouthSprite;

        state = ClientState.Normal;
        character.armsRend[0].transform.localPosition = armPos0;
        character.armsRend[1].transform.localPosition = armPos1;
    }
    float timer = 0;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            StartVeryAngry();
        }

        if (state == ClientState.Angry)
        {
            for (int i = 0; i < character.armsRend.Length; i++)
            {
                // timer % 1 loops the shared curve once per unit of timer, and its value scales an
                // upward offset of length angryHandsScaler.
                Vector3 wobble = Vector3.LerpUnclamped(Vector3.zero, Vector3.up * AnimationsController.instance.angryHandsScaler, AnimationsController.instance.angryHands.Evaluate(timer % 1));
                character.armsRend[0].transform.localPosition = armPos0 + wobble;
                character.armsRend[1].transform.localPosition = armPos1 + wobble;
            }
            timer += Time.deltaTime * AnimationsController.instance.angryHandsTimeScaler;
        }
        else if (state == ClientState.VeryAngry)
        {
            Vector3 wobble = Vector3.LerpUnclamped(Vector3.zero, Vector3.up * AnimationsController.instance.angryHandsScaler, AnimationsController.instance.angryHands.Evaluate(timer % 1));
            character.armsRend[0].transform.localPosition = armPos0 + wobble;
            character.armsRend[1].transform.localPosition = armPos1 + wobble;
            // Very angry runs the same wobble at its own speed scaler.
            timer += Time.deltaTime * AnimationsController.instance.veryAngryHandsTimeScaler;
        }
        else if (state == ClientState.ToNormal)
        {
            // Each frame the arms cover a Time.deltaTime fraction of the remaining gap, about 1/60
            // at 60 fps. StartNormal then snaps them to rest.
            Vector3 pos0 = Vector3.LerpUnclamped(character.armsRend[0].transform.localPosition, armPos0, Time.deltaTime);
            Vector3 pos1 = Vector3.LerpUnclamped(character.armsRend[1].transform.localPosition, armPos1, Time.deltaTime);
            character.armsRend[0].transform.localPosition = pos0;
            character.armsRend[1].transform.localPosition = pos1;
            timer += Time.deltaTime;

            if (timer > 0.3)
            {
                StartNormal();
            }
        }
    }
}
