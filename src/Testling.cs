/*
 * Draws an on-screen IMGUI diagnostics overlay that checks internet access, the GCenter id, the
 * Octahedron id and ironSource ad readiness. The overlay is hidden while active is above zero;
 * otherwise a corner button opens it, and while it is open the EventSystem is disabled so game UI
 * ignores the taps. Each check is a TestlingUnit that draws its own row and runs coroutines on the
 * shared instance to set its result state. AllStart runs every automatic check in row order.
 */
using System.Collections;
using System.Collections.Generic;
using Belnoren;
using UnityEngine;
using UnityEngine.EventSystems;

public class Testling : MonoBehaviour
{
    /// <summary>
    /// The overlay is drawn only when this is 0 or below; while it is above 0 the EventSystem is
    /// always left enabled.
    /// </summary>
    public static int active = 10;

    public static Testling instance;

    public enum ForceAds
    {
        DontForce,
        ForceOn,
        ForceOff
    }
    /// <summary>
    /// Debug ad override, cycled by the ADS button through DontForce, ForceOn and ForceOff.
    /// </summary>
    public static ForceAds noAdsDebug;

    public static bool active2 = false;
    /// <summary>
    /// True when no results are shown; decides whether the run button reads Start All or Clear.
    /// </summary>
    bool clean = true;


    /// <summary>
    /// One check row: auto adds an A button and includes the unit in AllStart, manual adds an M
    /// button; state and stateManual pick those buttons' colours.
    /// </summary>
    class TestlingUnit
    {
        public string name = string.Empty;
        public bool auto = true;
        public enum State { Before, Processing, Unclear, Passed, Failed }
        public State state ;
        public State stateManual;
        public bool manual;

        /// <summary>
        /// Before, and any state not listed, draws white.
        /// </summary>
        Color StateToColor(State _state)
        {
            var _color = Color.white;
            switch (_state)
            {
                case State.Processing: _color = Color.cyan; break;
                case State.Unclear: _color = Color.yellow; break;
                case State.Passed: _color = Color.green; break;
                case State.Failed: _color = Color.red; break;
            }

            return _color;
        }

        // external call
        public virtual void Clear()
        {
            state = State.Before;
            stateManual = State.Before;
        }

        // OnGUI call
        public virtual int Print(float _x, float _y)
        {
            Color _autoColor = StateToColor(state);
            Color _manualColor = StateToColor(stateManual);

            // Rows are square cells 10% of screen height; the name button loses one cell of width
            // per extra button. At 1000 px tall with both buttons, size is 100, A sits at width -
            // 100 and M at width - 200.
            var _size = Screen.height * 0.1f;
            var _offsetManual = (manual ? _size : 0) + (auto ? _size : 0);

            if (GUI.Button(new Rect(_x,_y, Screen.width - _offsetManual, _size), name))
            {
                // Clicking the name runs Manual for manual units and Pass otherwise, unless the
                // unit is processing.
                if (state != State.Processing)
                {
                    if (manual)
                    {
                        // Coroutines run on the shared MonoBehaviour instance because the units
                        // are plain classes.
                        instance.StartCoroutine(Manual());
                    }
                    else
                    {
                        instance.StartCoroutine(Pass());
                    }
                }
            }
            if (auto)
            {
                GUI.color = _autoColor;
                if (GUI.Button(new Rect(_x+ Screen.width - _size, _y, _size, _size), "A"))
                {
                    instance.StartCoroutine(Pass());
                }
                GUI.color = Color.white;
            }
            if (manual)
            {
                GUI.color = _manualColor;
                if (GUI.Button(new Rect(_x + Screen.width - _offsetManual, _y, _size, _size), "M"))
                {
                    instance.StartCoroutine(Manual());
                }
                GUI.color = Color.white;

            }
            return 1;
        }
        public virtual IEnumerator Pass()
        {
            yield return null;
        }
        public virtual IEnumerator Manual()
        {
            yield return null;
        }
    }
    List<TestlingUnit> testlings;
    private void Start()
    {
        instance = this;

        testlings = new List<TestlingUnit>();
        // List order is both row order and the order in which AllStart runs the checks.
        testlings.Add( new TInternet());
        testlings.Add(new TGameCenter());
        testlings.Add(new TOctahedron());
        testlings.Add(new TIronsourceInterstitial());
        testlings.Add(new TIronsourceVideo());
    }

