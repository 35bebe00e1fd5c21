using UnityEngine;

public class ArrowMovement : MonoBehaviour
{
    public float movementScale = 1f;
    public float movementSpeed = 1f;


    // Update is called once per frame
    void Update()
    {
        // Bobs around the local origin with amplitude movementScale and a period of
        // 2π/movementSpeed seconds. Local x and z are forced to zero.
        transform.localPosition = new Vector3(0f, Mathf.Sin(Time.time * movementSpeed) * movementScale, 0f);
    }
}
