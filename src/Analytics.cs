/*
 * Registers a static instance and reports each application pause as leaving and each resume as
 * returning through StaticAnalytics.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics instance;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnApplicationPause(bool _pauseStatus)
    {
        if (_pauseStatus)
        {
            StaticAnalytics.LeftApplication();
        }
        else {
            StaticAnalytics.ReturnedApplication();
        }
    }
}