    public EventSystem system;
    public void OnGUI()
    {
        // Game UI input stays on when the overlay is hidden or closed.
        var _enable = active > 0 || active2 == false;
        if (system.enabled != _enable)
        {
            system.enabled = _enable;
        }

        if (active > 0)
        {
            return;
        }
        var _unit = Screen.height * 0.05f;
        // An untitled square button in the top-left corner toggles the overlay.
        if (GUI.Button(new Rect(0, 0, _unit * 2, _unit * 2), string.Empty))
        {
            active2 = !active2;
        }
        if (active2)
        {
            var _noAds = string.Empty;
            switch (noAdsDebug)
            {
                case ForceAds.ForceOn: { _noAds = "Force ON"; break; }
                case ForceAds.ForceOff: { _noAds = "Force OFF"; break; }
                default: { _noAds = "Normal"; break; }
            }
            if (GUI.Button(new Rect(Screen.width - _unit * 3, 0, _unit * 3, _unit * 2), "ADS\n" + _noAds))
            {
                // Advances the enum modulo 3: DontForce to ForceOn to ForceOff and back. The
                // interstitial is reloaded unless ads are forced off.
                noAdsDebug = (ForceAds) (((int)noAdsDebug+1)%3);
                if (noAdsDebug != ForceAds.ForceOff)
                {
                    Belnoren.Publi.ReloadInterstitial();
                }
            }
            // One button does three jobs: it stops a run, starts one when clean, or clears results
            // otherwise.
            if (GUI.Button(new Rect(_unit * 3, 0, _unit * 3, _unit * 2), running ? "stop" : clean ? "Start All" : "Clear"))
            {
                if (running)
                {
                    stop = true;
                }
                else
                {
                    if (clean)
                    {
                        StartCoroutine(AllStart());
                    }
                    else
                    {
                        ClearAll();
                    }
                }
            }

            var _y = 3f;
            var _row = 0f;

            var _columnX = 0f;
            for (int i = 0; i < testlings.Count; i++)
            {
                // Rows go down in steps of 2*_unit starting at 3*_unit; after 17 rows they move to a
                // second column at half the screen width.
                testlings[i].Print(_columnX,(_y + _row*2)*_unit);
                _row++;
                if(_row >= 17)
                {
                    _row = 0;
                    _columnX = Screen.width * 0.5f;
                }
            }
        }
    }
    bool stop;
    bool running;

    /// <summary>
    /// Runs auto units one at a time, yielding each Pass coroutine so Unity waits for it, with 0.5
    /// s between units. Setting clean to false makes the button offer Clear afterwards. stop is
    /// checked only between units, and both flags are reset at the end so the next run can start.
    /// </summary>
    IEnumerator AllStart()
    {
        clean = false;
        running = true;
        for (int i = 0; i < testlings.Count && !stop; i++)
        {
            if (testlings[i].auto)
            {
                yield return testlings[i].Pass();
                yield return new WaitForSeconds(0.5f);
            }
        }
        running = false;
        stop = false;
        yield return null;
    }
    void ClearAll()
    {
        for (int i = 0; i < testlings.Count; i++)
        {
            testlings[i].Clear();
        }
        // Results are cleared, so the button offers Start All again.
        clean = true;
    }
    class TInternet : TestlingUnit
    {
        public TInternet()
        {
            name = "Internet access";
        }
        public int Print(float _x, float _y)
        {
            base.Print(_x,_y);
            return 1;
        }

        public override IEnumerator Pass()
        {
            // Fails only when reachability reports NotReachable; any carrier or local network
            // passes.
            state = (Application.internetReachability == NetworkReachability.NotReachable) ? State.Failed : State.Passed;
            yield return null;
        }
    }
    class TGameCenter : TestlingUnit
    {
        public TGameCenter()
        {
            name = "Game Center";
        }
        // external call
        public override void Clear()
        {
            // Resets the name too, since Pass appends the id to it.
            base.Clear();
            name = "Game Center";
        }
        public override IEnumerator Pass()
        {
            // An id counts only if it is longer than 4 characters. The check passes when
            // Options.connected is off or such an id exists; e.g. a 3-character id with connected
            // on fails.
            var _hasID = !string.IsNullOrEmpty(GCenter.id) && GCenter.id.Length >4;
            var _okay = !Options.connected.content || _hasID;
            state = _okay ? State.Passed : State.Failed;

            name = "Game Center" + (!_hasID ? string.Empty : "\n" + GCenter.id);

            yield return null;
        }
    }
    class TOctahedron : TestlingUnit
    {
        public TOctahedron()
        {
            name = "Octahedron";
        }
        // external call
        public override void Clear()
        {
            base.Clear();
            name = "Octahedron";
        }
        public override IEnumerator Pass()
        {
            // Same length rule as the GCenter check, but with no connected exemption.
            var _hasID = !string.IsNullOrEmpty(Octahedron.id.content) && Octahedron.id.content.Length > 4;
            state = _hasID ? State.Passed : State.Failed;

            name = "Octahedron" + (!_hasID ? string.Empty : "\n" + Octahedron.id.content);

            yield return null;
        }
    }

    class TIronsourceInterstitial : TestlingUnit
    {
        public TIronsourceInterstitial()
        {
            name = "IronSource Interstitial";
            manual = true;
        }
        public override IEnumerator Pass()
        {
            // Passes when Publi.noads is set or an interstitial is ready.
            var _hasPubli = Publi.noads || Publi_IronSource.instance.InterstitialReady();
            state = _hasPubli ? State.Passed : State.Failed;
            yield return null;
        }
        public override IEnumerator Manual()
        {
            // Shows an interstitial to be checked by eye; state is left unchanged.
            Publi_IronSource.instance.ShowInterstitial();
            yield return null;
        }
    }

    class TIronsourceVideo : TestlingUnit
    {
        public TIronsourceVideo()
        {
            name = "IronSource Video";
            manual = true;
        }
        public override IEnumerator Pass()
        {
            // Unlike the interstitial check, noads does not make this one pass.
            var _hasPubli = Publi_IronSource.instance.VideoReady();
            state = _hasPubli ? State.Passed : State.Failed;
            yield return null;
        }
        public override IEnumerator Manual()
        {
            Publi_IronSource.instance.ShowVideo();
            yield return null;
        }
    }
}
