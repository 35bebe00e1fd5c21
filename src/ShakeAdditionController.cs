/*
 * Lays out a recipe row of UI slots: syrup first, then each non-negative colour, then an optional
 * topping, with an add icon between neighbouring slots. Tapped ticks the check icons in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShakeAdditionController : MonoBehaviour {

	public Image[] slots;
	public Image[] checkIcons;
	public GameObject[] addIcons;
	public Sprite[] colors;
	public Sprite topping;
	public Sprite sirup;
	private int sequenceIndex;

	public void ResetPanel() {
		for (int i = 0; i < slots.Length; i++) {
			if (slots[i].gameObject.activeSelf) {
				slots[i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < addIcons.Length; i++) {
			if (addIcons[i].activeSelf) {
				addIcons[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only check icons are cleared here; slots and add icons from a longer earlier layout stay
	/// visible unless ResetPanel ran first.
	/// </summary>
	public void PrepareFor(int[] _colors, bool _topping, bool _sirup) {
		int writeIndex = 0;
		sequenceIndex = 0;
		for (int i = 0; i < checkIcons.Length; i++) {
			checkIcons[i].enabled = false;
		}
		if (_sirup) {
			slots[writeIndex].sprite = sirup;
			slots[writeIndex].gameObject.SetActive(true);
			writeIndex++;
		}
		for (int i = 0; i < _colors.Length; i++) {
			if (_colors[i] >= 0) {
				if (writeIndex > 0) {
					addIcons[writeIndex - 1].SetActive(true);
				}
				slots[writeIndex].gameObject.SetActive(true);
				slots[writeIndex].sprite = colors[_colors[i]];
				writeIndex++;
			} else {
				// A negative colour hides the slot at writeIndex without advancing. For example,
				// syrup, colours {1,-1} and a topping fill slots 0 to 2 and show add icons 0 and
				// 1.
				if (slots[writeIndex].gameObject.activeSelf) {
					slots[writeIndex].gameObject.SetActive(false);
				}
			}
		}
		if (_topping) {
			// This needs at least one earlier slot, because writeIndex 0 would index addIcons at
			// -1.
			addIcons[writeIndex - 1].SetActive(true);
			slots[writeIndex].gameObject.SetActive(true);
			slots[writeIndex].sprite = topping;
		}
	}

	public void Tapped() {
		// Ticking stops at the last check icon, so extra taps do nothing.
		if (sequenceIndex < checkIcons.Length) {
			checkIcons[sequenceIndex++].enabled = true;
		}
	}
}
