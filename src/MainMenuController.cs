/*
 * Runs a wrapping, horizontally scrolling carousel of chefs, one per restaurant page, that
 * responds to drags, swipes and taps. Pointer handlers turn movement into a float page position,
 * and iTween eases that position to a whole page. Every value along the way goes through
 * SetContentAnchoredPosition, which keeps chef instances for five wrapped pages around the nearest
 * page and interpolates their positions and scales between anchor transforms. Each layout restarts
 * a settle timer. Once Update sees that timer expire with no drag active, it writes the wrapped
 * page to GeneralStats.actualScenario, has GameControl change scenario and refreshes the play or
 * unlock button. Static flags such as lockedInterface and firstTimeLock are shared with other code
 * and gate input and readiness.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MainMenuController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Assigned in Awake, so it is only set once this component has awakened.
    /// </summary>
    public static MainMenuController instance;

    /// <summary>
    /// Set true by every layout and every accepted tap, and set false only when ActualSelectedChef
    /// finds the chef on the selected page.
    /// </summary>
    public static bool unknownChef = true;
    /// <summary>
    /// While true, the tick sound that plays when the carousel crosses a page is suppressed.
    /// </summary>
    public static bool avoidSFX = true;
    /// <summary>
    /// Set by BlockButtons and cleared by EnableButtons; while it is true, Ready and
    /// ReadyBottomPanel report false.
    /// </summary>
    public static bool lockedInterface = false;

    /// <summary>
    /// Maximum seconds from drag start to the current drag event for the gesture to still count as
    /// a swipe.
    /// </summary>
    public float swipeTime = 0.5f;
    /// <summary>
    /// Minimum horizontal drag displacement, in screen pixels, for a swipe; the horizontal part
    /// must also exceed the vertical part.
    /// </summary>
    public int swipeVelocityThreshold = 50;
    /// <summary>
    /// Only checked for being above zero: a swipe can jump two pages when this is positive and
    /// skipScreen is set.
    /// </summary>
    public int skipScreenVelocityThreshold = 250;
    public float tweenTime = 0.5f;
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;

    /// <summary>
    /// Cleared on every drag movement and restored when the drag ends; OnPointerClick ignores taps
    /// while it is false.
    /// </summary>
    bool canBeClick = true;

    public RectTransform swipeArea;

    /// <summary>
    /// Slot anchors with index 2 as the centre; layout reads indices 0 to 4, and the absolute x of
    /// index 0 serves as the width of one page in world units.
    /// </summary>
    public Transform[] characterPositions;

    public bool skipScreen;

    public GameObject playButton;
    public GameObject unlockButton;
    public Text unlockButtonText;

    public Transform chefsContainer;
    /// <summary>
    /// Local y the chefs container starts from in the intro slide, which ends at 0.
    /// </summary>
    public float animStartPos;

    /// <summary>
    /// Screen position and time at drag start; SwipeValidator measures displacement and elapsed
    /// time from them.
    /// </summary>
    Vector2 dragStartPos;
    Vector2 pointerStartLocalCursor;
    float startTime;

    bool isSwipe;
    /// <summary>
    /// Screen displacement since drag start rather than a rate, recomputed on each drag event.
    /// </summary>
    Vector2 velocity;

    /// <summary>
    /// Float page position: the integer part is a page and the fraction is how far the carousel has
    /// moved toward the next one.
    /// </summary>
    float pagePos;
    /// <summary>
    /// Unbounded target page, wrapped with mod wherever a restaurant index is needed, so page 7
    /// with six screens means restaurant 1.
    /// </summary>
    public int selectedPage;
    /// <summary>
    /// Wrap modulus for every page index; it must be set before the first layout.
    /// </summary>
    int screenCount;

    bool dragging;
    public static int newScenario = -1;

    /// <summary>
    /// Slides the chefs container along y from animStartPos to 0 over 0.67 seconds, then has iTween
    /// invoke AllowInteraction by name.
    /// </summary>
    void TweenChefs()
    {
        iTween.ValueTo(chefsContainer.gameObject,
        iTween.Hash("from", animStartPos,
                    "to", 0f,
                    "easeType", iTween.EaseType.easeInOutCubic,
                    "time", 0.67f,
                    "onupdate", (System.Action<float>)((x) =>
                    {
                        SetChefsPosition(x);
                    }),
                    "oncomplete", "AllowInteraction"));
    }

    public void AllowInteraction()
    {
        GameControl.instance.AllowItneraction();
    }

    /// <summary>
    /// Tweens pagePos from its current value to the given page and lays out the carousel on each
    /// step, so a drag released between pages eases in from where it stopped. iTween then calls
    /// EnableButtons by name.
    /// </summary>
    void TweenPage(int page)
    {
        iTween.ValueTo(gameObject,
        iTween.Hash("from", pagePos,
                    "to", page,
                    "easeType", easeType,
                    "time", tweenTime,
                    "onupdate", (System.Action<float>)((x) =>
                    {
                        SetContentAnchoredPosition(x);
                    }),
                    "oncomplete", "EnableButtons"));
    }

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Reads GeneralStats, so that data must be set first. It lays the carousel out at once so
    /// chefs exist before any tween, then starts a zero-length tween to the same page and refreshes
    /// the buttons.
    /// </summary>
    public void Initialize()
    {
        selectedPage = GeneralStats.actualScenario.content;
        pagePos = selectedPage;
        screenCount = GeneralStats.maxRestaurants;
        SetContentAnchoredPosition(pagePos);
        GoToScreen(selectedPage);
        EnableButtons();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(firstTimeLock)
            return;
        if (eventData.button != PointerEventData.InputButton.Left || !gameObject.activeSelf)
            return;
        dragging = true;
        // Stops any page tween so it cannot overwrite pagePos while the pointer moves.
        iTween.Stop(gameObject);
        dragStartPos = eventData.position;
        startTime = Time.time;

        pointerStartLocalCursor = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(swipeArea, eventData.position, eventData.pressEventCamera, out pointerStartLocalCursor);

        // Kept in world units, the same space DragContent reads the cursor in, so drag distance is
        // measured in world units.
        pointerStartLocalCursor = Camera.main.ScreenToWorldPoint(eventData.position);
        // Locks the interface for the whole gesture; EnableButtons unlocks it when the page tween
        // completes or the settle timer runs out.
        BlockButtons();
        GameControl.instance.HideXPBar();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(firstTimeLock)
            return;
        if (eventData.button != PointerEventData.InputButton.Left || !gameObject.activeSelf)
            return;
        canBeClick = false;
        DragContent(eventData);
        // Re-evaluated on every drag event, so only the last event before release decides whether
        // the gesture is a swipe.
        isSwipe = SwipeValidator(eventData.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (firstTimeLock)
            return;
        canBeClick = true;
        if (eventData.button != PointerEventData.InputButton.Left || !gameObject.activeSelf)
            return;
        Debug.Log("DRAG");
        // Picks the target page from the swipe or the release position, then tweens to it.
        ScreenChangeValidate();
        GoToScreen(selectedPage);

        dragging = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (firstTimeLock)
            return;

        // Only a tap with almost no pointer movement counts.
        if(eventData.delta.magnitude < 0.1f && canBeClick)
        {
            unknownChef = true;
            Debug.Log("CLICK");
            int newPos = selectedPage;
            Vector2 pos = Camera.main.ScreenToWorldPoint(eventData.position);

            // Each side target is a circle of radius 0.75 world units centred 0.75 above the
            // anchor of slot 1 (previous page) or slot 3 (next page). A tap exactly on an anchor
            // is 0.75 away and misses.
            if (Vector2.Distance(pos, new Vector2(characterPositions[1].transform.position.x, characterPositions[1].transform.position.y) + Vector2.up * 0.75f) < 0.75f)
            {
                GameControl.instance.HideXPBar();
                newPos--;
                MelvovexAudio.WEvent("button", 0,1,1);
            }
            else if (Vector2.Distance(pos, new Vector2(characterPositions[3].transform.position.x, characterPositions[3].transform.position.y) + Vector2.up * 0.75f) < 0.75f)
            {
                GameControl.instance.HideXPBar();
                newPos++;
                MelvovexAudio.WEvent("button", 0, 1, 1);
            }

            // A tap outside both targets still locks the interface and re-tweens to the unchanged
            // page.
            BlockButtons();
            selectedPage = newPos;
            scenarioTimer = scenarioDelay;
            GoToScreen(selectedPage);
        }
           
    }

    void ScreenChangeValidate()
    {
        if (isSwipe)
        {
            Debug.Log("is swipe");
            float velocityAbsX = Mathf.Abs(velocity.x);
            // A leftward drag (negative x) moves to higher pages, matching DragContent, where the
            // page grows as the cursor moves left.
            bool increase = velocity.x < 0;

            int skip = CanSkipScreen(velocityAbsX, increase) ? 2 : 1;

            selectedPage = !increase ? selectedPage - skip : selectedPage + skip;
        }
        else
        {
            Debug.Log("is not swipe");
            // Without a swipe the nearest page wins: releasing at pagePos 2.6 selects page 3, and
            // at 2.4 selects page 2.
            selectedPage = Mathf.RoundToInt(pagePos);
        }
    }

    /// <summary>
    /// Allows a two-page jump only when skipScreen is set and the threshold is positive, and only
    /// away from the ends. With six screens, moving up from page 3 is allowed because 3 &lt; 4, but
    /// moving up from page 4 is not.
    /// </summary>
    bool CanSkipScreen(float velocity, bool increase)
    {
        if (skipScreen && skipScreenVelocityThreshold > 0)
        {
            if (increase)
            {
                return selectedPage < screenCount - 2;
            }
            else
            {
                return selectedPage > 1;
            }
        }
        else return false;
    }

    /// <summary>
    /// Scratch lists cleared at the start of every layout: the five wrapped pages wanted around the
    /// position, and those among them that already have a chef.
    /// </summary>
    List<int> charactersSpawnedAux = new List<int>(6);
    List<int> charactersSpawnedToRemoveAux = new List<int>(6);
    /// <summary>
    /// Live chef instances keyed by wrapped page index; each layout destroys entries outside the
    /// five-page window and adds the missing ones.
    /// </summary>
    List<Tuple<int, ChefController>> spawnedCharacters = new List<Tuple<int, ChefController>>(6);
    /// <summary>
    /// The window's entries in the order the layout assigns them to slot anchors.
    /// </summary>
    List<Tuple<int, ChefController>> orderedSpawnedCharacters = new List<Tuple<int, ChefController>>(6);

    /// <summary>
    /// All three checks must pass: the gesture is younger than swipeTime, it is mostly horizontal
    /// and longer than swipeVelocityThreshold pixels, and it is shorter in world x than one page
    /// width. For example, with a threshold of 50 and a 0.5 second limit, a drag of 120 pixels left
    /// and 20 down made in 0.3 seconds passes if it spans less than a page.
    /// </summary>
    bool SwipeValidator(Vector2 currentPosition)
    {
        velocity = currentPosition - dragStartPos;
        bool timeok = Time.time - startTime < swipeTime;
        float velocityAbsX = Mathf.Abs(velocity.x);
        float velocityAbsY = Mathf.Abs(velocity.y);
        bool velocityOk = velocityAbsX > velocityAbsY && velocityAbsX > swipeVelocityThreshold;

        bool distanceOk = Mathf.Abs(Camera.main.ScreenToWorldPoint(currentPosition).x - Camera.main.ScreenToWorldPoint(dragStartPos).x) < Mathf.Abs(characterPositions[0].position.x);

        return timeok && velocityOk && distanceOk;
    }

    void DragContent(PointerEventData eventData)
    {
        if (firstTimeLock)
            return;

        Vector2 localCursor;
        // Skips events whose screen point cannot be projected onto the plane of swipeArea.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(swipeArea, eventData.position, eventData.pressEventCamera, out localCursor))
            return;

        localCursor = Camera.main.ScreenToWorldPoint(eventData.position);

        float slotSpacing = Mathf.Abs(characterPositions[0].position.x);

        // Negated so that moving the cursor left increases the page.
        float distX = (localCursor.x - pointerStartLocalCursor.x) * -1;

        // Example: on page 4 with a slot spacing of 2 world units, a cursor 1 unit left of its
        // start gives pagePos 4.5.
        pagePos = selectedPage + distX / slotSpacing;
        SetContentAnchoredPosition(pagePos);
    }

    /// <summary>
    /// Elastic damping: the result grows with the overstretch but never reaches viewSize, and it
    /// keeps the sign of the overstretch. With overStretching equal to viewSize it returns 1 -
    /// 1/1.55, about 0.355 of viewSize.
    /// </summary>
    float RubberDelta(float overStretching, float viewSize)
    {
        return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
    }

    /// <summary>
    /// Seconds the carousel must stay still after a layout before Update commits the scenario.
    /// </summary>
    public float scenarioDelay;
    /// <summary>
    /// Starts at 0, which does not count as settled, because Ready and Update both need it below
    /// zero.
    /// </summary>
    float scenarioTimer = 0;

    public void ResetPos()
    {
        SetContentAnchoredPosition(selectedPage);
    }

    /// <summary>
    /// Re-applies the last layout position. Because pos then equals lastPos, any missing chef is
    /// inserted at the front of the window.
    /// </summary>
    public void ResetToLastPos()
    {
        SetContentAnchoredPosition(lastPos);
    }

    /// <summary>
    /// Previous layout position; comparing it with the new one picks the side where new chefs are
    /// added and the direction of the tick margin.
    /// </summary>
    float lastPos;

    /// <summary>
    /// Called on every tween step and drag event. It keeps the chefs for the five wrapped pages
    /// around round(pos), destroys the rest and spawns the missing ones, then places and scales
    /// each between neighbouring anchors.
    /// </summary>
    void SetContentAnchoredPosition(float pos)
    {
        unknownChef = true;

        pagePos = pos;

        //Lets set the list of pages
        charactersSpawnedAux.Clear();
        charactersSpawnedToRemoveAux.Clear();
        orderedSpawnedCharacters.Clear();


        // Example with six screens and pagePos 0.2: the rounded page 0 gives the wrapped pages 4,
        // 5, 0, 1, 2.
        for (int i = -2; i < 3; i++)
        {
            int newPos = (int)mod(i + Mathf.RoundToInt(pagePos), screenCount);
            if (newPos < 0)
                newPos = screenCount + newPos;

            charactersSpawnedAux.Add(newPos);
        }

        // Moves existing chefs for wanted pages into the window order and records which pages need
        // no new instance.
        for (int i = 0; i < charactersSpawnedAux.Count; i++)
        {
            int index = -1;
            for(int j = 0; j < spawnedCharacters.Count; j++)
            {
                if (spawnedCharacters[j].Item1 == charactersSpawnedAux[i])
                {
                    index = j;
                    break;
                }
            }

            if (index != -1)
            {
                orderedSpawnedCharacters.Add(spawnedCharacters[index]);
                charactersSpawnedToRemoveAux.Add(charactersSpawnedAux[i]);
            }    
        }

        //Destroy unused Menus
        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            // After a removal, i steps back, so the item that moves into index i is checked
            // next.
            if (!orderedSpawnedCharacters.Contains(spawnedCharacters[i]))
            {
                Destroy(spawnedCharacters[i].Item2.gameObject);
                spawnedCharacters.Remove(spawnedCharacters[i]);
                i--;
                i = Mathf.Max(i, -1);
            }
        }

        // What remains in charactersSpawnedAux are the pages that have no chef yet.
        for (int i = 0; i < charactersSpawnedToRemoveAux.Count; i++)
        {
            charactersSpawnedAux.Remove(charactersSpawnedToRemoveAux[i]);
        }

        //Instantiate missing menus
        if (lastPos < pos)
        {
            // When moving to higher positions, new pages enter on the high side, so they are
            // appended after the kept entries.
            for (int i = 0; i < charactersSpawnedAux.Count; i++)
            {
                if (i >= charactersSpawnedAux.Count || charactersSpawnedAux[i] >= GeneralStats.maxRestaurants)
                    Debug.Log("asd");

                ChefController newItem = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(charactersSpawnedAux[i])], chefsContainer).GetComponent<ChefController>();
                spawnedCharacters.Add(new Tuple<int, ChefController>(charactersSpawnedAux[i], newItem));
                // Provisional layer; the slot loop below sets the final layer for every entry in
                // the window.
                newItem.SetLayerSoft(spawnedCharacters.Count == 3 ? "PlayerFront" : "PlayerBack");
                orderedSpawnedCharacters.Add(spawnedCharacters[spawnedCharacters.Count - 1]);
                newItem.ActivateFire(false);
                // Shown as locked if the chef is not unlocked or its restaurant is not unlocked.
                newItem.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(charactersSpawnedAux[i])].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[newItem.index].content);

            }
        }
        else
        {
            // When moving to lower positions or staying put, each new entry is inserted at index
            // 0.
            for (int i = 0; i < charactersSpawnedAux.Count; i++)
            {
                if (i >= charactersSpawnedAux.Count || charactersSpawnedAux[i] >= GeneralStats.maxRestaurants)
                    Debug.Log("asd");

                ChefController newItem = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(charactersSpawnedAux[i])], chefsContainer).GetComponent<ChefController>();
                spawnedCharacters.Insert(0, new Tuple<int, ChefController>(charactersSpawnedAux[i], newItem));
                newItem.SetLayerSoft(spawnedCharacters.Count == 3 ? "PlayerFront" : "PlayerBack");
                orderedSpawnedCharacters.Insert(0, spawnedCharacters[0]);
                newItem.ActivateFire(false);
                newItem.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(charactersSpawnedAux[i])].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[newItem.index].content);

            }
        }

        //Layers
        float pageFraction = pagePos >= 0 ? Mathf.Abs(pagePos - ((int)pagePos)) : (1 - Mathf.Abs(pagePos - ((int)pagePos))) % 1;

        //Change screen
        float marginX = 0.1f;

        // The margin points in the direction of travel, so the tick fires 0.1 before a whole page
        // is reached.
        if (pos < lastPos)
            marginX = -0.1f;

        // Example moving up: lastPos 1.85 and pos 1.92 become 1.95 and 2.02, whose integer parts
        // differ, so a tick plays. The sign test catches crossing zero, where truncation gives 0
        // on both sides.
        if ((int)(lastPos + marginX) != (int)(pos + marginX) || System.Math.Sign(lastPos + marginX) != System.Math.Sign(pos + marginX))
        {
            if(!avoidSFX)
                MelvovexAudio.WEvent("tick", 0, 1,1);
        }


        //Lets set the pos of every menu
        if (pageFraction < 0.5f)
        {
             

            // Below half a page the window is centred on the lower page. Entry 2 moves from the
            // centre anchor toward anchor 1, and entries 1, 3 and 4 each move toward their next
            // lower anchor, while entry 0 stays at anchor 0. At pagePos 3.4, page 3 is 40% of the
            // way from anchor 2 to anchor 1.
            for(int i = 0; i < orderedSpawnedCharacters.Count; i++)
            {
                orderedSpawnedCharacters[i].Item2.SetLayerSoft(i == 2 ? "PlayerFront" : "PlayerBack");
                if (i == 2)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[2].localPosition, characterPositions[1].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[2].localScale, characterPositions[1].localScale, pageFraction);
                }
                else if (i == 1)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[1].localPosition, characterPositions[0].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[1].localScale, characterPositions[0].localScale, pageFraction);
                }
                else if (i == 0)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[0].localPosition;
                    orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[0].localScale;
                }
                else if (i == 3)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[3].localPosition, characterPositions[2].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[3].localScale, characterPositions[2].localScale, pageFraction);
                }
                else if (i == 4)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[4].localPosition, characterPositions[3].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[4].localScale, characterPositions[3].localScale, pageFraction);
                }
                else
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                    orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                }
            }

        }
        else
        {
            // From half a page on, the rounded page is the upper one, so each entry starts one
            // anchor higher: entry 2 comes from anchor 3 toward the centre, and entry 1 goes from
            // the centre toward anchor 1. At a fraction of exactly 0.5 both branches put the lower
            // page at the same spot, so motion stays continuous.
            for (int i = 0; i < orderedSpawnedCharacters.Count; i++)
            {
                orderedSpawnedCharacters[i].Item2.SetLayerSoft(i == 2 ? "PlayerFront" : "PlayerBack");
                if (i == 1)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[2].localPosition, characterPositions[1].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[2].localScale, characterPositions[1].localScale, pageFraction);
                }
                else if (i == 0)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[1].localPosition, characterPositions[0].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[1].localScale, characterPositions[0].localScale, pageFraction);
                }
                else if (i == 4)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                    orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                }
                else if (i == 2)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[3].localPosition, characterPositions[2].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[3].localScale, characterPositions[2].localScale, pageFraction);
                }
                else if (i == 3)
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = Vector3.Lerp(characterPositions[4].localPosition, characterPositions[3].localPosition, pageFraction);
                    orderedSpawnedCharacters[i].Item2.transform.localScale = Vector3.Lerp(characterPositions[4].localScale, characterPositions[3].localScale, pageFraction);
                }
                else
                {
                    orderedSpawnedCharacters[i].Item2.transform.localPosition = characterPositions[4].localPosition;
                    orderedSpawnedCharacters[i].Item2.transform.localScale = characterPositions[4].localScale;
                }
            }


        }

        // Every layout restarts the settle countdown, so the scenario changes only after the
        // carousel has been still for scenarioDelay seconds.
        scenarioTimer = scenarioDelay;

        lastPos = pos;
    }

    /// <summary>
    /// While true, every drag and click handler returns at once.
    /// </summary>
    public static bool firstTimeLock = false;

    /// <summary>
    /// Recomputes the locked look of every live chef from the current GeneralStats unlock data.
    /// </summary>
    public void RefreshLocked()
    {
        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            spawnedCharacters[i].Item2.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(spawnedCharacters[i].Item2.index)].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[spawnedCharacters[i].Item2.index].content);
        }
    }

    /// <summary>
    /// Replaces the chef shown for restaurant _index with a fresh instance of the prefab
    /// GeneralStats now maps to it. If no live chef has that index, entry 2 is replaced, which
    /// needs at least three entries.
    /// </summary>
    public void ChangedChef(int _index)
    {
        int slot = 2;
        for (int j = 0; j < spawnedCharacters.Count; j++)
        {
            if (spawnedCharacters[j].Item2.index == _index)
                slot = j;
        }

        ChefController prevItem = spawnedCharacters[slot].Item2;
        ChefController newItem = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(_index)], chefsContainer).GetComponent<ChefController>();
        spawnedCharacters[slot] = new Tuple<int, ChefController>(_index, newItem);
        newItem.SetLayerSoft(spawnedCharacters.Count == 3 ? "PlayerFront" : "PlayerBack");
        newItem.ActivateFire(false);
        newItem.SetLocked(!GeneralStats.chefs[GeneralStats.GetChef(_index)].Unlocked() || !GeneralStats.unlockedRestaurants.prefs[newItem.index].content);
        Skin currentSkin = GeneralStats.skinsEquipped.prefs[newItem.index].content;

        Destroy(prevItem.gameObject);
        // Lays out again at the same position, which rebuilds the window order from
        // spawnedCharacters, so the destroyed instance's entry is dropped and the new one is
        // placed.
        ResetToLastPos();
    }

    /// <summary>
    /// Stops a running tween first, so only one ValueTo drives pagePos at a time.
    /// </summary>
    public void GoToScreen(int screenNumber)
    {
        selectedPage = screenNumber;
        iTween.Stop(gameObject);
        TweenPage(screenNumber);
    }

    public bool Ready()
    {
        return !lockedInterface && scenarioTimer < 0 && !dragging;
    }

    public bool ReadyBottomPanel()
    {
        return !lockedInterface && scenarioTimer < 0 && !dragging && GeneralStats.unlockedRestaurants.prefs[GameControl.instance.chef.index].content;
    }
    public void StartAnim()
    {
        TweenChefs();
        // Entry 2 of the window is the centre chef, so the window must be laid out before this
        // runs.
        orderedSpawnedCharacters[2].Item2.HappyFace();
        MelvovexAudio.WEvent("welcome", 0, 1, 1);
    }

    // Update is called once per frame
    void Update()
    {
        // Counts the settle delay down; the buttons come back once, as it drops below zero, unless
        // a drag is still active.
        if (scenarioTimer > 0)
        {
            scenarioTimer -= Time.deltaTime;

            if (scenarioTimer < 0 && !dragging)
            {
                EnableButtons();

            }
        }

        // Wraps the unbounded page to a restaurant index; for example, page -1 with six screens is
        // 5.
        int scenarioInPos = (int)mod(selectedPage, screenCount);

        // Commits the page to the saved scenario only once settled and only when it differs, so
        // GameControl.ChangeScenario runs once per change.
        if (scenarioTimer < 0 && !dragging && GeneralStats.actualScenario.content != scenarioInPos)
        {
            GeneralStats.actualScenario.SetValue(scenarioInPos);
            GameControl.instance.ChangeScenario(GeneralStats.actualScenario.content);
            EnableButtons();
        }

        // While blinking, the unlock button pulses between 0.9 and 1.1 scale once per second:
        // PingPong of twice the time rises from 0 to 1 in half a second and falls back in the next
        // half.
        unlockButton.transform.localScale = Vector3.one * (unlockButtonBlink ? Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)) : 1);
    }

    /// <summary>
    /// Modulo with a result from 0 up to m for positive m, unlike %, which keeps the sign of x:
    /// mod(-1, 5) is 4 and mod(7, 5) is 2.
    /// </summary>
    float mod(float x, float m)
    {
        float remainder = x % m;
        return remainder < 0 ? remainder + m : remainder;
    }

    /// <summary>
    /// Snaps to the selected page, then parks every other chef at world (30, 30, 0) and puts the
    /// selected one on the centre anchor.
    /// </summary>
    internal void PrepareForPlay()
    {
        iTween.Stop(gameObject);
        SetContentAnchoredPosition(selectedPage);

        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if(spawnedCharacters[i].Item1 != (int)mod(selectedPage, screenCount))
            {
                spawnedCharacters[i].Item2.transform.position = new Vector3(30, 30, 0);
            }
            else
            {
                spawnedCharacters[i].Item2.transform.position = characterPositions[2].position;
            }
        }
    }

    /// <summary>
    /// Returns null, and leaves unknownChef unchanged, when the selected page has no spawned chef.
    /// </summary>
    public ChefController ActualSelectedChef()
    {
        int scenarioInPos = (int)mod(selectedPage, screenCount);

        for (int i = 0; i < spawnedCharacters.Count; i++)
        {
            if (spawnedCharacters[i].Item1 == scenarioInPos)
            {
                unknownChef = false;
                return spawnedCharacters[i].Item2;
            }
        }

        return null;
    }

    /// <summary>
    /// Blocks all carousel input and shows only the selected chef; CancelFirstTime lifts the block
    /// and snaps back to the normal layout.
    /// </summary>
    public void SetFirstTime()
    {
        firstTimeLock = true;
        PrepareForPlay();
    }

    public void CancelFirstTime()
    {
        firstTimeLock = false;
        ResetPos();
    }

    void BlockButtons()
    {
        lockedInterface = true;
    }

    /// <summary>
    /// Depends on GameControl.instance.chef. If that chef's restaurant is unlocked, the play button
    /// and XP bar are shown. Otherwise the unlock button shows the price, pulses when hardCoins
    /// cover it and turns its text red when they do not: a price of 100 with 80 coins gives red
    /// text and no pulse.
    /// </summary>
    public void EnableButtons()
    {
        lockedInterface = false;

        if (GeneralStats.unlockedRestaurants.prefs[GameControl.instance.chef.index].content)
        {
            playButton.SetActive(true);
            unlockButton.SetActive(false);
            GameControl.instance.ShowXPBar();
        }
        else
        {
            playButton.SetActive(false);
            unlockButton.SetActive(true);

            unlockButtonBlink = GeneralStats.scenarioPrices[GameControl.instance.chef.index] <= GeneralStats.hardCoins.content;

            unlockButtonText.text = "" + GeneralStats.scenarioPrices[GameControl.instance.chef.index];

            unlockButtonText.color = GeneralStats.scenarioPrices[GameControl.instance.chef.index] > GeneralStats.hardCoins.content ? Color.red : Color.white;
        }
    }

    /// <summary>
    /// Moves the container along local y only, resetting x and z to 0.
    /// </summary>
    void SetChefsPosition(float y)
    {
        chefsContainer.localPosition = new Vector3(0, y, 0);
    }

    public GameObject shareButton;
    public GameObject leaderboardButton;
    public Image shareGem;
    public Image shareIcon;
    bool unlockButtonBlink = false;
}
