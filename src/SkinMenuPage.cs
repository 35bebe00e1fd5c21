/*
 * Inspector references to SkinPanel components and one extra GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinMenuPage : MonoBehaviour {
	public SkinPanel[] panels;
	public GameObject nullPanel;
}
