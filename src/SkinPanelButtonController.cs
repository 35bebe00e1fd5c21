/*
 * Holds an inspector-assigned array of UI Images and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPanelButtonController : MonoBehaviour {
	public Image[] canvasImages;
}
