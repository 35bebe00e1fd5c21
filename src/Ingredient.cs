/*
 * Holds a prefab's sprite renderer and pivot transforms for ingredient popups.
 */
using UnityEngine;

public class Ingredient : MonoBehaviour
{
	public Transform baseTransform;
	public Transform nextPivot;
	public SpriteRenderer spriteRenterer;
}
