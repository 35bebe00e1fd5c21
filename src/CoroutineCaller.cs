using UnityEngine;

public class CoroutineCaller : MonoBehaviour
{
    //A method to create an instance
    public static CoroutineCaller Create()
    {
        var callerObject = new GameObject("AS_CoroutineCaller");
        // The object survives scene loads, so coroutines started on it keep running across scene
        // changes.
        DontDestroyOnLoad(callerObject);
        return callerObject.AddComponent<CoroutineCaller>();
    }
}
