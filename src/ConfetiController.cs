/*
 * Plays a confetti particle effect through a static instance that Awake sets.
 */
using UnityEngine;

public class ConfetiController : MonoBehaviour {
	public static ConfetiController instance;
	public ParticleSystem confeti;
	void Awake()
	{
		instance = this;
	}

	public void Play()
	{
		confeti.Play ();
	}
}
