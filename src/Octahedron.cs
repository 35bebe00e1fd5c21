using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public static class Octahedron
{

    public const string game = "kawaiikitchen";

    public static PrefString id;
    public static PrefString gc_id;
    public static PrefBool registeredDevice;
    static bool initialized;

    static DateTime startTime;

    public static float lastTime = -1f;

    public const float interTime = 900f;

    public static bool isOnError = true;
    public static bool newGame = true;

    public static Action<bool> actionEnd;
    static Action<bool> actionEndTemp;

    public static bool processing;
    static bool logged;
    static bool logging;

    const float timeOut = 10f;

    static int delayedResultServerCount;

    static bool checkedDependencies;

    public static bool firebaseDeps
    {
        get
        {
            return false;
        }
    }

    public static bool allowed = true;

    #region Unlocked derivatives

    public static bool hasHop;

    public const string sailorCheck = "https://sailor.example/getsailor?id={0}";
    public static bool hasSailor;

    public const string hopCheck = "https://backend.example/gethop?id={0}";

    public const string mochiCheck = "https://mochi.example/getmochi?id={0}";
    public static bool hasMochi;

    public const string symmetriaCheck = "https://backend.example/getsymmetria?id={0}";
    public static bool hasSymmetry;

    public static bool SS_allsins;

    public const string sweetsinsCheck = "https://backend.example/getsweetsinsall?id={0}";
    public const string sweetsinsCheck2 = "https://backend.example/getsweetsinsc?id={0}";

    public static bool[] SS_sins;
    #endregion

    public static void Initialize()
    {
        id = new PrefString("octahedron_firebase_id", Pref.MergeType.Local, null, true, string.Empty);
        gc_id = new PrefString("octahedron_last_gc_id", Pref.MergeType.Local, null, true, string.Empty);
        registeredDevice = new PrefBool("octahedron_registeredDevice", Pref.MergeType.Local, false);

        startTime = DateTime.Now;

        if (firebaseDeps)
        {
            ChargeFirebase();
            initialized = true;
            lastTime = -interTime;
            if (!logged && !logging)
                Login();
        }
    }

    static void ChargeFirebase()
    {

    }

    public static void Erase(Action _onEnded = null)
    {
        // With the cloud off there is nothing to erase.
        if (_onEnded != null)
            _onEnded();
    }

    static void Login()
    {
        if (isOnError)
            ChargeFirebase();

        if (!logged && !logging)
        {
            logging = true;
        }
    }

    public static void SetProcessing(bool _mode, bool _success)
    {
        if (_mode != processing && !_mode)
            ProcessEnd(_success);

        if (!_mode)
            lastTime = _success ? realtimeSinceStartup : realtimeSinceStartup - interTime / 2;

        processing = _mode;
    }

    public static void SetProcessingLight(bool _mode)
    {
        processing = _mode;

    }

    static void ProcessEnd(bool _success)
    {
        if (actionEnd != null)
            actionEnd(_success);

        if (actionEndTemp != null)
        {
            actionEndTemp(_success);
            actionEndTemp = null;
        }
    }

    public static void Connected()
    {
        if (!initialized)
            Initialize();

        if (allowed)
        {
            Octahedron.Check();
        }
        else
            lastTime = -interTime;
    }


    public static IEnumerator DeadTrigger(CoroutineCaller _caller)
    {
        yield return new WaitForSeconds(timeOut);

        if (processing)
            SetProcessing(false, false);
        

        GameObject.Destroy(_caller.gameObject);
    }

    static void CheckDelayed()
    {

    }

    public static float realtimeSinceStartup
    {
        get
        {
            return (float)DateTime.Now.Subtract(startTime).TotalSeconds;
        }
    }

    public static bool Check(bool force = false, Action<bool> _action = null)
    {
        if (!firebaseDeps) return false;

        if (!initialized)
        {
            Initialize();
            return false;
        }


        CheckDelayed();

        actionEndTemp = _action;

        bool returnValue = false;

        if (!logging && logged && !processing)
        {
            if (force || (realtimeSinceStartup - lastTime) >= interTime)
            {
#if UNITY_EDITOR
                Debug.Log(Application.internetReachability);
                Debug.Log(realtimeSinceStartup - lastTime);
                Debug.Log(interTime);
#endif
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    SetProcessing(true, false);

                    CoroutineCaller caller = CoroutineCaller.Create();
                    caller.StartCoroutine(DeadTrigger(caller));

                    if (CheckIDs())
                        Synchronize();
                    else
                        return returnValue;
                }
            }
        }

        if (!logged)
            Login();

        return returnValue;
    }

    public static bool CheckIDs()
    {
        Debug.Log(gc_id.content);
        Debug.Log(id.content);

        if (GCenter.id != gc_id.content && !string.IsNullOrEmpty(GCenter.id) && GCenter.id.Length > 4 && !string.IsNullOrEmpty(gc_id.content) && gc_id.content.Length > 4)
        {
            gc_id.SetValue(null, false);
            id.SetValue(null, false);
        }

        if (!firebaseDeps) return false;

        CheckDevice();

        if (!string.IsNullOrEmpty(id.content))
            return true;
        else
            MakeID();

        return false;
    }

    static void CheckDevice()
    {

    }

    static void MakeID()
    {

    }

    static void Register()
    {

    }
    
    static void Synchronize()
    {

    }

    public static void CheckUnlocks(Action _endAction = null)
    {
        if (firebaseDeps)
            if (!string.IsNullOrEmpty(id.content) && Application.internetReachability != NetworkReachability.NotReachable)
            {
                Coroutiner.Instance.StartCoroutine(CheckSailor(_endAction));
            }
            else
            {
                if (_endAction != null)
                    _endAction();
            }
        else
        {
            if (_endAction != null)
                _endAction();
        }
    }

    static IEnumerator CheckSailor(Action _endAction)
    {
        if (!hasSailor && !GeneralStats.wasSailorInstalled.content)
        {
            string check = sailorCheck;
            check = check.Replace("{0}", gc_id.content);
            check = check.Replace("{1}", id.content);

            WWW www = new WWW(check);

            float timer = 0;
            bool failed = false;

            while (!www.isDone)
            {
                if (timer > timeOut)
                {
                    failed = true;
                    break;
                }

                timer += Time.deltaTime;
                yield return null;
            }


            if (failed)
                www.Dispose();
            else
            {
                if (www.error == null && !string.IsNullOrEmpty(www.text))
                {
                    hasSailor = true;
                    GeneralStats.wasSailorInstalled.SetValue(true, false);
                }
            }

            Debug.Log("Check sailor " + hasSailor.ToString());

            Coroutiner.Instance.StartCoroutine(CheckHappyHop(_endAction));
        }
        else
        {
            Coroutiner.Instance.StartCoroutine(CheckHappyHop(_endAction));
        }
    }

    static IEnumerator CheckHappyHop(Action _endAction)
    {
        if (!hasHop && !GeneralStats.wasHopInstalled.content)
        {
            string check = hopCheck;
            check = check.Replace("{0}", gc_id.content);
            check = check.Replace("{1}", id.content);

            WWW www = new WWW(check);

            float timer = 0;
            bool failed = false;

            while (!www.isDone)
            {
                if (timer > timeOut)
                {
                    failed = true;
                    break;
                }

                timer += Time.deltaTime;
                yield return null;
            }

            if (failed)
                www.Dispose();
            else
            {
                if (www.error == null && !string.IsNullOrEmpty(www.text))
                {
                    hasHop = true;
                    GeneralStats.wasHopInstalled.SetValue(true, false);
                }
            }

            if (_endAction != null) _endAction();
        }
        else
        {
            if (_endAction != null) _endAction();
        }
    }
}
