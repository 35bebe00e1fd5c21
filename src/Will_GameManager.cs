/*
 * Keeps one instance alive across scene loads. A later copy destroys its own GameObject in Awake,
 * while the first one renames itself and is marked DontDestroyOnLoad. isShenHeBao always returns
 * false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Will_GameManager : MonoBehaviour
{
    public static Will_GameManager Instance;
    public bool hasUnfixed = true;
    public bool isShenHeBao()
	{
		return false;
	}
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        transform.name = "Will_GameManager";
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
