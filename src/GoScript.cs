using UnityEngine;

public class GoScript : MonoBehaviour
{

    public float go = 0.75f;
    // Use this for initialization
    void Start()
    {
        // Lifts the object by go once on start; Update lifts it again whenever its height is
        // exactly zero.
        transform.position += new Vector3(0, go, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.position.y == 0)
        {
            transform.position += new Vector3(0, go, 0);
        }
    }
}
