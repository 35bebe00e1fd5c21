/*
 * Drives one chef figure's sprites: Update animates a fire flicker and counts down a temporary
 * face, while callers switch between a resting face, a happy or sad face and an on-fire state.
 * Each expression method writes eye and mouth sprites, renderer visibility and both arm poses, and
 * the shared onFire flag decides which eyes and mouth the resting face uses. Skin, lock tint,
 * purchase notice and sorting layer are set by separate calls.
 */
using UnityEngine;

public class ChefController : MonoBehaviour
{
    public int index = -1;
    public SpriteRenderer[] normalEyes;
    public SpriteRenderer normalMouth;
    public SpriteRenderer[] fireEyes;
    public SpriteRenderer[] lockedRenderers;
    public SpriteRenderer lockRenderer;
    public GameObject[] fire;
    public float fireEndScale = 0.86f;
    public SpriteRenderer skinBack;
    public SpriteRenderer skinBody;
    public SpriteRenderer[] skinArms;
    public SpriteRenderer skinFront;
    public SpriteRenderer skinBehindEyes;
    public SpriteRenderer[] kigurumiHide;

    public Sprite normalMouthSprite;
    public Sprite openHappyMouthSprite;
    public Sprite openOnFireMouthSprite;

    public Sprite normalEyesSprite;
    public Sprite closedHappyEyesSprite;
    public Sprite closedArrowEyesSprite;

    public Sprite closedAngryMouth;

    public float fireSpeed;

    public SpriteRenderer[] armsRend;
    public Transform[] arms;
    public Transform armIdlePosition;
    public Transform armUpPosition;

    /// <summary>
    /// Seconds left on a temporary face; a negative value means none is running. HappyFace and
    /// SadFace set it to 1, and Update calls ResetExpression once when it drops below zero.
    /// </summary>
    private float timer = -1.0f;

    public SpriteRenderer notification;

    public CharacterPart[] extraParts;

    /// <summary>
    /// Converts the idle marker's world position into the local space of arms[0]'s parent. The
    /// result is also assigned to arms[1] as a local position, so it matches only while both arms
    /// share that parent. Mirroring negates x, e.g. local x 0.4 becomes -0.4 for arms[0].
    /// </summary>
    private Vector3 GetArmIdlePosition(bool _mirrored = false)
    {
        Vector3 worldPos = armIdlePosition.position;
        Vector3 relativePos = arms[0].parent.worldToLocalMatrix.MultiplyPoint(worldPos);

        if (_mirrored)
            relativePos.x *= -1.0f;

        return relativePos;
    }

    private Vector3 GetArmUpPosition(bool _mirrored = false)
    {
        Vector3 worldPos = armUpPosition.position;
        Vector3 relativePos = arms[0].parent.worldToLocalMatrix.MultiplyPoint(worldPos);

        if (_mirrored)
            relativePos.x *= -1.0f;

        return relativePos;
    }

