/*
 * An empty MonoBehaviour with no fields or methods; it only adds a component type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsPopupController : MonoBehaviour {
}
