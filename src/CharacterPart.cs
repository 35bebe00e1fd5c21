/*
 * Holds a sprite renderer reference and an int array, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPart : MonoBehaviour
{
    public SpriteRenderer rend;
    public int[] hideInSkins;
}
