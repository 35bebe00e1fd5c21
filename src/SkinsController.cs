/*
 * An empty MonoBehaviour; ExecuteInEditMode makes Unity run its callbacks in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SkinsController : MonoBehaviour {
}
