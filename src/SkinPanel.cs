/*
 * An empty MonoBehaviour; SkinMenuPage refers to it through its panels array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPanel : MonoBehaviour {
}
