using UnityEngine;

public class CoroutineCaller : MonoBehaviour
{
    //A method to create an instance
    public static CoroutineCaller Create()
    {
        var obj = new GameObject("AS_CoroutineCaller");
        // The object survives scene loads, so coroutines started on it keep running across scene
        // changes.
        DontDestroyOnLoad(obj);
        return obj.AddComponent<CoroutineCaller>();
    }
}
