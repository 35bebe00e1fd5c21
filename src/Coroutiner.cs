using UnityEngine;

public class Coroutiner : MonoBehaviour
{
    //This part is the Singleton pattern so we can easily access our class from other scripts.
    private static Coroutiner m_instance;
    public static Coroutiner Instance
    {
        get
        {
            // Created lazily on first access; the object is not kept across scene loads, so a new
            // one is made after the old one is destroyed.
            if (m_instance == null)
            {
                m_instance = new GameObject().AddComponent<Coroutiner>();
            }
            return m_instance;
        }
    }
}