    void Update()
    {
        for (int i = 0; i < fire.Length; ++i)
        {
            // Only y is animated. PingPong goes from 0 to 1 and back, so y runs from 1.08 down to
            // fireEndScale and up again; with 0.86, halfway gives 1.08 - 0.5 * 0.22 = 0.97.
            fire[i].transform.localScale = new Vector3(
                fire[i].transform.localScale.x,
                1.08f - Mathf.PingPong(Time.timeSinceLevelLoad * fireSpeed, 1.0f) * (1.08f - fireEndScale),
                fire[i].transform.localScale.z);
        }

        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if(timer < 0)
            {
                ResetExpression();
            }
        }
    }

    bool onFire = false;
    bool armAlternator = false;
    /// <summary>
    /// Raises one arm and rests the other, swapping sides on each call: the first call raises
    /// arms[1] and the next raises arms[0]. arms[0] always takes the mirrored position, while
    /// arms[1]'s raised rotation has its z sign flipped.
    /// </summary>
    public void Tap()
    {
        if (armAlternator)
        {
            arms[0].transform.localPosition = GetArmUpPosition(true);
            arms[0].transform.localRotation = armUpPosition.localRotation;
            arms[1].transform.localPosition = GetArmIdlePosition(false);
            arms[1].transform.localRotation = armIdlePosition.localRotation;
        }
        else
        {
            arms[0].transform.localPosition = GetArmIdlePosition(true);
            arms[0].transform.localRotation = armIdlePosition.localRotation;
            arms[1].transform.localPosition = GetArmUpPosition(false);
            arms[1].transform.localRotation = Quaternion.Euler(0, 0, armUpPosition.localRotation.eulerAngles.z * -1.0f);
        }

        armAlternator = !armAlternator;
    }

    /// <summary>
    /// onFire must be set before ResetExpression, which reads it to pick the eyes and mouth; the
    /// raised-arm pose then replaces the resting arms that ResetExpression set.
    /// </summary>
    public void ActivateFire(bool active)
    {
        onFire = active;
        ResetExpression();
        if (active)
        {
            arms[0].transform.localPosition = GetArmUpPosition(true);
            arms[0].transform.localRotation = armUpPosition.localRotation;
            arms[1].transform.localPosition = GetArmUpPosition(false);
            arms[1].transform.localRotation = Quaternion.Euler(0, 0, armUpPosition.localRotation.eulerAngles.z * -1.0f);
            MelvovexAudio.WEvent("on_fire");
        }
    }

    /// <summary>
    /// Builds the resting face from onFire: normal eyes when it is off, fire eyes and the on-fire
    /// mouth when it is on. The mouth is always shown and both arms go to idle.
    /// </summary>
    public void ResetExpression()
    {
        foreach(SpriteRenderer spr in normalEyes)
        {
            if (spr.enabled != !onFire)
                spr.enabled = !onFire;

            spr.sprite = normalEyesSprite;
        }

        if(!normalMouth.enabled)
            normalMouth.enabled = true;

        arms[0].transform.localPosition = GetArmIdlePosition(true);
        arms[0].transform.localRotation = armIdlePosition.localRotation;
        arms[1].transform.localPosition = GetArmIdlePosition(false);
        arms[1].transform.localRotation = armIdlePosition.localRotation;

        normalMouth.sprite = (!onFire) ? normalMouthSprite : openOnFireMouthSprite;

        foreach (SpriteRenderer spr in fireEyes)
        {
            if (spr.enabled != onFire)
                spr.enabled = onFire;
        }
    }

    /// <summary>
    /// Shows closed happy eyes even while on fire and hides the fire eyes, but keeps the on-fire
    /// mouth if onFire is set; Update undoes this after about a second.
    /// </summary>
    public void HappyFace()
    {
        timer = 1.0f;

        foreach (SpriteRenderer spr in normalEyes)
        {
            if(!spr.enabled)
                spr.enabled = true;

            spr.sprite = closedHappyEyesSprite;
        }

        if (!normalMouth.enabled)
            normalMouth.enabled = true;

        arms[0].transform.localPosition = GetArmUpPosition(true);
        arms[0].transform.localRotation = armUpPosition.localRotation;
        arms[1].transform.localPosition = GetArmUpPosition(false);
        arms[1].transform.localRotation = Quaternion.Euler(0, 0, armUpPosition.localRotation.eulerAngles.z * -1.0f);

        normalMouth.sprite = (!onFire) ? openHappyMouthSprite : openOnFireMouthSprite;

        foreach (SpriteRenderer spr in fireEyes)
        {
            if (spr.enabled)
                spr.enabled = false;
        }
    }

    /// <summary>
    /// Unlike HappyFace, this leaves mouth visibility and the fire eyes as they are, changing only
    /// sprites and the arm pose.
    /// </summary>
    public void SadFace()
    {
        timer = 1.0f;

        normalMouth.sprite = closedAngryMouth;

        foreach (SpriteRenderer spr in normalEyes)
        {
            if(!spr.enabled)
                spr.enabled = true;

            spr.sprite = closedArrowEyesSprite;
        }

        arms[0].transform.localPosition = GetArmIdlePosition(true);
        arms[0].transform.localRotation = armIdlePosition.localRotation;
        arms[1].transform.localPosition = GetArmIdlePosition(false);
        arms[1].transform.localRotation = armIdlePosition.localRotation;
    }

    /// <summary>
    /// Both arm renderers take the same sprite. A kigurumi skin hides every non-null kigurumiHide
    /// renderer and any other skin shows them again. Each extra part is hidden when _index appears
    /// in its hideInSkins list.
    /// </summary>
    internal void SetSkin(Sprite _body, Sprite _arms, Sprite _back, Sprite _front, Sprite _behindEyes, bool _isKigurumi, int _index)
    {
        skinBody.sprite = _body;

        skinBack.sprite = _back;

        skinFront.sprite = _front;

        skinBehindEyes.sprite = _behindEyes;

        skinArms[0].sprite = _arms;
        skinArms[1].sprite = _arms;

        for (int i = 0; i < kigurumiHide.Length; ++i)
        {
            if (kigurumiHide[i] != null)
                kigurumiHide[i].enabled = !_isKigurumi;
        }

        foreach(CharacterPart part in extraParts)
        {
            if (part != null)
            {
                // Starts shown, so a part hidden by one skin shows again when a later skin does
                // not list it.
                bool shown = true;
                for (int i = 0; i < part.hideInSkins.Length; ++i)
                {
                    if (part.hideInSkins[i] == _index)
                        shown = false;
                }
                part.rend.enabled = shown;
            }
        }
    }

    /// <summary>
    /// Locked chefs are tinted grey and show the lock. The notice appears only when the chef is
    /// locked, the restaurant at index is not unlocked and hardCoins is at least its price: with a
    /// price of 50, 50 coins shows it and 49 does not. index is read only in the locked case.
    /// </summary>
    public void SetLocked(bool locked)
    {
        foreach (SpriteRenderer spr in lockedRenderers)
        {
            if (spr != null)
                spr.color = !locked ? Color.white : Color.grey;
        }

        lockRenderer.enabled = locked;

        notification.enabled = false;

        if (locked)
        {
            notification.enabled 
                = !GeneralStats.unlockedRestaurants.prefs[this.index].content
                && !(GeneralStats.hardCoins.content < GeneralStats.scenarioPrices[this.index]);
        }
    }

    public void SetLayer(string layer)
    {
        foreach(SpriteRenderer spr in lockedRenderers)
        {
            if(spr != null && spr.sortingLayerName != layer)
                spr.sortingLayerName = layer;
        }
    }

    /// <summary>
    /// Checks only the first renderer and skips the whole update when it already has the layer, so
    /// the array must be non-empty with a non-null first entry. SetLayer checks each renderer
    /// instead.
    /// </summary>
    public void SetLayerSoft(string layer)
    {
        if (lockedRenderers[0].sortingLayerName == layer)
            return;

        foreach (SpriteRenderer spr in lockedRenderers)
        {
            if (spr != null)
                spr.sortingLayerName = layer;
        }
    }
}
